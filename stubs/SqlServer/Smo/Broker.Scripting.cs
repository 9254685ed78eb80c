// Stands in for SMO's Service Broker objects (Microsoft.SqlServer.Management.Smo.Broker) that the metadata library
// SelsaRen.Common.Scripting reads. The catalog script creates none of these kinds.
namespace Microsoft.SqlServer.Management.Smo.Broker
{
    /// <summary>The Service Broker objects of a database.</summary>
    public sealed partial class ServiceBroker : SqlSmoObject
    {
        private MessageTypeCollection messageTypes;
        private ServiceContractCollection serviceContracts;
        private ServiceQueueCollection queues;
        private BrokerServiceCollection services;
        private ServiceRouteCollection routes;
        private RemoteServiceBindingCollection remoteServiceBindings;

        public MessageTypeCollection MessageTypes { get { return messageTypes ?? (messageTypes = new MessageTypeCollection(this)); } }
        public ServiceContractCollection ServiceContracts { get { return serviceContracts ?? (serviceContracts = new ServiceContractCollection(this)); } }
        public ServiceQueueCollection Queues { get { return queues ?? (queues = new ServiceQueueCollection(this)); } }
        public BrokerServiceCollection Services { get { return services ?? (services = new BrokerServiceCollection(this)); } }
        public ServiceRouteCollection Routes { get { return routes ?? (routes = new ServiceRouteCollection(this)); } }
        public RemoteServiceBindingCollection RemoteServiceBindings { get { return remoteServiceBindings ?? (remoteServiceBindings = new RemoteServiceBindingCollection(this)); } }
    }

    public enum MessageTypeValidation { None = 0, XmlSchemaCollection = 1, Empty = 2, Xml = 3 }

    public enum MessageSource { Initiator = 0, Target = 1, InitiatorAndTarget = 2 }

    public sealed partial class MessageType : ScriptNameObjectBase
    {
        public string Owner { get; set; }
        public MessageTypeValidation MessageTypeValidation { get; set; }
        public string ValidationXmlSchemaCollection { get; set; }
        public string ValidationXmlSchemaCollectionSchema { get; set; }
    }

    public sealed partial class ServiceContract : ScriptNameObjectBase
    {
        internal ServiceContract()
        {
            MessageTypeMappings = new MessageTypeMappingCollection(this);
        }

        public string Owner { get; set; }
        public MessageTypeMappingCollection MessageTypeMappings { get; private set; }
    }

    public sealed partial class MessageTypeMapping : NamedSmoObject
    {
        public MessageSource MessageSource { get; set; }
    }

    public sealed partial class ServiceQueue : ScriptSchemaObjectBase
    {
        public bool IsEnqueueEnabled { get; set; } = true;
    }

    public sealed partial class BrokerService : ScriptNameObjectBase
    {
        internal BrokerService()
        {
            ServiceContractMappings = new ServiceContractMappingCollection(this);
        }

        public string Owner { get; set; }
        public string QueueName { get; set; }
        public string QueueSchema { get; set; }
        public ServiceContractMappingCollection ServiceContractMappings { get; private set; }
    }

    public sealed partial class ServiceContractMapping : NamedSmoObject
    {
    }

    public sealed partial class ServiceRoute : ScriptNameObjectBase
    {
        public string Owner { get; set; }
        public string Address { get; set; }
        public string BrokerInstance { get; set; }
        public string MirrorAddress { get; set; }
        public string RemoteService { get; set; }
    }

    public sealed partial class RemoteServiceBinding : ScriptNameObjectBase
    {
        public string Owner { get; set; }
        public string CertificateUser { get; set; }
        public bool IsAnonymous { get; set; }
        public string RemoteService { get; set; }
    }

    public sealed partial class MessageTypeCollection : SimpleObjectCollectionBase<MessageType, ServiceBroker>
    {
        internal MessageTypeCollection(ServiceBroker parent) : base(parent) { }
    }

    public sealed partial class ServiceContractCollection : SimpleObjectCollectionBase<ServiceContract, ServiceBroker>
    {
        internal ServiceContractCollection(ServiceBroker parent) : base(parent) { }
    }

    public sealed partial class MessageTypeMappingCollection : SimpleObjectCollectionBase<MessageTypeMapping, ServiceContract>
    {
        internal MessageTypeMappingCollection(ServiceContract parent) : base(parent) { }
    }

    public sealed partial class ServiceQueueCollection : SchemaCollectionBase<ServiceQueue, ServiceBroker>
    {
        internal ServiceQueueCollection(ServiceBroker parent) : base(parent) { }
    }

    public sealed partial class BrokerServiceCollection : SimpleObjectCollectionBase<BrokerService, ServiceBroker>
    {
        internal BrokerServiceCollection(ServiceBroker parent) : base(parent) { }
    }

    public sealed partial class ServiceContractMappingCollection : SimpleObjectCollectionBase<ServiceContractMapping, BrokerService>
    {
        internal ServiceContractMappingCollection(BrokerService parent) : base(parent) { }
    }

    public sealed partial class ServiceRouteCollection : SimpleObjectCollectionBase<ServiceRoute, ServiceBroker>
    {
        internal ServiceRouteCollection(ServiceBroker parent) : base(parent) { }
    }

    public sealed partial class RemoteServiceBindingCollection : SimpleObjectCollectionBase<RemoteServiceBinding, ServiceBroker>
    {
        internal RemoteServiceBindingCollection(ServiceBroker parent) : base(parent) { }
    }
}

// Stands in for SMO's Service Broker objects (Microsoft.SqlServer.Management.Smo.Broker) of a database.
namespace Microsoft.SqlServer.Management.Smo.Broker
{
    /// <summary>A database's Service Broker: message types, contracts, queues, services, routes and bindings.</summary>
    public sealed partial class ServiceBroker : SqlSmoObject
    {
        internal ServiceBroker()
        {
            MessageTypes = new MessageTypeCollection(this);
            ServiceContracts = new ServiceContractCollection(this);
            Queues = new ServiceQueueCollection(this);
            Services = new BrokerServiceCollection(this);
            Routes = new ServiceRouteCollection(this);
            RemoteServiceBindings = new RemoteServiceBindingCollection(this);
        }

        public MessageTypeCollection MessageTypes { get; private set; }
        public ServiceContractCollection ServiceContracts { get; private set; }
        public ServiceQueueCollection Queues { get; private set; }
        public BrokerServiceCollection Services { get; private set; }
        public ServiceRouteCollection Routes { get; private set; }
        public RemoteServiceBindingCollection RemoteServiceBindings { get; private set; }
    }

    public abstract partial class BrokerObjectBase : ScriptNameObjectBase
    {
        public string Owner { get; set; } = "dbo";
    }

    public sealed partial class MessageType : BrokerObjectBase
    {
        public MessageTypeValidation MessageTypeValidation { get; set; }
        public string ValidationXmlSchemaCollection { get; set; }
        public string ValidationXmlSchemaCollectionSchema { get; set; }
    }

    public sealed partial class ServiceContract : BrokerObjectBase
    {
        internal ServiceContract()
        {
            MessageTypeMappings = new MessageTypeMappingCollection(this);
        }

        public MessageTypeMappingCollection MessageTypeMappings { get; private set; }
    }

    public sealed partial class MessageTypeMapping : NamedSmoObject
    {
        public MessageSource MessageSource { get; set; }
    }

    public sealed partial class BrokerService : BrokerObjectBase
    {
        internal BrokerService()
        {
            ServiceContractMappings = new ServiceContractMappingCollection(this);
        }

        public string QueueName { get; set; }
        public string QueueSchema { get; set; }
        public ServiceContractMappingCollection ServiceContractMappings { get; private set; }
    }

    public sealed partial class ServiceContractMapping : NamedSmoObject
    {
    }

    public sealed partial class ServiceQueue : ScriptSchemaObjectBase
    {
        public bool IsEnqueueEnabled { get; set; } = true;
    }

    public sealed partial class ServiceRoute : BrokerObjectBase
    {
        public string Address { get; set; }
        public string BrokerInstance { get; set; }
        public string MirrorAddress { get; set; }
        public string RemoteService { get; set; }
    }

    public sealed partial class RemoteServiceBinding : BrokerObjectBase
    {
        public string CertificateUser { get; set; }
        public bool IsAnonymous { get; set; }
        public string RemoteService { get; set; }
    }

    public enum MessageSource { Initiator = 0, Target = 1, InitiatorAndTarget = 2 }
    public enum MessageTypeValidation { None = 0, XmlSchemaCollection = 1, Empty = 2, Xml = 3 }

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

using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer.Broker
{
    /// <summary>
    /// Represents a service broker contract.
    /// </summary>
    public sealed class ServiceContract : BrokerObjectBase
    {
        /// <summary>
        /// Every member that reads contract data goes through this one scripter object, so it must
        /// not be null when the base constructor runs.
        /// </summary>
        private readonly Sql2005Contract scripterContract;
        private readonly ServiceBroker broker;
        private ExtendedPropertyCollection extendedProperties;
        private MessageTypeMappingCollection messageTypeMappings;

        /// <summary>
        /// Creates an instance of ServiceContract
        /// </summary>
        /// <param name="c">Contract scripter object</param>
        /// <param name="b">Parent service broker object</param>
        internal ServiceContract(Sql2005Contract c, ServiceBroker b)
            : base(b.Server, c)
        {
            scripterContract = c;
            // Kept apart from the base parent so Parent can return the broker while
            // ParentSqlObject returns the broker's own parent.
            broker = b;
        }

        /// <summary>
        /// The Extended Properties.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                // Built on first access and cached, so every later call returns the same
                // collection; this is not guarded for use from several threads at once.
                if (extendedProperties == null)
                {
                    extendedProperties = new ExtendedPropertyCollection(
                        scripterContract, this);
                }

                return extendedProperties;
            }

        }

        /// <summary>
        /// The Service Contract ID.
        /// </summary>
        public int ID
        {
            get
            {
                return ScripterContract.Id;
            }
        }

        /// <summary>
        /// The Messsage Type Mappings.
        /// </summary>
        public MessageTypeMappingCollection MessageTypeMappings
        {
            get
            {
                if (messageTypeMappings == null)
                {
                    // The collection gets this contract rather than the scripter object, so it
                    // reads the contract through this wrapper.
                    messageTypeMappings = new MessageTypeMappingCollection(this);
                }
                return messageTypeMappings; 
            }
        }

        /// <summary>
        /// True if this object belongs to system.
        /// </summary>
        public bool IsSystemObject
        {
            get
            {
                return scripterContract.IsSystemObject;
            }
        }

        /// <summary>
        /// The Owner.
        /// </summary>
        public string Owner
        {
            get
            {
                return ScripterContract.Owner;
            }
        }
        /// <summary>
        /// Parent Service Broker object.
        /// </summary>
        public new ServiceBroker Parent
        {
            get
            {
                return this.broker;
            }
        }

        /// <summary>
        /// Gets the parent sql object.
        /// </summary>
        /// <value>The parent sql object.</value>
        protected override SelsaRen.Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get
            {
                // Rules see the broker's parent, not the broker, as this contract's owning object.
                return this.broker.Parent;
            }
        }

        /// <summary>
        /// Gets the type of the SQL object.
        /// </summary>
        /// <value>The type of the SQL object.</value>
        public override SqlObjectTypeScope SqlObjectType
        {
            get
            {
                return SqlObjectTypeScope.Contract;
            }
        }

        /// <summary>
        /// The scripter's contract object.
        /// </summary>
        internal Sql2005Contract ScripterContract
        {
            get
            {
                return scripterContract;
            }
        }
    }
}

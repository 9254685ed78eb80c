using System;
using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer.Broker
{
	/// <summary>
	/// Represents a standard foundation for a .NET Framework 
	/// SQL Server 2005 Service Broker object.
	/// </summary>
	public abstract class BrokerObjectBase : SqlServerSubObject, SelsaRen.Enforce.SqlMetaData.IScriptable
	{
		/// <summary>
		/// Kept so that Script can produce DDL from the scripter object without going through SMO.
		/// </summary>
		private readonly SelsaRen.Common.Scripting.SqlObject scripterObject;
	
		internal BrokerObjectBase(Server server, SelsaRen.Common.Scripting.SqlObject obj)
		: base(server, obj)
		{
			this.scripterObject = obj;		
		}

		/// <summary>
		/// Produces a Transact-SQL script that creates this Service Broker object.
		/// </summary>
		/// <returns>A System.String that represents the Transact-SQL script that creates this Service Broker object.</returns>
		public string Script()
		{
			return RuledObjectBase.GetDdlScript(this.scripterObject);
		}
	}

	/// <summary>
	/// Represents a service in a service-oriented queuing application.
	/// </summary>
	public sealed class BrokerService : BrokerObjectBase
	{
		private readonly SelsaRen.Common.Scripting.Sql2005Service scripterService;
		
		private readonly ServiceBroker broker;
		
		private ExtendedPropertyCollection extendedProperties;

		/// <summary>
		/// The base is given the broker's Server. The broker itself is kept for contract lookups
		/// and for Parent.
		/// </summary>
		internal BrokerService(SelsaRen.Common.Scripting.Sql2005Service s, ServiceBroker b)
			: base(b.Server, s)
		{
			this.scripterService = s;
			this.broker = b;
		}
		
		/// <summary>
		/// Gets the collection of extended properties.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				if (this.extendedProperties == null)
				{
					this.extendedProperties = new ExtendedPropertyCollection(this.scripterService, this);
				}
				return this.extendedProperties;
			}
		}
		
		/// <summary>
		/// Gets the identifier of the object.
		/// </summary>
		public int ID
		{
			get
			{
				return this.scripterService.Id;
			}
		}
		
		/// <summary>
		/// Gets the Service owner.
		/// </summary>
		public string Owner
		{
			get
			{
				return this.scripterService.Owner;
			}
		}

		/// <summary>
		/// Gets the object's parent Service Broker.
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.broker;
			}
		}

		/// <summary>
		/// Gets the name of the Service queue.
		/// </summary>
		public string QueueName
		{
			get
			{
				// A service with no queue yields string.Empty, not null.
				if (this.scripterService.Queue == null)
				{
					return string.Empty;
				}
				return this.scripterService.Queue.Name;
			}
		}

		/// <summary>
		/// Gets the schema of the Service queue.
		/// </summary>
		public string QueueSchema
		{
			get
			{
				// A service with no queue yields string.Empty for the schema too.
				if (this.scripterService.Queue == null)
				{
					return string.Empty;
				}
				return this.scripterService.Queue.SchemaName;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object is a system object.
		/// </summary>
		public bool IsSystemObject
		{
			get
			{
				return scripterService.IsSystemObject;
			}
		}

		/// <summary>
		/// Gets the Service contract for the Service.
		/// </summary>
		public ServiceContract[] ServiceContracts
		{
			get
            {
                // Builds a new array on every access, in the order of the scripter's contracts.
                // The first access also builds the broker's contract collection.
                List<ServiceContract> collection = new List<ServiceContract>();

                foreach (SelsaRen.Common.Scripting.Sql2005ContractInService c in scripterService.Contracts)
                {
                    // Contracts are matched by name. A contract already in the broker's collection
                    // is returned as that same instance.
                    if (broker.ServiceContracts.Contains(c.Contract.Name))
                    {
                        collection.Add(broker.ServiceContracts[c.Contract.Name]);
                    }
                    else
                    {
                        // A contract missing from the broker's collection is wrapped in a new
                        // ServiceContract that is not added to the collection. Repeated calls
                        // therefore return different instances for it.
                        collection.Add(new ServiceContract(c.Contract, broker));
                    }
                }

                return collection.ToArray();
            }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				// The parent in the rule hierarchy is the broker's Parent, not the ServiceBroker
				// itself.
				return this.broker.Parent;
			}
		}
		
		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.Service;
			}
		}
	}
	
	/// <summary>
	/// Represents a collection of Service Broker services.
	/// </summary>
	public sealed class BrokerServiceCollection : SqlObjectsBase<BrokerService>
	{
		private readonly ServiceBroker parent;

		internal BrokerServiceCollection(ServiceBroker b)
		{
			this.parent = b;			
			// Every scripter service is wrapped, system services included. IsSystemObject exposes
			// that flag instead of filtering on it.
			foreach (SelsaRen.Common.Scripting.Sql2005Service service in b.Parent.Scripter.Services)
			{
				this.Add(new BrokerService(service, b));
			}
		}

		/// <summary>
		/// Gets the object's parent Service Broker.
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.parent;
			}
		}
	}

	/// <summary>
	/// Represents a mapping between a message type and a Service contract.
	/// </summary>
	public sealed class MessageTypeMapping : SqlServerSubObject
	{
		private readonly SelsaRen.Common.Scripting.Sql2005MessageTypeInContract scripterMapping;
		
		private readonly ServiceContract contract;

		/// <summary>
		/// The base receives only the mapping's name, not a scripter object. Key is also the name,
		/// so mappings are keyed by name.
		/// </summary>
		internal MessageTypeMapping(SelsaRen.Common.Scripting.Sql2005MessageTypeInContract m, ServiceContract c)
			: base(c.Server, m.Name)
		{
			this.scripterMapping = m;	
			this.contract = c;	
		}
		
		internal override string Key
		{
			get
			{
				return this.Name;
			}
		}
		
		/// <summary>
		/// Gets the Message source.
		/// </summary>
		public MessageSource MessageSource
		{
			get
			{
				// Both flags set gives InitiatorAndTarget, and the initiator flag alone gives
				// Initiator. Any other combination falls through to Target.
				if (this.scripterMapping.IsSentByInitiator && this.scripterMapping.IsSentByTarget)
				{
					return MessageSource.InitiatorAndTarget;
				}
				if (this.scripterMapping.IsSentByInitiator)
				{
					return MessageSource.Initiator;
				}
				return MessageSource.Target;
			}
		}

		/// <summary>
		/// Gets the collection object that contains this object and the database that owns the collection.
		/// </summary>
		public ServiceContract Parent
		{
			get
			{
				return this.contract;
			}
		}
		
		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				// Unlike services and bindings, a mapping's rule parent is its contract.
				return this.contract;
			}
		}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.MessageTypeMapping;
			}
		}
	}

	/// <summary>
	/// Defines a set of message type mapping collection.
	/// </summary>
	public sealed class MessageTypeMappingCollection : SqlObjectsBase<MessageTypeMapping>
	{
		private readonly ServiceContract parent;

		internal MessageTypeMappingCollection(ServiceContract c)
		{
			this.parent = c;
			
			// One mapping per message type listed in the contract, in scripter order.
			foreach (SelsaRen.Common.Scripting.Sql2005MessageTypeInContract next in c.ScripterContract.MessageTypes)
			{
				this.Add(new MessageTypeMapping(next, c));
			}
		}

		/// <summary>
		/// Gets the collection object that contains this object and the database that owns the collection.
		/// </summary>
		public ServiceContract Parent
		{
			get
			{
				return this.parent;
			}
		}
	}

	/// <summary>
	/// User binding to a remote Service Broker service.
	/// </summary>
	public sealed class RemoteServiceBinding : BrokerObjectBase
	{
		private readonly SelsaRen.Common.Scripting.Sql2005RemoteServiceBinding scripterRSB;
		
		private readonly ServiceBroker broker;
		
		private ExtendedPropertyCollection extendedProperties;
		
		internal RemoteServiceBinding(SelsaRen.Common.Scripting.Sql2005RemoteServiceBinding rsb, ServiceBroker b)
			: base(b.Server, rsb)
		{
			this.scripterRSB = rsb;
			this.broker = b;
		}

		/// <summary>
		/// Gets the identity of the Service principal.
		/// </summary>
		public string CertificateUser
		{
			get
			{
				// A binding with no remote principal yields string.Empty.
				if (this.scripterRSB.RemotePrincipal != null)
				{
					return this.scripterRSB.RemotePrincipal.Name;
				}
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Gets the collection of extended properties.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				if (this.extendedProperties == null)
				{
					this.extendedProperties = new ExtendedPropertyCollection(this.scripterRSB, this);
				}
				return this.extendedProperties;
			}
		}
		
		/// <summary>
		/// Gets the identifier of the object.
		/// </summary>
		public int ID
		{
			get
			{
				return this.scripterRSB.Id;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the object is enabled to use anonymous identity.
		/// </summary>
		public bool IsAnonymous
		{
			get
			{
				return this.scripterRSB.IsAnonymousOn;
			}
		}
		
		/// <summary>
		/// Gets the owner of the object.
		/// </summary>
		public string Owner
		{
			get
			{
				return this.scripterRSB.Owner;
			}
		}

		/// <summary>
		/// Gets the object's parent Service Broker.
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.broker;
			}
		}

		/// <summary>
		/// Gets the target service.
		/// </summary>
		public string RemoteService
		{
			get
			{
				return this.scripterRSB.RemoteServiceName;
			}
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				return this.broker.Parent;
			}
		}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.RemoteServiceBinding;
			}
		}
	}
	
	/// <summary>
	/// Defines a set of remote service binding.
	/// </summary>
	public sealed class RemoteServiceBindingCollection : SqlObjectsBase<RemoteServiceBinding>
	{
		private readonly ServiceBroker parent;

		internal RemoteServiceBindingCollection(ServiceBroker b)
		{
			this.parent = b;
			
			foreach (SelsaRen.Common.Scripting.Sql2005RemoteServiceBinding next in b.Parent.Scripter.RemoteServiceBindings)
			{
				this.Add(new RemoteServiceBinding(next, b));
			}
		}

		/// <summary>
		/// Gets the collection object that contains this object and the database that owns the collection.
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.parent;
			}
		}
	}

	/// <summary>
	/// Contains definition of message type object.
	/// </summary>
	public sealed class MessageType : BrokerObjectBase
	{
		private readonly SelsaRen.Common.Scripting.Sql2005MessageType scripterMT;
			
		private readonly ServiceBroker broker;
			
		private ExtendedPropertyCollection extendedProperties;
			
		private XmlSchemaCollection validationXmlSchemaCollection;

		private string validationXmlSchemaCollectionSchema;

		internal MessageType(SelsaRen.Common.Scripting.Sql2005MessageType mt, ServiceBroker b)
			: base(b.Server, mt)
		{
			this.scripterMT = mt;
			this.broker = b;
		}

		/// <summary>
		/// Gets the collection of extended properties.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{	
				if (this.extendedProperties == null)
				{
					this.extendedProperties = new ExtendedPropertyCollection(this.scripterMT, this);
				}
				return this.extendedProperties;
			}
		}
		
		/// <summary>
		/// Gets a message type ID.
		/// </summary>
		public int ID
		{
			get
			{
				return this.scripterMT.Id;
			}
		}

		/// <summary>
		/// Gets a value indicating the validation method used with this message type.
		/// </summary>
		public MessageTypeValidation MessageTypeValidation
		{
			get
            {
                // The code is upper-cased and trimmed before matching. "X" with a schema
                // collection gives XmlSchemaCollection, and "X" without one gives Xml. "E" gives
                // Empty, and any other code gives None.
                switch (this.scripterMT.Validation.ToUpper().Trim())
                {
                    case "X":
					{
						if (this.scripterMT.XmlSchemaCollection == null)
						{
							return MessageTypeValidation.Xml;
						}
						return MessageTypeValidation.XmlSchemaCollection;
					}
                    case "E":
						return MessageTypeValidation.Empty;
                }
                return MessageTypeValidation.None;
            }
        }
		
		/// <summary>
		/// Gets the Message type owner.
		/// </summary>
		public string Owner
		{
			get
			{
				return this.scripterMT.Owner;
			}
		}

		/// <summary>
		/// Gets the object's parent Service Broker.
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.broker;
			}
		}
		
		/// <summary>
		/// Gets an XmlSchemaCollection object to be used to validate messages of this type.
		/// </summary>
		public XmlSchemaCollection ValidationXmlSchemaCollection
		{
			get
			{
				// Searches the database's XML schema collections for the referenced ID and caches
				// the first match. If nothing matches, the field stays null and the scan repeats
				// on the next access.
				if (this.validationXmlSchemaCollection == null && this.scripterMT.XmlSchemaCollection != null)
				{
					foreach (XmlSchemaCollection col in this.Parent.Parent.XmlSchemaCollections)
					{
						if (col.ID == this.scripterMT.XmlSchemaCollection.Id)
						{
							this.validationXmlSchemaCollection = col;
							break;
						}
					}
				}
				return this.validationXmlSchemaCollection;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object is a system object.
		/// </summary>
		public bool IsSystemObject 
		{
			get
			{
				return this.scripterMT.IsSystemObject;
			}
		}
		
		/// <summary>
		/// Gets the XML schema collection, when an Xml schema collection is referenced in a message type.
		/// </summary>
		public string ValidationXmlSchemaCollectionSchema
		{
			get
			{
				// Uses the same ID search as ValidationXmlSchemaCollection but caches the result
				// separately, so reading both properties scans twice.
				if (this.validationXmlSchemaCollectionSchema == null && this.scripterMT.XmlSchemaCollection != null)
				{
					foreach (XmlSchemaCollection col in this.Parent.Parent.XmlSchemaCollections)
					{
						if (col.ID == this.scripterMT.XmlSchemaCollection.Id)
						{
							this.validationXmlSchemaCollectionSchema = col.Schema;
							break;
						}
					}
				}
				return this.validationXmlSchemaCollectionSchema;
			}
		}

		internal override string Key
		{
			get
			{
				return this.Name;
			}
		}
		
		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				return this.broker.Parent;
			}
		}
		
		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
			    return SqlObjectTypeScope.MessageType;
			}
		}
	}
	
	/// <summary>
	/// Defines a collection of message type objects.
	/// </summary>
	public sealed class MessageTypeCollection : SqlObjectsBase<MessageType>
	{
		private readonly ServiceBroker parent;

		internal MessageTypeCollection(ServiceBroker broker)
		{
			this.parent = broker;
			
			foreach (SelsaRen.Common.Scripting.Sql2005MessageType messageType in broker.Parent.Scripter.MessageTypes)
			{
				this.Add(new MessageType(messageType, broker));
			}
		} 

		/// <summary>
		/// Gets the collection object that contains this object and the database that owns the collection
		/// </summary>
		public ServiceBroker Parent
		{
			get
			{
				return this.parent;
			}
		}
	}

	/// <summary>
	/// Contains definition of service broker object.
	/// </summary>
	public sealed class ServiceBroker : DatabaseSubObject
	{
		private MessageTypeCollection messageTypes;
		
		private ServiceQueueCollection queues;
		
		private RemoteServiceBindingCollection remoteServiceBindings;
		
		private ServiceRouteCollection routes;
		
		private ServiceContractCollection serviceContracts;
		
		private BrokerServiceCollection services;

		/// <summary>
		/// Each collection below is created on first access, and it enumerates the scripter objects
		/// at that moment. Later changes are not picked up, because the collection is cached.
		/// </summary>
		internal ServiceBroker(Database db)
			: base(db, "ServiceBroker")
		{
		}

		/// <summary>
		/// Gets an enumerator for all message types in the database.
		/// </summary>
		public MessageTypeCollection MessageTypes
		{
			get
			{
				if (this.messageTypes == null)
				{
					this.messageTypes = new MessageTypeCollection(this);
				}
				return this.messageTypes;
			}
		}
		
		/// <summary>
		/// Gets an enumerator for all Service queues in the database.
		/// </summary>
		public ServiceQueueCollection Queues
		{
			get
			{
				if (this.queues == null)
				{
					this.queues = new ServiceQueueCollection(this);
				}
				return this.queues;
			}
		}
		
		/// <summary>
		/// Gets an enumerator for all remote service bindings in the database.
		/// </summary>
		public RemoteServiceBindingCollection RemoteServiceBindings
		{
			get
			{
				if (this.remoteServiceBindings == null)
				{
					this.remoteServiceBindings = new RemoteServiceBindingCollection(this);
				}
				return this.remoteServiceBindings;
			}
		}
		
		/// <summary>
		/// Gets an enumerator for all service routes in the database.
		/// </summary>
		public ServiceRouteCollection Routes
		{
			get
			{
				if (this.routes == null)
				{
					this.routes = new ServiceRouteCollection(this);
				}
				return this.routes;
			}
		}
		
		/// <summary>
		/// Gets an enumerator for all service contracts in the database.
		/// </summary>
		public ServiceContractCollection ServiceContracts
		{
			get
			{
				if (this.serviceContracts == null)
				{
					this.serviceContracts = new ServiceContractCollection(this);
				}
				return this.serviceContracts;
			}
		}
		
		/// <summary>
		/// Gets an enumerator for all services in the database.
		/// </summary>
		public BrokerServiceCollection Services
		{
			get
			{
				if (this.services == null)
				{
					this.services = new BrokerServiceCollection(this);
				}
				return this.services;
			}
		}

		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.ServiceBroker;
			}
		}
	}
}

/*
 * Models Service Broker objects read from SMO (queues, contracts, message types, services, remote
 * service bindings, routes and event notifications) and writes each back as one CREATE statement.
 * Each constructor copies what it needs from its SMO object. Services, message types and bindings
 * resolve their references through the Sql2005Database's Find, so the queues, contracts, users and
 * XML schema collections they point to must already be in the database's lists when they are
 * built. Each Script appends one statement, with no terminator, to a caller's StringBuilder, using
 * SqlObject's QualifiedName, Quote and Literal for names and string values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;
using Broker = Microsoft.SqlServer.Management.Smo.Broker;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// An event that an event notification is for, such as CREATE_TABLE.
    /// </summary>
    public class Sql2005EventType
    {
        internal Sql2005EventType(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// An event notification of the database or of a queue. SMO lists none, so the database's list stays empty.
    /// </summary>
    public class Sql2005EventNotification : SqlObject
    {
        /// <summary>
        /// Order is kept as added; Script writes the event names in this order after FOR, separated
        /// by commas.
        /// </summary>
        private readonly List<Sql2005EventType> eventTypes = new List<Sql2005EventType>();

        /// <summary>
        /// No schema is passed to the base; instead the queue, or null for the database, decides
        /// what Script writes after ON.
        /// </summary>
        internal Sql2005EventNotification(string name, Sql2005Queue queue) : base("EVENT NOTIFICATION", name, null)
        {
            Parent = queue;
        }

        /// <summary>
        /// The queue (<see cref="Sql2005Queue"/>) the notification is on, null for the database.
        /// </summary>
        public object Parent { get; private set; }
        public string BrokerInstance { get; internal set; }
        public string ServiceName { get; internal set; }
        public DateTime CreateDate { get; internal set; }
        public ICollection EventTypes { get { return eventTypes; } }
        public bool IsFanIn { get; internal set; }

        /// <summary>
        /// Example: a fan-in notification on queue q for CREATE_TABLE and ALTER_TABLE gives CREATE
        /// EVENT NOTIFICATION n ON QUEUE q WITH FAN_IN FOR CREATE_TABLE, ALTER_TABLE TO SERVICE,
        /// then the service name and broker instance as Literal writes them.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            // Parent is set only in the constructor, from a Sql2005Queue argument, so the cast to
            // Sql2005Queue holds whenever Parent is not null.
            sb.Append("CREATE EVENT NOTIFICATION ").Append(QualifiedName).Append(" ON ")
                .Append(Parent == null ? "DATABASE" : "QUEUE " + ((Sql2005Queue)Parent).QualifiedName);
            if (IsFanIn)
            {
                sb.Append(" WITH FAN_IN");
            }
            sb.Append(" FOR ");
            for (int i = 0; i < eventTypes.Count; i++)
            {
                sb.Append(i == 0 ? string.Empty : ", ").Append(eventTypes[i].Name);
            }
            sb.Append(" TO SERVICE ").Append(Literal(ServiceName)).Append(", ").Append(Literal(BrokerInstance));
        }
    }

    /// <summary>
    /// A Service Broker queue.
    /// </summary>
    public class Sql2005Queue : SqlObject, ISql2005SchemaScopedObject
    {
        /// <summary>
        /// This is the only queue setting kept; Script turns it into STATUS = ON or OFF.
        /// </summary>
        private readonly bool isEnqueueEnabled;

        internal Sql2005Queue(Broker.ServiceQueue q) : base("QUEUE", q.Name, q.Schema)
        {
            Id = q.ID;
            IsSystemObject = q.IsSystemObject;
            isEnqueueEnabled = q.IsEnqueueEnabled;
            // Unlike the other broker objects here, the queue passes its level type and name to
            // ReadExProperties.
            ReadExProperties(q, "QUEUE", Name, null, null);
        }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE QUEUE ").Append(QualifiedName).Append(" WITH STATUS = ").Append(isEnqueueEnabled ? "ON" : "OFF");
        }
    }

    /// <summary>
    /// A message type of a contract, with who sends it.
    /// </summary>
    public class Sql2005MessageTypeInContract : SqlSubObject
    {
        internal Sql2005MessageTypeInContract(Sql2005Contract contract, Broker.MessageTypeMapping m) : base("MESSAGE TYPE", m.Name, contract)
        {
            // A source other than Initiator or Target sets both flags, which
            // Sql2005Contract.Script writes as SENT BY ANY; Initiator sets only IsSentByInitiator,
            // and Target sets only IsSentByTarget.
            IsSentByInitiator = m.MessageSource != Broker.MessageSource.Target;
            IsSentByTarget = m.MessageSource != Broker.MessageSource.Initiator;
        }

        public bool IsSentByInitiator { get; private set; }
        public bool IsSentByTarget { get; private set; }
    }

    /// <summary>
    /// A Service Broker contract.
    /// </summary>
    public class Sql2005Contract : SqlObject
    {
        private readonly List<Sql2005MessageTypeInContract> messageTypes = new List<Sql2005MessageTypeInContract>();

        internal Sql2005Contract(Broker.ServiceContract c) : base("CONTRACT", c.Name, null)
        {
            Id = c.ID;
            IsSystemObject = c.IsSystemObject;
            Owner = c.Owner;
            // Mappings keep SMO's order, which is the order Script lists them in.
            foreach (Broker.MessageTypeMapping m in c.MessageTypeMappings)
            {
                messageTypes.Add(new Sql2005MessageTypeInContract(this, m));
            }
            ReadExProperties(c, null, null, null, null);
        }

        public string Owner { get; private set; }
        public ICollection MessageTypes { get { return messageTypes; } }

        /// <summary>
        /// Example: owner o with two message types, the first sent by either side and the second by
        /// the initiator, gives CREATE CONTRACT c AUTHORIZATION o (m1 SENT BY ANY, m2 SENT BY
        /// INITIATOR), the owner as Quote writes it; a contract with no message types gets no
        /// parentheses.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE CONTRACT ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            for (int i = 0; i < messageTypes.Count; i++)
            {
                Sql2005MessageTypeInContract m = messageTypes[i];
                sb.Append(i == 0 ? " (" : ", ").Append(m.QualifiedName).Append(" SENT BY ")
                    .Append(m.IsSentByInitiator && m.IsSentByTarget ? "ANY" : m.IsSentByInitiator ? "INITIATOR" : "TARGET");
            }
            sb.Append(messageTypes.Count > 0 ? ")" : string.Empty);
        }
    }

    /// <summary>
    /// A contract of a service.
    /// </summary>
    public class Sql2005ContractInService
    {
        internal Sql2005ContractInService(Sql2005Contract contract)
        {
            Contract = contract;
        }

        public Sql2005Contract Contract { get; private set; }
    }

    /// <summary>
    /// A Service Broker service.
    /// </summary>
    public class Sql2005Service : SqlObject
    {
        private readonly List<Sql2005ContractInService> contracts = new List<Sql2005ContractInService>();

        internal Sql2005Service(Sql2005Database db, Broker.BrokerService s) : base("SERVICE", s.Name, null)
        {
            Id = s.ID;
            IsSystemObject = s.IsSystemObject;
            Owner = s.Owner;
            // The queue is looked up by name and schema in db.Queues, so queues must be filled
            // before services are built; Queue is null when no match is found or the match is not
            // a Sql2005Queue.
            Queue = db.Find(db.Queues, s.QueueName, s.QueueSchema) as Sql2005Queue;
            foreach (Broker.ServiceContractMapping m in s.ServiceContractMappings)
            {
                // Contracts are looked up by name alone; a mapping whose contract is not found is
                // dropped, so Contracts can hold fewer entries than SMO lists.
                Sql2005Contract c = db.Find(db.Contracts, m.Name, null) as Sql2005Contract;
                if (c != null)
                {
                    contracts.Add(new Sql2005ContractInService(c));
                }
            }
            ReadExProperties(s, null, null, null, null);
        }

        public string Owner { get; private set; }
        public Sql2005Queue Queue { get; private set; }
        public ICollection Contracts { get { return contracts; } }

        /// <summary>
        /// Example: service s on queue q with contracts c1 and c2 gives CREATE SERVICE s ON QUEUE q
        /// (c1, c2); AUTHORIZATION is written only when an owner is set.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE SERVICE ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            sb.Append(" ON QUEUE ").Append(Queue == null ? string.Empty : Queue.QualifiedName);
            for (int i = 0; i < contracts.Count; i++)
            {
                sb.Append(i == 0 ? " (" : ", ").Append(contracts[i].Contract.QualifiedName);
            }
            sb.Append(contracts.Count > 0 ? ")" : string.Empty);
        }
    }

    /// <summary>
    /// A remote service binding.
    /// </summary>
    public class Sql2005RemoteServiceBinding : SqlObject
    {
        internal Sql2005RemoteServiceBinding(Sql2005Database db, Broker.RemoteServiceBinding b) : base("REMOTE SERVICE BINDING", b.Name, null)
        {
            Id = b.ID;
            Owner = b.Owner;
            IsAnonymousOn = b.IsAnonymous;
            RemoteServiceName = b.RemoteService;
            // The certificate user is resolved by name among the database's users; RemotePrincipal
            // is null when none matches.
            RemotePrincipal = db.Find(db.Users, b.CertificateUser, null);
            ReadExProperties(b, null, null, null, null);
        }

        /// <summary>
        /// The user whose certificate the binding uses.
        /// </summary>
        public SqlObject RemotePrincipal { get; private set; }
        public bool IsAnonymousOn { get; private set; }
        public string Owner { get; private set; }
        public string RemoteServiceName { get; private set; }

        /// <summary>
        /// Writes AUTHORIZATION only for a set owner, then the remote service as a literal, the
        /// certificate user's qualified name, and ANONYMOUS ON or OFF from IsAnonymousOn.
        /// </summary>
        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE REMOTE SERVICE BINDING ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            sb.Append(" TO SERVICE ").Append(Literal(RemoteServiceName)).Append(" WITH USER = ")
                .Append(RemotePrincipal == null ? string.Empty : RemotePrincipal.QualifiedName)
                .Append(", ANONYMOUS = ").Append(IsAnonymousOn ? "ON" : "OFF");
        }
    }

    /// <summary>
    /// A Service Broker message type.
    /// </summary>
    public class Sql2005MessageType : SqlObject
    {
        internal Sql2005MessageType(Sql2005Database db, Broker.MessageType m) : base("MESSAGE TYPE", m.Name, null)
        {
            Id = m.ID;
            IsSystemObject = m.IsSystemObject;
            Owner = m.Owner;
            // Both XML validations map to X; when a schema collection is named and found, Script
            // uses it to write VALID_XML instead of WELL_FORMED_XML.
            switch (m.MessageTypeValidation)
            {
                case Broker.MessageTypeValidation.Xml:
                case Broker.MessageTypeValidation.XmlSchemaCollection:
                    Validation = "X";
                    break;
                case Broker.MessageTypeValidation.Empty:
                    Validation = "E";
                    break;
                default:
                    Validation = "N";
                    break;
            }
            // The lookup runs only when a collection name is set, so XmlSchemaCollection stays
            // null for plain XML and for the other validations.
            if (!string.IsNullOrEmpty(m.ValidationXmlSchemaCollection))
            {
                XmlSchemaCollection = db.Find(db.XmlSchemaCollections, m.ValidationXmlSchemaCollection, m.ValidationXmlSchemaCollectionSchema) as Sql2005XmlSchemaCollection;
            }
            ReadExProperties(m, null, null, null, null);
        }

        /// <summary>
        /// X (well formed XML, or valid against <see cref="XmlSchemaCollection"/>), E (empty) or N (none).
        /// </summary>
        public string Validation { get; private set; }
        public string Owner { get; private set; }
        public Sql2005XmlSchemaCollection XmlSchemaCollection { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE MESSAGE TYPE ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            // A found schema collection takes precedence over Validation; otherwise X gives
            // WELL_FORMED_XML, E gives EMPTY, and anything else gives NONE.
            sb.Append(" VALIDATION = ").Append(XmlSchemaCollection != null ? "VALID_XML WITH SCHEMA COLLECTION " + XmlSchemaCollection.QualifiedName
                : Validation == "X" ? "WELL_FORMED_XML" : Validation == "E" ? "EMPTY" : "NONE");
        }
    }

    /// <summary>
    /// A Service Broker route.
    /// </summary>
    public class Sql2005Route : SqlObject
    {
        internal Sql2005Route(Broker.ServiceRoute r) : base("ROUTE", r.Name, null)
        {
            Id = r.ID;
            Owner = r.Owner;
            RemoteServiceName = r.RemoteService;
            BrokerInstance = r.BrokerInstance;
            Address = r.Address;
            MirrorAddress = r.MirrorAddress;
            ReadExProperties(r, null, null, null, null);
        }

        public string Owner { get; private set; }
        public string RemoteServiceName { get; private set; }
        public string BrokerInstance { get; private set; }
        public string Address { get; private set; }
        public string MirrorAddress { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE ROUTE ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            // Each optional part ends with a comma, so ADDRESS, which is always written, can
            // follow it; for example, a service name and address alone give WITH SERVICE_NAME =
            // ..., ADDRESS = ..., and a mirror address is appended after that with a leading
            // comma.
            sb.Append(" WITH ");
            if (!string.IsNullOrEmpty(RemoteServiceName))
            {
                sb.Append("SERVICE_NAME = ").Append(Literal(RemoteServiceName)).Append(", ");
            }
            if (!string.IsNullOrEmpty(BrokerInstance))
            {
                sb.Append("BROKER_INSTANCE = ").Append(Literal(BrokerInstance)).Append(", ");
            }
            sb.Append("ADDRESS = ").Append(Literal(Address));
            if (!string.IsNullOrEmpty(MirrorAddress))
            {
                sb.Append(", MIRROR_ADDRESS = ").Append(Literal(MirrorAddress));
            }
        }
    }
}

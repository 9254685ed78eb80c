/*
 * Wraps one scripted event notification for rule checking, reading its broker, service, fan-in and
 * date data from the scripter object. Its event types become a DatabaseEventSet bitmask and its
 * extended properties a collection; both are built on first access and cached in fields. Script
 * emits DDL through GetDdlScript. The parent is whatever the creating collection passes, either a
 * database or a service queue.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer.Broker;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class EventNotification : SqlServerSubObject, IScriptable
    {
        private readonly Sql2005EventNotification scripterEN;
        private readonly SqlServerSubObject parent;
        private DatabaseEventSet events;
        private ExtendedPropertyCollection extendedProperties;

        /// <summary>
        /// The server is taken from the parent p, which may be a database or a queue.
        /// </summary>
        internal EventNotification(Sql2005EventNotification en, SqlServerSubObject p)
            : base(p.Server, en)
        {
            scripterEN = en;
            parent = p;
        }

        #region Public members

        public string BrokerInstance
        {
            get { return scripterEN.BrokerInstance; }
        }

        public System.DateTime CreateDate
        {
            get { return scripterEN.CreateDate; }
        }

        public System.DateTime DateLastModified
        {
            get { return scripterEN.CreateDate; }
        }

        public DatabaseEventSet Events
        {
            get
            {
                // The set is built once. Each event type name goes through Parse, which drops
                // names matching no enum member, so only recognised events end up set.
                if (events == null)
                {
                    events = new DatabaseEventSet();
                    foreach (Sql2005EventType et in scripterEN.EventTypes)
                    {
                        events.Parse(et.Name);
                    }
                }
                return events;
            }
        }

        /// <summary>
        /// Created lazily and cached; the notification itself decides which extended-property
        /// filtering rule applies.
        /// </summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (extendedProperties == null)
                {
                    // Passing this as parent selects the EventNotification case of the
                    // collection's switch, which keeps only properties with no level-1 type.
                    extendedProperties = new ExtendedPropertyCollection(scripterEN, this);
                }
                return extendedProperties;
            }
        }

        public int ID
        {
            get { return scripterEN.Id; }
        }

        public SqlServerSubObject Parent
        {
            get { return parent; }
        }

        public string Service
        {
            get { return scripterEN.ServiceName; }
        }

        public bool WithFanIn
        {
            get { return scripterEN.IsFanIn; }
        }

        public string Script()
        {
            return GetDdlScript(scripterEN);
        }
        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.EventNotification; }
        }

        #endregion
    }
}

using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access Trigger metadata of the database object.
    /// </summary>
    public sealed class TriggerCollection : SqlObjectsBase<Trigger>
    {
        /// <summary>
        /// Typed as RuledObjectBase so one collection class can serve both tables and views.
        /// </summary>
        private readonly RuledObjectBase parent;

        private Trigger current;

        internal TriggerCollection(Table table)
        {
            this.parent = table;

            foreach (Sql2005Trigger t in table.ScripterTable.Triggers)
            {
                Add(new Trigger(t, table));
            }
        }

        internal TriggerCollection(View v)
        {
            this.parent = v;

            // Same as for tables.
            foreach (Sql2005Trigger t in v.ScripterView.Triggers)
            {
                Add(new Trigger(t, v));
            }
        }

        /// <summary>
        /// Gets the parent collection.
        /// </summary>
        /// <value>
        /// The database.
        /// </value>
        public RuledObjectBase Parent
        {
            get { return parent; }
        }

        public Trigger ActiveTrigger
        {
            get { return this.current; }
            set { this.current = value; }
        }
    }
}

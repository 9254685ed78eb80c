/*
 * Builds a database's table list from the scripter's tables, keeping only user tables whose names
 * do not begin with "#". When populate is false, the collection starts empty. ActiveTable is a
 * settable slot that the collection itself never assigns.
 */
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access Table metadata of the database object.
    /// </summary>
    public sealed class TableCollection : SqlObjectsBase<Table>
    {
        private readonly Database parent;

        private Table currentTable;

        internal TableCollection(Database aDatabase, bool populate)
        {
            this.parent = aDatabase;
            // With populate false, no scripter tables are read and the collection stays empty.
            if (populate)
            {
                foreach (Sql2005Table table in aDatabase.Scripter.Tables)
                {
                    // Skips system tables, and names beginning with "#", which SQL Server uses for
                    // temporary tables.
                    if (!table.IsSystemObject && !table.Name.StartsWith("#"))
                    {
                        Add(new Table(table, aDatabase));
                    }
                }
            }
        }

        /// <summary>
        /// Gets the parent collection.
        /// </summary>
        /// <value>
        /// The database.
        /// </value>
        public Database Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Not set by this class; it holds whatever table callers last assigned, null by default.
        /// </summary>
        public Table ActiveTable
        {
            get { return this.currentTable; }
            set { this.currentTable = value; }
        }
    }
}

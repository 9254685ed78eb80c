/*
 * Fills an index's columns from its scripter constraint. Only when that yields no columns does it
 * fall back to the SMO index's indexed columns, so the two sources are never mixed.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class IndexedColumnCollection : SqlObjectsBase<IndexedColumn>
    {
        private readonly Index parent;

        internal IndexedColumnCollection(Index index)
        {
            parent = index;
            foreach (Sql2005IndexColumn c in index.ScripterConstraint.Columns)
            {
                Add(new IndexedColumn(c, parent));
            }
            // Example: a constraint with two scripter columns gives two scripter-based entries and
            // SMO is not read. Zero columns triggers the SMO pass instead.
            if (Count == 0)
            {
                foreach (Microsoft.SqlServer.Management.Smo.IndexedColumn c in index.SmoIndex.IndexedColumns)
                {
                    Add(new IndexedColumn(c, parent));
                }
            }
        }

        #region Public members

        public Index Parent
        {
            get { return parent; }
        }

        #endregion
    }
}

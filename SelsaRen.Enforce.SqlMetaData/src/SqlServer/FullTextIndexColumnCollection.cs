/*
 * Wraps each column in a full-text index's scripter metadata as a FullTextIndexColumn when the
 * collection is built, and keeps the owning index so callers can navigate back up.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Columns in scripter order, each tied back to this index.
    /// </summary>
    public sealed class FullTextIndexColumnCollection : SqlObjectsBase<FullTextIndexColumn>
    {
        private readonly FullTextIndex parent;

        internal FullTextIndexColumnCollection(FullTextIndex index)
        {
            parent = index;
            // The columns are read here in full, but the index only builds this collection on
            // first access to IndexedColumns.
            foreach (Sql2005FulltextIndexColumn column in index.ScripterIndex.Columns)
            {
                Add(new FullTextIndexColumn(column, index));
            }
        }

        #region Public members

        public FullTextIndex Parent
        {
            get { return parent; }
        }

        #endregion
    }
}

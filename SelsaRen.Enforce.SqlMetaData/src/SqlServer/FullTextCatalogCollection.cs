/*
 * Collects a database's full-text catalogs, one FullTextCatalog per scripter catalog in scripter
 * order. ActiveFullTextCatalog is a plain settable slot that starts null; the collection itself
 * never assigns it.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FullTextCatalogCollection : SqlObjectsBase<FullTextCatalog>
    {
        private readonly Database parent;
        private FullTextCatalog current;

        internal FullTextCatalogCollection(Database aDatabase)
        {
            parent = aDatabase;
            foreach (Sql2005FulltextCatalog ftc in aDatabase.Scripter.FulltextCatalogs)
            {
                Add(new FullTextCatalog(ftc, aDatabase));
            }
        }

        #region Public members

        public Database Parent
        {
            get { return parent; }
        }

        public FullTextCatalog ActiveFullTextCatalog
        {
            get { return current; }
            set { current = value; }
        }

        #endregion
    }
}

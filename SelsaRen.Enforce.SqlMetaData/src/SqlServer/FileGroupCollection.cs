/*
 * Lists a database's filegroups from the scripter's data spaces, keeping only those that are
 * Sql2005FileGroup instances.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FileGroupCollection : SqlObjectsBase<FileGroup>
    {
        private readonly Database parent;

        internal FileGroupCollection(Database aDatabase)
        {
            parent = aDatabase;
            foreach (Sql2005DataSpace ds in aDatabase.Scripter.FileGroups)
            {
                // Other kinds of data space in the same list are skipped.
                if (ds is Sql2005FileGroup)
                {
                    Add(new FileGroup((Sql2005FileGroup)ds, aDatabase));
                }
            }
        }

        #region Public members

        public Database Parent
        {
            get { return parent; }
        }

        #endregion
    }
}

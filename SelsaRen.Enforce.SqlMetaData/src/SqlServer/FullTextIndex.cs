/*
 * Describes a table's full-text index by combining two sources. The scripter index supplies the
 * catalog, filegroup, enabled state, unique key index and CREATE script. The SMO index supplies
 * population statistics and stoplist settings; it is fetched on first use from the table's SMO
 * object and cached. When the version flag three parents up is false, statistics return 0 and
 * stoplist properties return empty or Off without touching SMO. Change tracking prefers the
 * scripter's one-letter state, and indexed columns are built lazily.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FullTextIndex : DatabaseSubObject, SqlMetaData.IScriptable
    {
        private readonly Sql2005FulltextIndex scripterIndex;
        private readonly TableViewBase table;
        private Microsoft.SqlServer.Management.Smo.FullTextIndex smoIndex;
        private FullTextIndexColumnCollection indexedColumns;

        /// <summary>
        /// The base name is the catalog name, computed through a static helper because instance
        /// members cannot be used in the base call. An index with no catalog gets an empty name.
        /// </summary>
        internal FullTextIndex(Sql2005FulltextIndex i, Table t)
            : base(t.Database, GetCatalogName(i))
        {
            scripterIndex = i;
            table = t;
        }

        #region Public members

        public string CatalogName
        {
            get { return ScripterIndex.FulltextCatalog == null ? string.Empty : ScripterIndex.FulltextCatalog.Name; }
        }

        private static string GetCatalogName(Sql2005FulltextIndex index)
        {
            return index.FulltextCatalog == null ? string.Empty : index.FulltextCatalog.Name;
        }

        public ChangeTracking ChangeTracking
        {
            get
            {
                // "A", "M" and "O" map to Automatic, Manual and Off. Any other value, including
                // null, falls through to the SMO index.
                switch (scripterIndex.ChangeTrackingState)
                {
                    case "A":
                        return ChangeTracking.Automatic;
                    case "M":
                        return ChangeTracking.Manual;
                    case "O":
                        return ChangeTracking.Off;
                    default:
                        return SmoIndex.ChangeTracking;
                }
            }
        }

        public int DocumentsProcessed
        {
            get
            {
                // Parent.Parent.Parent walks up three levels from the table to read the version
                // flag. When it is false, 0 is returned and the SMO index is not loaded; the same
                // guard repeats in the statistics below.
                if (!Parent.Parent.Parent.IsSql2005OrGreater)
                {
                    return 0;
                }
                return SmoIndex.DocumentsProcessed;
            }
        }

        public string FilegroupName
        {
            get { return ScripterIndex.FileGroupName; }
        }

        public FullTextIndexColumnCollection IndexedColumns
        {
            get
            {
                if (indexedColumns == null)
                {
                    indexedColumns = new FullTextIndexColumnCollection(this);
                }
                return indexedColumns;
            }
        }

        public bool IsEnabled
        {
            get { return !ScripterIndex.IsDisabled; }
        }

        public int ItemCount
        {
            get
            {
                if (!Parent.Parent.Parent.IsSql2005OrGreater)
                {
                    return 0;
                }
                return SmoIndex.ItemCount;
            }
        }

        public int NumberOfFailures
        {
            get
            {
                if (!Parent.Parent.Parent.IsSql2005OrGreater)
                {
                    return 0;
                }
                return SmoIndex.NumberOfFailures;
            }
        }

        public TableViewBase Parent
        {
            get { return table; }
        }

        public int PendingChanges
        {
            get
            {
                if (!Parent.Parent.Parent.IsSql2005OrGreater)
                {
                    return 0;
                }
                return SmoIndex.PendingChanges;
            }
        }

        public IndexPopulationStatus PopulationStatus
        {
            // Unlike the statistics above, this has no version check, so it always loads the SMO
            // index.
            get { return SmoIndex.PopulationStatus; }
        }

        public string Script()
        {
            string result;
            ScripterIndex.ScriptCreate(out result);
            return result;
        }

        public string UniqueIndexName
        {
            get { return ScripterIndex.UniqueIndex.Name; }
        }

        public string StoplistName
        {
            get
            {
                // Stoplists require the 2008 flag rather than the 2005 one. Below it, an empty
                // name is returned.
                if (!Parent.Parent.Parent.IsSql2008OrGreater)
                {
                    return string.Empty;
                }
                return SmoIndex.StopListName;
            }
        }

        public StopListOption StoplistOption
        {
            get
            {
                if (!Parent.Parent.Parent.IsSql2008OrGreater)
                {
                    return StopListOption.Off;
                }
                return SmoIndex.StopListOption;
            }
        }

        public override string ToString()
        {
            // Uses the unique key index's qualified name, or the scripter class name in brackets
            // when there is no unique index.
            return (ScripterIndex.UniqueIndex != null) ? ScripterIndex.UniqueIndex.QualifiedName : "[" + ScripterIndex.ObjectClassName + "]";
        }

        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return table; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.FullTextIndex; }
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Fetched once from the table's SMO object and cached. Every SMO-backed property here goes
        /// through it, and so does each column's SMO lookup.
        /// </summary>
        internal Microsoft.SqlServer.Management.Smo.FullTextIndex SmoIndex
        {
            get
            {
                if (smoIndex == null)
                {
                    smoIndex = table.SmoTableViewBase.FullTextIndex;
                }
                return smoIndex;
            }
        }

        internal Sql2005FulltextIndex ScripterIndex
        {
            get { return scripterIndex; }
        }
        #endregion

    }
}

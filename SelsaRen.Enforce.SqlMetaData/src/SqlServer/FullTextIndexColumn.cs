/*
 * Represents one column of a full-text index. The type column name comes from the scripter column.
 * Language and the script come from the matching SMO column, found by name in the parent index's
 * SMO columns on first use and cached.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class FullTextIndexColumn : DatabaseSubObject, IScriptable
    {
        private readonly Sql2005FulltextIndexColumn scripterColumn;
        private readonly FullTextIndex parent;

        private Microsoft.SqlServer.Management.Smo.FullTextIndexColumn smoColumn;

        internal FullTextIndexColumn(Sql2005FulltextIndexColumn sc, FullTextIndex ind)
            : base(ind.Database, sc.Name)
        {
            scripterColumn = sc;
            parent = ind;
        }

        #region Public members

        public string Language
        {
            get { return SmoColumn.Language; }
        }

        public FullTextIndex Parent
        {
            get { return parent; }
        }

        public string TypeColumnName
        {
            get { return scripterColumn.TypeColumnName; }
        }

        public string Script()
        {
            // The script is generated from the SMO column, not from the scripter column.
            return GetSqlScript(SmoColumn);
        }

        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.FullTextIndexColumn; }
        }

        #endregion

        /// <summary>
        /// The lookup goes through the parent's SmoIndex. Reading Language or Script here therefore
        /// also loads the parent's SMO index if it is not loaded yet.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.FullTextIndexColumn SmoColumn
        {
            get
            {
                if (smoColumn == null)
                {
                    smoColumn = parent.SmoIndex.IndexedColumns[Name];
                }
                return smoColumn;
            }
        }


    }
}

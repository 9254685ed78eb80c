/*
 * Represents one column of an index, built either from scripter column data or from an SMO indexed
 * column. Descending, ID and IsIncluded read the scripter column when there is one and SMO
 * otherwise; IsComputed always reads SMO. When the SMO column was not passed in, it is fetched by
 * name from the parent index's SMO columns on first use and cached.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class IndexedColumn : DatabaseSubObject
    {
        private readonly Index parent;
        private readonly Sql2005IndexColumn scripterColumn;
        private Microsoft.SqlServer.Management.Smo.IndexedColumn smoColumn;

        /// <summary>
        /// Scripter-based form; the SMO column stays null until SmoColumn is first read.
        /// </summary>
        internal IndexedColumn(Sql2005IndexColumn c, Index index)
            : base(index.Database, c.Name)
        {
            scripterColumn = c;
            parent = index;
        }

        /// <summary>
        /// SMO-based form. scripterColumn stays null, and that null is what the properties test to
        /// choose SMO.
        /// </summary>
        internal IndexedColumn(Microsoft.SqlServer.Management.Smo.IndexedColumn c, Index index)
            : base(index.Database, c.Name)
        {
            smoColumn = c;
            parent = index;
        }

        #region Public members

        public bool Descending
        {
            get
            {
                return scripterColumn == null ? SmoColumn.Descending : scripterColumn.IsDescending;
            }
        }

        public int ID
        {
            get
            {
                return scripterColumn == null ? SmoColumn.ID : scripterColumn.KeyNo;
            }
        }

        public bool IsComputed
        {
            // No scripter value is used here, so reading this forces the SMO lookup even for a
            // scripter-built column.
            get { return SmoColumn.IsComputed; }

        }

        public bool IsIncluded
        {
            get
            {
                return scripterColumn == null ? SmoColumn.IsIncluded : scripterColumn.IsIncludedColumn;
            }

        }

        public Index Parent
        {
            get { return parent; }
        }
        #endregion

        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.IndexedColumn; }
        }

        #endregion

        #region Internal members
        internal Microsoft.SqlServer.Management.Smo.IndexedColumn SmoColumn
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
        #endregion


    }
}

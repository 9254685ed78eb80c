/*
 * Represents one referencing column of a foreign key, identified by its key number. It is paired
 * with the referenced column of the same key number from the parent key's scripter data.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class ForeignKeyColumn : DatabaseSubObject
    {
        private readonly ForeignKey parent;
        private readonly SqlReferenceColumn fkColumn;
        private string referencedColumn;

        internal ForeignKeyColumn(SqlReferenceColumn column, ForeignKey fk)
            : base(fk.Database, column.Name)
        {
            fkColumn = column;
            parent = fk;
        }

        #region Public members

        public int ID
        {
            get { return fkColumn.KeyNo; }
        }

        public ForeignKey Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// The lookup runs on first read and caches the name. Example: FK columns A(1), B(2) with
        /// referenced columns X(1), Y(2) give Y for B. If no key number matches, null is returned
        /// and the scan repeats on the next read.
        /// </summary>
        public string ReferencedColumn
        {
            get
            {
                if (referencedColumn == null)
                {
                    foreach (SqlReferenceColumn refColumn in parent.ScripterForeignKey.RefColumns)
                    {
                        if (refColumn.KeyNo == fkColumn.KeyNo)
                        {
                            referencedColumn = refColumn.Name;
                            break;
                        }
                    }
                }
                return referencedColumn;
            }
        }

        #endregion
        
        #region Overridden members
        /// <summary>
        /// Rules climb from the column to its foreign key, not directly to the table.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        #region Public members
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.ForeignKeyColumn; }
        }
        #endregion	

        #endregion

    }
}

/*
 * Builds one ForeignKeyColumn for each referencing column in the foreign key's scripter data, in
 * that order, each with the same key as parent.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class ForeignKeyColumnCollection : SqlObjectsBase<ForeignKeyColumn>
    {
        private readonly ForeignKey parent;

        internal ForeignKeyColumnCollection(ForeignKey fk)
        {
            parent = fk;
            foreach (SqlReferenceColumn c in fk.ScripterForeignKey.FKColumns)
            {
                Add(new ForeignKeyColumn(c, fk));
            }
        }

        #region Public members

        public ForeignKey Parent
        {
            get { return parent; }
        }

        #endregion
    }
}

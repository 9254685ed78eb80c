/*
 * Collects every index of a table or view as Index objects, built from the scripter's constraint
 * and index lists in a fixed order.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class IndexCollection : SqlObjectsBase<Index>
    {
        private readonly RuledObjectBase parent;
        private Index current;

        internal IndexCollection(TableViewBase ownerObject)
        {
            parent = ownerObject;

            // For a table, entries are added as primary keys, then unique constraints, then
            // ordinary indexes, then XML indexes. A view contributes only its ordinary indexes.
            System.Collections.ICollection coll = null;
            if (Parent is Table)
            {
                coll = ((Table)Parent).ScripterTable.PrimaryKeys;
            }
            if (coll != null)
            {
                foreach (SqlIndexedConstraint sc in coll)
                {
                    Add(new Index(sc, ownerObject));
                }
            }

            if (Parent is Table)
            {
                coll = ((Table)Parent).ScripterTable.Uniques;
                foreach (SqlIndexedConstraint sc in coll)
                {
                    Add(new Index(sc, ownerObject));
                }
            }

            if (Parent is Table)
            {
                coll = ((Table)Parent).ScripterTable.Indexes;
            }
            else
            {
                // Any owner that is not a Table is cast to View, so only tables and views are
                // accepted. Another TableViewBase type would throw InvalidCastException.
                coll = ((View)Parent).ScripterView.Indexes;
            }
            foreach (SqlIndexedConstraint sc in coll)
            {
                Add(new Index(sc, ownerObject));
            }
            if (Parent is Table)
            {
                foreach (SqlIndexedConstraint sc in ((Table)Parent).ScripterTable.XmlIndexes)
                {
                    Add(new Index(sc, ownerObject));
                }
            }
        }

        #region Public members

        /// <summary>
        /// A plain settable slot, null until a caller assigns it. Whatever is assigned is stored as
        /// is.
        /// </summary>
        public Index ActiveIndex
        {
            get { return current; }
            set { current = value; }
        }

        public RuledObjectBase Parent
        {
            get { return parent; }
        }

        #endregion
    }
}

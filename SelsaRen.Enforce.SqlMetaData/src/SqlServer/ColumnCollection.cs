using System.Windows.Forms;

using SelsaRen.Enforce.SqlMetaData;
using APEX = SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// SMO column collection
    /// Table or View collection.
    /// </summary>
    public sealed class ColumnCollection : SqlObjectsBase<Column>
    {
        #region Fields
        private readonly RuledObjectBase parent;
        private Column current;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ColumnCollection collection
        /// parent is Table or View
        /// </summary>
        internal ColumnCollection(TableViewBase t)
            : this(t, false)
        { }

        /// <summary>
        /// Initializes a new instance of the ColumnCollection collection
        /// parent is Table or View
        /// </summary>
        internal ColumnCollection(TableViewBase t, bool populate)
        {
            // The owner is set before the loops because each new Column is built with it.
            this.parent = t;
            // Without populate the collection starts empty.
            if (populate)
            {
                // Any owner that is not a Table takes the View path.
                if (t is Table)
                {
                    foreach (APEX.Sql2005Column c in (t as Table).ScripterTable.Columns)
                    {
                        // The owner's Parent is passed where the other constructor passes the
                        // Database.
                        this.Add(new Column(c, this.parent, t.Parent));
                    }
                }
                else
                {
                    foreach (APEX.Sql2005Column c in (t as View).ScripterView.Columns)
                    {
                        this.Add(new Column(c, this.parent, t.Parent));
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance with column collection
        /// parent is Table or View
        /// </summary>
        internal ColumnCollection(APEX.ColumnsCollection columns, RuledObjectBase p, Database db)
        {
            this.parent = p;
            foreach (APEX.Sql2005Column c in columns)
            {
                this.Add(new Column(c, this.parent, db));
            }
        }

        /// <summary>
        /// Initializes a new instance with columns 
        /// parent is Table or View
        /// </summary>
        internal ColumnCollection(TableViewBase aTableOrView, IndexedColumnCollection indexedColumns)
        {
            this.parent = aTableOrView;
            foreach (IndexedColumn indexedColumn in indexedColumns)
            {
                foreach (Column col in aTableOrView.Columns)
                {
                    // Index columns are matched to the owner's columns by their ToString text, so
                    // the result follows index order and holds the owner's existing Column
                    // objects, not new ones.
                    if (indexedColumn.ToString() == col.ToString())
                    {
                        this.Add(col);
                    }
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Parent whom this collection belongs to.
        /// </summary>
        public RuledObjectBase Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Current column.
        /// </summary>
        public Column ActiveColumn
        {
            get { return current; }
            // The value is not checked against the collection's members, and it stays null until
            // set.
            set { current = value; }
        }
        #endregion
    }
}

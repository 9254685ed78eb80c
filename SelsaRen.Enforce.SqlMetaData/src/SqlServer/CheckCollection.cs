using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a collection of check constraints contained in a table
    /// or a base user-defined function.
    /// </summary>
    public class CheckCollection : SqlObjectsBase<Check>
    {
        /// <summary>
        /// Initializes a new instance of the CheckCollection class.
        /// </summary>
        /// <param name="aTable">The parent object.</param>
        internal CheckCollection(Table aTable)
        {
            this.parent = aTable;
            // Only the table constructor fills the collection. The table's scripter checks are
            // wrapped in order.
            foreach (SqlCheckConstraint cc in aTable.ScripterTable.Checks)
                this.Add(new Check(cc, aTable));
        }

        /// <summary>
        /// Initializes a new instance of the CheckCollection class.
        /// </summary>
        /// <param name="udf">The parent UserDefinedFunction object.</param>
        internal CheckCollection(UserDefinedFunction udf)
        {
            // A collection created for a user-defined function starts empty; nothing is added
            // here.
            this.parent = udf;
        }

        /// <summary>
        /// Gets the parent object.
        /// </summary>
        public RuledObjectBase Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Gets or sets the active check in this collection.
        /// </summary>
        public Check ActiveCheck
        {
            get { return this.current; }
            // Nothing checks that the assigned check belongs to this collection, and null clears
            // the selection.
            set { this.current = value; }
        }

        private readonly RuledObjectBase parent;
        private Check current;
    }
}

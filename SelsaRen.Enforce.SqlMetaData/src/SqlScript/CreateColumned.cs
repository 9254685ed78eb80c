using SelsaRen.Enforce.SqlMetaData;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Base class for SQL constructs defining dataset-returning objects - CREATE TABLE, CREATE FUNCTION
    /// </summary>
    public abstract class CreateColumned : DDLStatement
    {
        protected CreateColumned(StatementBuilder builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Gets collection of columns with declared structure
        /// </summary>
        public IReadOnlyCollection<DeclaredColumn> Columns { get { return LazyLoadedColumns(); } }

        IReadOnlyCollection<DeclaredColumn> LazyLoadedColumns()
        {
            List<DeclaredColumn> lst = new List<DeclaredColumn>();
            // Covers both CREATE TABLE columns and function table definitions.
            const string childs = "./table_column_list//table_column_definition_for_table | .//table_column_definition_for_function";
            int col_num = 1;
            // Numbering starts at 1 and follows document order; each call rebuilds new column
            // objects.
            Stick.ForEachSubStick(childs, col_stick => lst.Add(new DeclaredColumn(this, col_stick, col_num++)));
            return lst;
        }
    }
}

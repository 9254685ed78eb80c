using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents table-derived source in the FROM clause.
    /// Actual TableViewBase instance is available through TabledDBObject property
    /// </summary>
    public class TableSource : StatementsPart
    {
        /// <summary>
        /// Alias and name passed here take precedence over whatever the parse tree holds;
        /// FromClause passes null for both.
        /// </summary>
        internal TableSource(Statement stmt, XmlElement stick, StatementsPart parent, string alias, string name) :
            base(stick, (ScriptPart)parent ?? stmt)
        {
            init_alias = alias; init_name = name;
        }

        private string init_alias;
        private string init_name;

        private string rawname()
        {
            // Order of lookup: explicit name, then the parsed all_expression text, then the alias
            // when no expression text exists.
            if (init_name != null)
                return init_name;

            string res = Stick.Text(".//all_expression");
            if (string.IsNullOrEmpty(res) && init_alias != null)
                res = init_alias;

            return res;
        }
        /// <summary>
        /// Gets table name as specified in the given SQL construct.
        /// In case "USE DBName; SELECT * FROM dbo.Customers", returns "dbo.Customers" in TableName
        /// </summary>
        public string TableNameAsIs { get { return rawname(); } }

        /// <summary>
        /// Gets a table name, without the owner name and the database ie "Customer"
        /// </summary>
        public string TableName { get { return rawname().ParseName(1); } }

        /// <summary>
        /// Gets the owner name from an object_name with up to two parts
        /// </summary>
        public string TableOwner { get { return LazyLoadedTableOwner(); } }

        private string LazyLoadedTableOwner()
        {
            // Part 2 of a name such as "dbo.Customers" is the owner; an unqualified name gives ""
            // and falls back to "dbo".
            string res = rawname().ParseName(2); // parse qualified
            return (res == "") ? "dbo" : res;
        }

        /// <summary>
        /// Gets qualified table name, with square brackets if required
        /// </summary>
        public string QualifiedTableName
        {
            get
            {
                // For "Customers" this gives the owner and name each passed through SquareQuoted,
                // joined by a dot, e.g. owner "dbo".
                return TableOwner.SquareQuoted() + "." + TableName.SquareQuoted();
            }
        }

        /// <summary>
        /// Gets the alias name 
        /// </summary>
        public string TableAlias { get { return LazyLoadedAlias(); } }

        private string LazyLoadedAlias()
        {
            if (init_alias != null)
                return init_alias;

            string res = Stick.Text(".//table_alias");
            // Without an alias element the raw name is returned, so IsAliased compares against
            // rawname to tell a real alias apart.
            return string.IsNullOrEmpty(res) ? rawname() : res;
        }

        /// <summary>
        /// Query for having an alias for the table
        /// </summary>
        public bool IsAliased { get { return TableAlias != null && TableAlias != "" && TableAlias != rawname(); } }

        /// <summary>
        /// Gets a value indicating whether the object name is fully qualified ie. database_name.[schema_name].object name, or not fully qualified.
        /// </summary>
        public bool IsFullyQualified { get { return Statement.CheckIsFullyQualified(rawname()); } }

        /// <summary>
        /// Gets the reference to TableViewBase instance describing the given table
        /// </summary>
        public TableViewBase TabledDBObject { get { return LazyLoadedTabledDBObject(); } }

        TableViewBase LazyLoadedTabledDBObject()
        {
            // Lookup needs both a database context and a server; without either the result is
            // null.
            if (!string.IsNullOrWhiteSpace(Statement.DatabaseContext))
            {
                Database db = Statement.Server?.Databases["[" + Statement.DatabaseContext + "]"];
                if (db != null)
                {
                    string qname = QualifiedTableName;
                    // Tables and views are matched on their qualified name, so the owner defaults
                    // to "dbo" here too.
                    foreach (TableViewBase t in db.Tables.AsQueryable<TableViewBase>().Union(db.Views))
                        if (t.QualifiedName == qname)
                            return t;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a collection of table hints used in a query
        /// As SQL Parser assumes `nolock` may be just a column name, we cannot distinguish qualified column names such as
        /// a.b,x_ray.charlie  and table hints
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<Hint> Hints { get { return LazyLoadedHints(); } }

        private System.Collections.Generic.IReadOnlyCollection<Hint> LazyLoadedHints()
        {
            string initial = null;

            // Try to find expression_parameter_list in table_source_with_option element (this stick only exists when table
            // source is specified as WITH (...hints...) ).
            // Caution: errorneously written query can be parsed using catch-all clause so the expected grammar tree cannot
            // be found - in this case it's OK to return null.
            XmlElement hintsXML = Stick.SingleStick(".//table_source_with_option/expression_parameter_list");
            // Falls back to a list without WITH, which may really be a column list rather than
            // hints.
            if (hintsXML == null)
                hintsXML = Stick.SingleStick(".//expression_parameter_list");

            if (hintsXML != null )
                initial = hintsXML.Text();

            // Null, not an empty list, means no hint list was found in the tree.
            if (initial == null)
                return null;

            List<Hint> lst = new List<Hint>();

            int i = 0;
            // Hints are numbered from 1 in written order, e.g. "nolock, index(ix)" gives 1 and 2.
            foreach (string s in initial.Split(',').TrimAll(' '))
            {
                i++;
                lst.Add(new Hint(Statement, this, hintsXML, i, s));// Note: Specify hintsXML instead of Stick.
            }
            return lst;
        }

        /// <summary>
        /// Gets a value representing in which way hints were used in T-SQL construct - whether using WITH syntax, or NO WITH, or not used at all
        /// </summary>
        public HintedKind HintedKind { get { return LazyLoadedHintedKind(); } }

        /// <summary>
        /// The WITH form is checked first because the looser search would also match it.
        /// </summary>
        private HintedKind LazyLoadedHintedKind()
        {
            if (Stick.SingleStick(".//table_source_with_option/expression_parameter_list") != null)
                return HintedKind.Hinted;
            if (Stick.SingleStick(".//expression_parameter_list") != null)
                return HintedKind.HintedNoWith;
            return HintedKind.NoHints;
        }

        /// <summary>
        /// Gets an array of indexed columns by leading index_column_id == 1
        /// </summary>
        public string[] IndexedColumns { get { return LazyLoadedIndexedColumns(); } }
        /// <summary>
        /// Gets an array of primary key columns
        /// </summary>
        public string[] PrimaryKeyColumns { get { return LazyLoadedPrimaryKeyColumns(); } }

        /// <summary>
        /// Returns the leading columns of the table's indexes
        /// </summary>
        public string[] LazyLoadedIndexedColumns()
        {
            IReadOnlyList<string> res = new List<string>();

            // Without a connection both column lookups return an empty array instead of querying.
            SqlConnection conn = SqlScript.Connection;

            if (conn != null)
            {
                // The table name is spliced in as a string literal with single quotes doubled; an
                // unknown table returns no rows, not an error.
                string query = @"exec sp_executesql N' 
declare @t_id int; 
set @t_id = object_id(@table_name); 
if @t_id is NULL begin select '''' where 1 = 0; return; end; 
select COL_NAME(@t_id, column_id) 
from sys.index_columns ic 
where object_id = @t_id 
and index_column_id = 1 
', N'@table_name sysname', '" + (rawname() ?? "").Replace("'", "''") + @"'; 
";

                res =conn.ExecuteList<string>(query);
            }

            return res.ToArray();
        }

        /// <summary>
        /// Returns the columns of the table's primary key
        /// </summary>
        public string[] LazyLoadedPrimaryKeyColumns()
        {
            IReadOnlyList<string> res = new List<string>();

            SqlConnection conn = SqlScript.Connection;

            if (conn != null)
            {
                // Returns every column of the primary key; a table without one gives an empty
                // array.
                string query = @"exec sp_executesql N' 
declare @t_id int; 
set @t_id = object_id(@table_name); 
if @t_id is NULL begin select '''' where 1 = 0; return; end; 
select COL_NAME(@t_id, ic.column_id) 
from sys.index_columns ic 
inner join sys.indexes i 
on i.index_id = ic.index_id 
and i.object_id = ic.object_id 
and i.is_primary_key = 1 
where ic.object_id = @t_id 
', N'@table_name sysname', '"+ (rawname() ?? "").Replace("'", "''") +@"'; 
";

                res = conn.ExecuteList<string>(query);
            }

            return res.ToArray();
        }
    }
}

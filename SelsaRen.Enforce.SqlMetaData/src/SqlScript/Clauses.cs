using System.Linq;
using System.Xml;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// A column of a query: a selected column
    /// </summary>
    public abstract class QueriedColumn : StatementsPart
    {
        protected QueriedColumn(Statement Statement, XmlElement stick) : base(stick, Statement)
        {
        }

        /// <summary>
        /// The first expression of the column
        /// </summary>
        protected XmlElement expression_stick => Stick.SingleStick(".//expression");

        /// <summary>
        /// The whole column text
        /// </summary>
        public string AllExpression => Stick.Text();

        /// <summary>
        /// Alias or name of the table the column comes from, as written ("t" in t.col), "" if not given
        /// </summary>
        public string SourceTableAlias => LazyLoadedSourceTableAlias();

        /// <summary>
        /// Name of the source column ("col" in t.col)
        /// </summary>
        public string SourceColumnName => LazyLoadedSourceColumnName();

        protected virtual string LazyLoadedSourceTableAlias()
        {
            var words = expression_stick?.TextArray(".//object_name_base") ?? new string[0];
            return words.Length > 1 ? words[words.Length - 2] : "";
        }

        protected virtual string LazyLoadedSourceColumnName()
        {
            return (expression_stick?.TextArray(".//object_name_base") ?? new string[0]).LastOrDefault() ?? "";
        }
    }

    /// <summary>
    /// WHERE clause
    /// </summary>
    public class WhereClause : StatementsPart
    {
        internal WhereClause(Statement Statement, XmlElement stick) : base(stick, Statement)
        {
        }
    }

    /// <summary>
    /// JOIN of a FROM clause: the joined table with its condition
    /// </summary>
    public class JoinClause : StatementsPart
    {
        internal JoinClause(Statement Statement, XmlElement stick, FromClause fromClause) : base(stick, fromClause)
        {
        }
    }

    /// <summary>
    /// A data type as written in a declaration
    /// </summary>
    public class TypeInfo : StatementsPart
    {
        internal TypeInfo(Statement Statement, XmlElement stick, StatementsPart part) : base(stick, (ScriptPart)part ?? Statement)
        {
        }
    }
}

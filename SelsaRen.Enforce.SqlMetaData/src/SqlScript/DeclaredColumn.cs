using SelsaRen.Enforce.SqlMetaData;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents column, declared as CREATE TABLE/CREATE FUNCTION ( <table type def> ) column definition
    /// </summary>
    public class DeclaredColumn : StatementsPart
    {
        public readonly int Number;

        /// <summary>
        /// num is the 1-based column position assigned by CreateColumned.
        /// </summary>
        internal DeclaredColumn(CreateColumned Statement, XmlElement stick, int num)
            : base(stick, Statement)
        {
            Number = num;
        }

        /// <summary>
        /// Gets declared column name
        /// </summary>
        public string Name { get { return Stick.Text(".//object_name"); } }

        /// <summary>
        /// Gets declared column type (not actual type after some usage)
        /// </summary>
        public TypeInfo Type { get { return LazyLoadedColumnType(); } }

        /// <summary>
        /// Gets NULLABLE/NON-NULLABLE state. If not set, returns null
        /// </summary>
        public bool? Nullable { get { return LazyLoadedNullable(); } }

        /// <summary>
        /// Get default value expression, if any. If not set, returns empty string
        /// </summary>
        public string DefaultExpression { get { return LazyLoadedDefaultExpression(); } }

        /// <summary>
        /// Denotes whether IDENTITY attribute is requested for the given column
        /// </summary>
        public bool Identity { get { return LazyLoadedIdentity(); } }

        bool? LazyLoadedNullable()
        {
            // Options are checked in order, and the first NULL or NOT NULL token decides; neither
            // gives null.
            foreach (string token in Stick.TextArray(".//table_column_definition_option | .//column_constraint_for_function"))
            {
                if (token.NormalizeSpaces().IsEqual("NOT NULL"))
                    return false;
                if (token.IsEqual("NULL"))
                    return true;
            }

            return default(bool?);
        }

        string LazyLoadedDefaultExpression()
        {
            foreach (string token in Stick.TextArray(".//table_column_definition_option | .//column_constraint_for_function"))
            {
                if (token.Like("default*"))
                    return Stick.Text(".//all_expression").Unbracket(); //parser treats () in DEFAULT as optional, so it has to be normalized 
            }

            return "";
        }

        TypeInfo LazyLoadedColumnType()
        {
            return new TypeInfo(Statement,
                                                    Stick.SingleStick(".//sql_type"),
                                                    this);
        }

        bool LazyLoadedIdentity()
        {
            foreach (string token in Stick.TextArray(".//table_column_definition_option | .//column_constraint_for_function"))
            {
                // A prefix match also catches forms such as IDENTITY(1,1).
                if (token.StartsWith("IDENTITY", System.StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }
    }
}

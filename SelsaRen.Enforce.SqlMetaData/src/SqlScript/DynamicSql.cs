using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL statement mixing capabilities of EXEC and CREATE PROC ... AS EXEC () statements
    /// </summary>
    public sealed class DynamicSQL : ExecStatement
    {
        public DynamicSQL(StatementBuilder builder) :
            base(builder)
        {
           
        }

        /// <summary>
        /// Gets dynamic expression text
        /// </summary>
        public string Expression { get { return Stick.Text(".//string_or_variable_or_identifier_plus_expession"); } }
    }

}

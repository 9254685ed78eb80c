using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL CREATE PROCEDURE statement
    /// </summary>
    public sealed class CreateProcedure : CreateParametrizedModuleStatement
    {
        public CreateProcedure(StatementBuilder builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Prefix for procedure parameter elements such as procedure_parameter_default_value.
        /// </summary>
        internal override string el_specific_part_name { get { return "procedure"; } }

        /// <summary>
        /// Name of created procedure
        /// </summary>
        public string Name { get { return objectName; } }
    }
}

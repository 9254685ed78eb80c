using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL CREATE FUNCTION statement
    /// </summary>
    public sealed class CreateFunction : CreateParametrizedModuleStatement
    {
        public CreateFunction(StatementBuilder builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Prefix for function parameter elements such as function_parameter_default_value.
        /// </summary>
        internal override string el_specific_part_name { get { return "function"; } }

        /// <summary>
        /// Name of created function
        /// </summary>
        public string Name { get { return objectName; } }
    }
}

using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL CREATE TRIGGER statement
    /// </summary>
    public sealed class CreateTrigger : CreateModuleStatement
    {
        public CreateTrigger(StatementBuilder builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Used to build element names such as trigger_... in the parse tree.
        /// </summary>
        internal override string el_specific_part_name { get { return "trigger"; } }

        /// <summary>
        /// Name of created trigger
        /// </summary>
        public string Name { get { return objectName; } }
    }
}

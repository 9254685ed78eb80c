using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents T-SQL CREATE VIEW statement
    /// </summary>
    public sealed class CreateView : CreateModuleStatement
    {
        public CreateView(StatementBuilder builder) :
            base(builder)
        {
        }

        /// <summary>
        /// Used to build element names such as view_... in the parse tree.
        /// </summary>
        internal override string el_specific_part_name { get { return "view"; } }

        /// <summary>
        /// Name of created view
        /// </summary>
        public string Name { get { return objectName; } }
    }
}

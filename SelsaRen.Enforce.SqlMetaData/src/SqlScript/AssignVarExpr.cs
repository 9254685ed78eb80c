using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Represents the following constructs:
    /// set @v = ...
    /// select @v = ...
    /// </summary>
    public sealed class AssignVarExpr : Statement
    {
        /// <summary>
        /// Gets assignment kind
        /// </summary>
        public readonly AssignKind AssignKind;

        public AssignVarExpr(StatementBuilder builder) :
            base(builder)
        {
            // Only the element name "set_statement" yields Set; any other element built as
            // AssignVarExpr counts as Select.
            AssignKind = (builder.stick.Name == "set_statement") ? AssignKind.Set : AssignKind.Select;
        }
    }
}

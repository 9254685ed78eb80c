namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// A body of statements: a batch, or the body of a procedure, function, trigger or view.
    /// </summary>
    public class Module : StatementsHolder
    {
        internal Module(StatementBuilder builder) : base(builder)
        {
        }
    }

    /// <summary>
    /// IF and WHILE: statements run under a condition.
    /// </summary>
    public abstract class ConditionalStatement : StatementsHolder
    {
        protected ConditionalStatement(StatementBuilder builder) : base(builder)
        {
        }
    }
}

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Represents expression evaluator.
    /// </summary>
    public interface IEvaluator
    {
        /// <summary>
        /// Evaluates expression that was given name (optional), base class (optional),
        /// method body (optional) and constructor agruments.
        /// </summary>
        /// <returns>The result value</returns>
        object Evaluate();
    }
}

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Represents script executor.
    /// </summary>
    public interface IExecutor
    {
        /// <summary>
        /// Executes a derived code of given name (optional), base class (optional),
        /// and constructor arguments.
        /// </summary>
        void Execute();
    }
}

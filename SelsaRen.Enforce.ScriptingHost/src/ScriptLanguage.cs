namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Script language.
    /// </summary>
    public enum ScriptLanguage
    {
        /// <summary>
        /// C# scripting language.
        /// </summary>
        CSharp,
        /// <summary>
        /// VB.NET scripting language.
        /// </summary>
        VB
    }
}

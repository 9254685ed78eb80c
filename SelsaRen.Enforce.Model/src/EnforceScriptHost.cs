using SelsaRen.Enforce.ScriptingHost;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A script host bound to a rule
    /// </summary>
    public class EnforceScriptHost : ScriptHost
    {
        /// <summary>
        /// Associated rule
        /// </summary>
        protected EnforceRulePrincipal rule;

        /// <summary>
        /// Default constructor
        /// </summary>
        public EnforceScriptHost()
        {
        }

        /// <summary>
        /// Constructor with script language and rule
        /// </summary>
        /// <param name="language">language</param>     
        /// <param name="aRule">rule</param>
        public EnforceScriptHost(ScriptLanguage language, EnforceRulePrincipal aRule) : base(language)
        {
            // The rule is set only through this constructor. The parameterless constructor leaves
            // Rule null.
            rule = aRule;
        }

        /// <summary>
        /// Retrieves the rule
        /// </summary>
        public EnforceRulePrincipal Rule
        {
            get { return rule; }
        }
    }
}

namespace SelsaRen.Enforce.Properties
{
    /// <summary>
    /// Enumerations shared by the rule runners.
    /// </summary>
    public static class Enums
    {
        /// <summary>How a run of rules ended.</summary>
        public enum RuleRunReturnValue
        {
            RULE_RUN_OK,
            RULE_RUN_CANCELED,
            RULE_RUN_FAILED
        }
    }
}

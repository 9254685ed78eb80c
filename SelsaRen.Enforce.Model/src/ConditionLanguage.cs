namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Language of a rule condition. The values are those of ScriptLanguage, so the two cast
    /// into each other, and the int is what the rulebase stores (0 = C#, 1 = VB.NET).
    /// </summary>
    public enum ConditionLanguage
    {
        CSharp = 0,
        VbNet = 1
    }
}

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// An object a rule can be checked against: a server object or a script statement.
    /// </summary>
    public interface IRuledObjectBase
    {
        /// <summary>
        /// Kind of the object; chooses the rules that run on it.
        /// </summary>
        SqlObjectTypeScope SqlObjectType { get; }

        /// <summary>
        /// The object this one belongs to, or null at the top of the hierarchy.
        /// </summary>
        IRuledObjectBase GetParent();
    }

    /// <summary>
    /// An object that can give its own T-SQL (DDL) script.
    /// </summary>
    public interface IScriptable
    {
        string Script();
    }
}

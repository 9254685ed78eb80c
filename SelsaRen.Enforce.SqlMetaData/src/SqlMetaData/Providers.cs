using System;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// A rule as compiled conditions see it: the object under check, the result being filled and
    /// the calls that report the outcome. The model's rule implements it.
    /// </summary>
    public interface IRuleProvider
    {
        string Name { get; }
        ISeverityProvider Severity { get; }
        IRuledObjectBase ActiveObject { get; }
        IResultsetItemProvider Result { get; }
        string FixSQL { get; set; }
        void RaiseViolation();
        void RaiseViolation(string message);
        void RaiseViolation(object subObject, string message);
        void RaiseViolation(object subObject, object context, int index, string message);
        void PassCriteria();
        void PassCriteria(object subObject);
        void PassCriteria(object subObject, string message);
        void Ignore();
        void LogTrace(string anInfo);
    }

    /// <summary>
    /// The result set item a rule run fills.
    /// </summary>
    public interface IResultsetItemProvider
    {
        string FixSQL { get; set; }
        string Notes { get; }
    }

    /// <summary>
    /// A severity of the rulebase.
    /// </summary>
    public interface ISeverityProvider
    {
        string Name { get; }
    }

    /// <summary>
    /// A rulebase version.
    /// </summary>
    public interface IVersionProvider
    {
        uint Major { get; }
        uint Minor { get; }
        uint Revision { get; }
    }
}

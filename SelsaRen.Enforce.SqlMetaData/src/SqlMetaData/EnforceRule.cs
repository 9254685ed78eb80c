namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// Base of a compiled rule condition: the calls a condition makes to report its outcome.
    /// </summary>
    public abstract class EnforceRule
    {
        private readonly IRuleProvider activeRule;

        protected EnforceRule(IRuleProvider aRule)
        {
            activeRule = aRule;
        }

        /// <summary>
        /// The rule whose condition this is.
        /// </summary>
        public IRuleProvider ActiveRule
        {
            get { return activeRule; }
        }

        /// <summary>
        /// The result being filled for the object under check.
        /// </summary>
        public IResultsetItemProvider Result
        {
            get { return activeRule.Result; }
        }

        /// <summary>
        /// SQL that would fix the violation, exported with the results.
        /// </summary>
        public string FixSQL
        {
            get { return activeRule.FixSQL; }
            set { activeRule.FixSQL = value; }
        }

        public void RaiseViolation()
        {
            activeRule.RaiseViolation();
        }

        public void RaiseViolation(string message)
        {
            activeRule.RaiseViolation(message);
        }

        public void RaiseViolation(object subObject, string message)
        {
            activeRule.RaiseViolation(subObject, message);
        }

        public void RaiseViolation(object subObject, object context, int index, string message)
        {
            activeRule.RaiseViolation(subObject, context, index, message);
        }

        public void PassCriteria()
        {
            activeRule.PassCriteria();
        }

        public void PassCriteria(object subObject)
        {
            activeRule.PassCriteria(subObject);
        }

        public void PassCriteria(object subObject, string message)
        {
            activeRule.PassCriteria(subObject, message);
        }

        public void Ignore()
        {
            activeRule.Ignore();
        }

        public void LogTrace(string anInfo)
        {
            activeRule.LogTrace(anInfo);
        }
    }

    /// <summary>
    /// Base of a rule condition compiled for objects of type T; ActiveObject is the object under
    /// check.
    /// </summary>
    public class GenericEnforceRule<T> : EnforceRule where T : IRuledObjectBase
    {
        public GenericEnforceRule(IRuleProvider aRule) : base(aRule)
        {
        }

        public T ActiveObject
        {
            get { return (T)Enforce.ActiveObject; }
        }
    }
}

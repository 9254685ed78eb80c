/*
 * Tracks impact, error and violation counts for one run, named by a database or by the script
 * brief constant, and latches a suspension once an enabled counter reaches its configured limit.
 * Each counter setter re-checks the limits against the shared controller's options, and after the
 * first trip the reason stays fixed and suspension never clears.
 */
using SelsaRen.Enforce.SqlScript;
namespace SelsaRen.Enforce.Model
{
    public abstract class RunInfoBase
    {
        public enum SuspendReasonTypes { None = 0, Impact, Errors, Violations };
        private SuspendReasonTypes suspendReason = SuspendReasonTypes.None;

        public readonly string Name;
        /// <summary>
        /// The options are read on every counter set, so a changed limit only affects the next
        /// check.
        /// </summary>
        protected Controller dc = Controller.Instance;

        public SuspendReasonTypes SuspendReason
        {
            get
            {
                return suspendReason;
            }
        }

        private bool suspended = false;
        public bool Suspended
        {
            get
            {
                return suspended;
            }
        }

        private uint impact = 0, errors = 0, violations = 0;
        public uint Impact
        {
            set
            {
                impact = value;
                UpdateSuspended();
            }
            get
            {
                return impact;
            }
        }
        public uint Errors
        {
            set
            {
                errors = value;
                UpdateSuspended();
            }
            get
            {
                return errors;
            }
        }
        public uint Violations
        {
            set
            {
                violations = value;
                UpdateSuspended();
            }
            get
            {
                return violations;
            }
        }

        /// <summary>
        /// Checks impact, then errors, then violations, so when several limits are reached at once
        /// the first one wins; for example, impact 5 and errors 3 against enabled limits 5 and 3
        /// records Impact.
        /// </summary>
        private void UpdateSuspended()
        {
            // Once suspended, later counter changes, even lowering a count, leave the state and
            // the reason untouched.
            if (suspended)
                return;
            // Counts are unsigned, so a configured count of zero trips on the first set of any
            // counter while that indicator is enabled.
            if (dc.Options.ImpactCounterIndicators.ConfigValue && impact >= dc.Options.ImpactCount.ConfigValue)
            {
                suspended = true;
                suspendReason = SuspendReasonTypes.Impact;
            }
            else if (dc.Options.ErrorCounterIndicators.ConfigValue && errors >= dc.Options.ErrorCount.ConfigValue)
            {
                suspended = true;
                suspendReason = SuspendReasonTypes.Errors;
            }
            else if (dc.Options.ViolationCounterIndicators.ConfigValue && violations >= dc.Options.ViolationCount.ConfigValue)
            {
                suspended = true;
                suspendReason = SuspendReasonTypes.Violations;
            }
        }

        public RunInfoBase(string name)
        {
            Name = name;
        }
    }

    public class SqlScriptRunInfo : RunInfoBase
    {
        public SqlScriptRunInfo()
            : base(SQLScript.BRIEF)
        { }
    }

    public class DatabaseRunInfo : RunInfoBase
    {
        public string DatabaseName
        {
            get
            {
                return Name;
            }
        }

        public DatabaseRunInfo(string name)
            : base(name)
        { }
    }
}

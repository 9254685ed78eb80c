/*
 * Holds the severity definitions of a rulebase, loaded from and saved to a typed rulebase DataSet.
 * It also offers lookup by ID and selects the severity whose stop-violation count is enabled.
 */
using System.Data;

namespace SelsaRen.Enforce.Model
{
    public class Severities : ModelCollection<string, SeverityModel>
    {

        internal Severities()
        {
        }

        #region protected
        /// <summary>
        /// Clears the collection before reading, so loading twice does not duplicate entries.
        /// </summary>
        internal override void Load(DataSet ds)
        {
            DsRulebase dsrulebase = (DsRulebase)ds;
            Clear();

            foreach (DsRulebase.SeverityRow severityRow in dsrulebase.Severity)
            {
                SeverityModel entity = new SeverityModel();
                entity.Load(severityRow);
                Add(entity);
            }
        }

        public override SeverityModel NewItem
        {
            get
            {
                return new SeverityModel();
            }
        }

        /// <summary>
        /// Linear search; returns null when no severity has the ID.
        /// </summary>
        public SeverityModel GetByID(int anID)
        {
            SeverityModel found = null;
            foreach(SeverityModel sm in this){
                if (sm.ID == anID)
                {
                    found = sm;
                    break;
                }
            }
            return found;
        }

        internal override void Save(DataSet ds)
        {
            DsRulebase dsrulebase = (DsRulebase)ds;
            foreach (SeverityModel item in this)
            {
                item.Save(dsrulebase);
            }
        }
        #endregion

        /// <summary>
        /// Returns the first severity in collection order with the stop count enabled, or null if
        /// none has it.
        /// </summary>
        internal SeverityModel GetActiveFailureSeverity()
        {
            foreach (var mdl in this)
            {
                if (mdl.StopViolationsCountEnabled)
                {
                    return mdl;
                }
            }
            return null;
        }
    }
}

/*
 * Keeps one severity's settings in memory and copies them to and from the Severity table of the
 * rulebase dataset. Load reads a typed row. Save updates the row with the same id or adds a new
 * one. The table's columns are signed ints, so both methods cast them to and from the unsigned
 * properties. The list of rules is cached from the controller and has to be reset through
 * UpdateRules when rules change severity.
 */
using System.Data;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A severity of the rulebase: name, image, description, impact and the optional limit of
    /// violations at this severity above which a database fails.
    /// </summary>
    public class SeverityModel : ModelObject, ISeverityProvider
    {
        private string description = string.Empty;
        private int imageIndex;
        private uint impact;
        private uint stopViolationsCount;
        private bool stopViolationsCountEnabled;
        private EnforceRulePrincipals rules;

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public uint Impact
        {
            get { return impact; }
            set { impact = value; }
        }

        public uint StopViolationsCount
        {
            get { return stopViolationsCount; }
            set { stopViolationsCount = value; }
        }

        public bool StopViolationsCountEnabled
        {
            get { return stopViolationsCountEnabled; }
            set { stopViolationsCountEnabled = value; }
        }

        /// <summary>
        /// Rules of this severity, built on first read after UpdateRules.
        /// </summary>
        public EnforceRulePrincipals Rules
        {
            // Builds the list on the first read and returns the cached one after that, until
            // UpdateRules clears it.
            get { return rules ?? (rules = Controller.Instance.Rules.GetBySeverity(this)); }
        }

        public void UpdateRules()
        {
            rules = null;
        }

        internal override void Load(DataRow row)
        {
            DsRulebase.SeverityRow severityRow = (DsRulebase.SeverityRow)row;
            id = severityRow.severity_id;
            name = severityRow.severity_name;
            description = severityRow.severity_desc;
            imageIndex = severityRow.severity_image_index;
            impact = (uint)severityRow.severity_impact;
            stopViolationsCount = (uint)severityRow.severity_stop_count;
            stopViolationsCountEnabled = severityRow.severity_stop_enabled;
        }

        internal override void Save(DataSet ds)
        {
            DsRulebase.SeverityDataTable table = ((DsRulebase)ds).Severity;
            // A severity with no stored row, such as a new one, gets a detached NewRow here.
            DsRulebase.SeverityRow row = table.FindByseverity_id(id) ?? (DsRulebase.SeverityRow)table.NewRow();
            row.severity_name = name;
            row.severity_desc = description;
            row.severity_image_index = imageIndex;
            row.severity_impact = (int)impact;
            row.severity_stop_count = (int)stopViolationsCount;
            row.severity_stop_enabled = stopViolationsCountEnabled;
            // Only a newly created row is detached; a found row is already in the table and is
            // updated in place.
            if (row.RowState == DataRowState.Detached)
            {
                table.Rows.Add(row);
                // The id is read back after the row joins the table, so a later Save finds this
                // row instead of adding a duplicate.
                id = row.severity_id;
            }
        }
    }
}

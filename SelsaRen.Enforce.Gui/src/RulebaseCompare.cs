/*
 * Compares the rules of a rulebase file with the open project's rules and imports the ones the
 * user checks. The control loads the file once, in its constructor, labels each rule New, Changed
 * or Same, and keeps the file's row in each list item. The form hosts the control and, on closing
 * with OK, calls its import, which writes into the open project through the controller.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Dialog around a <see cref="RulebaseCompareControl"/>; OK imports the checked rules.
    /// </summary>
    public class RulebaseCompareForm : EnforceForm
    {
        public RulebaseCompareForm()
        {
            Text = "Import rules from a rulebase";
            Size = new System.Drawing.Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            Button btnImport = new Button { Text = "Import", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(btnImport);
        }

        /// <summary>The compare control fills what the button leaves.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Docking runs from the back of the z-order forward. The button added first therefore
            // docks at the bottom, and a control added later and brought to the front fills the
            // rest.
            e.Control.BringToFront();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Only an OK close imports; if no compare control was added, nothing happens.
            if (DialogResult == DialogResult.OK)
                Controls.OfType<RulebaseCompareControl>().FirstOrDefault()?.ImportCheckedRules();
        }
    }

    /// <summary>
    /// The rules of another rulebase beside those of the open one: each is new, changed or the
    /// same; new and changed rules start checked.
    /// </summary>
    public class RulebaseCompareControl : EnforceUserControl
    {
        private readonly DsRulebase rulebase;
        private readonly ListView lstRules = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true };

        public RulebaseCompareControl(string path)
        {
            EnforceProject other = new EnforceProject();
            other.LoadFromFile(path);
            rulebase = other.Rulebase;
            lstRules.Columns.Add("Rule", 260);
            lstRules.Columns.Add("Category", 150);
            lstRules.Columns.Add("State", 100);
            foreach (DsRulebase.RuleRow row in rulebase.Rule)
            {
                // A rule matches by GUID first, then by name, so a renamed rule with the same GUID
                // still counts as existing.
                EnforceRulePrincipal current = dc.Rules.GetByGuid(row.rule_guid) ?? dc.Rules.GetByName(row.rule_name);
                // Same needs both the condition text and the name to be equal. For example, a
                // matched rule whose script differs is Changed and starts checked, like a New one.
                string state = current == null ? "New" : current.Condition == row.rule_script && current.Name == row.rule_name ? "Same" : "Changed";
                ListViewItem item = new ListViewItem(new[] { row.rule_name, row.CategoryRow?.category_name, state }) { Tag = row, Checked = state != "Same" };
                lstRules.Items.Add(item);
            }
            Controls.Add(lstRules);
        }

        public bool EmptyRulebaseLoaded()
        {
            return rulebase.Rule.Count == 0;
        }

        /// <summary>Adds or overwrites the checked rules, with their categories and severities.</summary>
        internal void ImportCheckedRules()
        {
            foreach (ListViewItem item in lstRules.CheckedItems)
            {
                DsRulebase.RuleRow row = (DsRulebase.RuleRow)item.Tag;
                // Categories and severities match by name; a missing one is created first so the
                // rule can refer to it.
                Category category = dc.Categories.GetByName(row.CategoryRow.category_name)
                    ?? dc.Update(null, row.CategoryRow.category_name, row.CategoryRow.category_desc);
                SeverityModel severity = dc.Severities.GetByName(row.SeverityRow.severity_name)
                    ?? dc.Update(null, row.SeverityRow.severity_name, row.SeverityRow.severity_image_index, row.SeverityRow.severity_desc, (uint)row.SeverityRow.severity_impact);
                // The same GUID-then-name lookup as in the constructor picks the rule to
                // overwrite, and without a match a new rule is filled. The true passed after the
                // impact makes the rule active.
                EnforceRulePrincipal rule = dc.Rules.GetByGuid(row.rule_guid) ?? dc.Rules.GetByName(row.rule_name) ?? dc.Rules.NewItem;
                dc.Update(rule, row.rule_name, dc.ObjectTypes.GetByID(row.rule_objtype), category, severity, (uint)row.rule_impact, true,
                    row.rule_desc, row.rule_advice, row.rule_script, (ConditionLanguage)row.rule_script_lang, row.rule_sql7, row.rule_sql2000,
                    row.rule_sql2005, row.rule_sql2008, row.rule_sql2008R2, row.rule_sql2012, row.rule_sql2014, row.rule_sql2016, row.rule_sqlvNext, null);
            }
        }
    }
}

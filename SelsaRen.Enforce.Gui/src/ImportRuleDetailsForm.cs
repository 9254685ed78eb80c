/*
 * Shows one rule of a rules file in a dialog with its name, category and severity. The combos are
 * filled from the rulebase and preset to the entries that have the same names. The caller sets
 * CurrentRuleNumber, then RuleRow, shows the dialog, and reads RuleName, Category, Severity and
 * StatusMessage. On an OK close, a category or severity left unselected is added from the file's
 * row and becomes the only, selected item of its combo.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Asks about one rule of a rules file: import it (OK) under a name, category and severity,
    /// import all the rest (Yes), skip it (No) or stop (Cancel). A category or severity that the
    /// rulebase lacks is taken over from the file.
    /// </summary>
    public class ImportRuleDetailsForm : EnforceForm
    {
        private readonly int ruleCount;
        private readonly string fileName;
        private readonly TextBox txtName;
        private readonly ComboBox cmbCategory, cmbSeverity;
        private DsRulebase.RuleRow ruleRow;

        public ImportRuleDetailsForm(int aRuleCount, string aFileName)
        {
            ruleCount = aRuleCount;
            fileName = aFileName;
            TableLayoutPanel table = DialogLayout.Create(this, "Import rules", "Import");
            txtName = table.AddRow("Rule name", new TextBox());
            cmbCategory = table.AddRow("Category", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            cmbSeverity = table.AddRow("Severity", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // Relies on DialogLayout.Create having made the second control the button panel; any
            // other control there makes this cast throw InvalidCastException.
            FlowLayoutPanel buttons = (FlowLayoutPanel)Controls[1];
            // No and Yes close the dialog with these results; OnClosing ignores both, so only OK
            // adds categories or severities.
            buttons.Controls.Add(new Button { Text = "Skip", DialogResult = DialogResult.No });
            buttons.Controls.Add(new Button { Text = "Import all", DialogResult = DialogResult.Yes });
        }

        /// <summary>
        /// Set this before RuleRow, because the setter reads it into the title, e.g. "Import rule 3
        /// of 10 from rules.xml".
        /// </summary>
        public int CurrentRuleNumber { private get; set; }

        /// <summary>The rule to ask about; picks the rulebase's category and severity of the same names.</summary>
        public DsRulebase.RuleRow RuleRow
        {
            set
            {
                ruleRow = value;
                // Cleared for each rule, so the message only tells what this rule's import added.
                StatusMessage = string.Empty;
                Text = string.Format("Import rule {0} of {1} from {2}", CurrentRuleNumber, ruleCount, fileName);
                txtName.Text = ruleRow.rule_name;
                // If no category is selected after this, Category reads null and OnClosing imports
                // the file's category.
                Fill(cmbCategory, dc.Categories.ToArray(), dc.Categories.GetByName(ruleRow.CategoryRow.category_name));
                Fill(cmbSeverity, dc.Severities.ToArray(), dc.Severities.GetByName(ruleRow.SeverityRow.severity_name));
            }
        }

        private static void Fill(ComboBox combo, object[] items, object selected)
        {
            combo.Items.Clear();
            combo.Items.AddRange(items);
            // Items are shown by their Name property.
            combo.DisplayMember = "Name";
            combo.SelectedItem = selected;
        }

        /// <summary>What was added to the rulebase besides the rule.</summary>
        public string StatusMessage { get; private set; } = string.Empty;

        public string RuleName => txtName.Text;
        public Category Category => cmbCategory.SelectedItem as Category;
        public SeverityModel Severity => cmbSeverity.SelectedItem as SeverityModel;

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Yes, No and Cancel change nothing here; the caller decides what they mean.
            if (DialogResult != DialogResult.OK)
                return;
            if (Category == null)
            {
                Category category = dc.Update(null, ruleRow.CategoryRow.category_name, ruleRow.CategoryRow.category_desc);
                // The combo is refilled with only the new category, so Category now returns it to
                // the caller.
                Fill(cmbCategory, new object[] { category }, category);
                StatusMessage += string.Format(GuiStrings.CategoryXImported, ruleRow.CategoryRow.category_name) + "\n";
            }
            if (Severity == null)
            {
                SeverityModel severity = dc.Update(null, ruleRow.SeverityRow.severity_name, ruleRow.SeverityRow.severity_image_index,
                    ruleRow.SeverityRow.severity_desc, (uint)ruleRow.SeverityRow.severity_impact);
                // Same as for the category: Severity now returns the added entry.
                Fill(cmbSeverity, new object[] { severity }, severity);
                // Each added entry appends one line, so a rule that lacks both gives two lines.
                StatusMessage += string.Format(GuiStrings.SeverityXImported, ruleRow.SeverityRow.severity_name) + "\n";
            }
        }
    }
}

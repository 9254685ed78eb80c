/*
 * Renders one result item as read-only plain text and remembers the item, so the parameterless
 * refresh can draw it again.
 */
using System.Text;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui.UserControls
{
    /// <summary>
    /// Details of one result: rule, object, outcome, description and advice.
    /// </summary>
    public class ResultItemControl : EnforceUserControl
    {
        private readonly TextBox txtDetails = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private ResultsetItem item;

        public ResultItemControl()
        {
            Controls.Add(txtDetails);
        }

        /// <summary>
        /// Shows the item again, for instance after the options changed.
        /// </summary>
        public void DataBind()
        {
            DataBind(item);
        }

        public void DataBind(ResultsetItem anItem)
        {
            item = anItem;
            // A null item, or one without a rule, clears the box; the item is still stored, so a
            // later refresh clears the box again.
            if (item == null || item.Rule == null)
            {
                txtDetails.Text = string.Empty;
                return;
            }
            StringBuilder text = new StringBuilder();
            // The lines run in this order: prefixed ID and name, object, result, severity and
            // impact, notes, then description and advice after blank lines. A missing severity
            // leaves its name empty.
            text.AppendLine(item.Rule.IDPrefix + item.Rule.ID + " " + item.Rule.Name);
            text.AppendLine("Object: " + item.SqlObjectName);
            text.AppendLine("Result: " + item.EvalResult);
            text.AppendLine("Severity: " + item.Rule.SeverityValue?.Name + ", impact " + item.Impact);
            text.AppendLine(item.Notes);
            text.AppendLine();
            text.AppendLine(item.Rule.Description);
            text.AppendLine();
            text.AppendLine(item.Rule.Advice);
            txtDetails.Text = text.ToString();
        }
    }
}

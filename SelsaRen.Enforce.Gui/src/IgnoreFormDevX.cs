/*
 * Builds a dialog that collects a free-text reason for ignoring results, plus a check box, checked
 * by default, that sets whether to ask again next time. A nested panel hosts a multiline memo that
 * fills it, and the constructor adds both controls as table rows.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SelsaRen.Enforce.Gui.Utils;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Asks why the chosen results are ignored.
    /// </summary>
    public class IgnoreFormDevX : EnforceForm
    {
        /// <summary>The reason editor.</summary>
        public class IgnoreControl : Panel
        {
            public MemoEdit GetMemoEdit { get; } = new MemoEdit { Dock = DockStyle.Fill, Multiline = true };

            public IgnoreControl()
            {
                Controls.Add(GetMemoEdit);
            }
        }

        /// <summary>
        /// Property initializers run before this body, so both controls already exist when they are
        /// added.
        /// </summary>
        public IgnoreFormDevX()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Ignore results");
            // The fixed height of 150 gives the docked memo room for several lines.
            table.AddRow("Reason", GetIgnoreControl).Height = 150;
            table.AddRow("", IsReasonEnable);
        }

        public IgnoreControl GetIgnoreControl { get; } = new IgnoreControl();

        /// <summary>Whether to ask for a reason next time.</summary>
        public CheckEdit IsReasonEnable { get; } = new CheckEdit { Text = "Ask for the reason when ignoring results", Checked = true };
    }
}

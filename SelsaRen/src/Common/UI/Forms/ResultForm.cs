/*
 * Shows a text as a read-only, scrollable report in a dialog whose OK button closes it with OK,
 * also when Enter is pressed.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// Shows a read-only report text with an OK button.
    /// </summary>
    public class ResultForm : Form
    {
        public ResultForm(string text)
        {
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The two passes turn every line ending into CRLF, which a multiline TextBox needs to
            // break lines without doubling existing CRs: "a\nb\r\nc" becomes "a\r\nb\r\nc". A null
            // text throws here.
            Controls.Add(new TextBox { Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n"), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill });
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(500, 400);
        }
    }
}

/*
 * Shows the given command text in an editable box. On OK it writes the box's text, edits included,
 * to a batch file the user names.
 */
using System.IO;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.Utils;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Shows the command line that runs the rules, and saves it as a batch file.
    /// </summary>
    public class SaveAsBatchForm : EnforceForm
    {
        private readonly TextBox txtContent;

        public SaveAsBatchForm(string content)
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Save as batch file", "Save...");
            txtContent = table.AddRow("Command", new TextBox { Multiline = true, Height = 200, Text = content });
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Batch files (*.bat)|*.bat", FileName = "Enforce.bat" })
            {
                // Cancelling the file dialog cancels the close, so the form stays open and keeps
                // the text.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    File.WriteAllText(dialog.FileName, txtContent.Text);
                else
                    e.Cancel = true;
            }
        }
    }
}

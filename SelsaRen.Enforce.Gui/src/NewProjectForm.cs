/*
 * Creates or opens a rulebase file. In New mode the dialog collects a name and a folder, and
 * closing it with OK builds the file path, asks before overwriting, then starts a fresh project in
 * dc, names it, saves it and signals the change. In Open mode the caller uses ReturnOpenFilePath
 * instead, which loads the chosen file through dc. Both paths store the folder last used in
 * initialDirectory for the next dialog.
 */
using System.IO;
using System.Windows.Forms;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Utils;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// New mode: asks a name and a folder, then starts and saves a new rulebase there.
    /// Open mode: <see cref="ReturnOpenFilePath"/> asks for a rulebase file and opens it.
    /// </summary>
    public class NewProjectForm : EnforceForm
    {
        public enum FileMode
        {
            New,
            Open
        }

        private readonly FileMode mode;
        private readonly TextBox txtName, txtFolder;
        private string initialDirectory;

        public NewProjectForm(FileMode aMode)
        {
            mode = aMode;
            TableLayoutPanel table = DialogLayout.Create(this, "New rulebase", "Create");
            txtName = table.AddRow("Name", new TextBox { Text = Model.EnforceProject.DEFAULT_PROJECT_NAME });
            txtFolder = table.AddRow("Folder", new TextBox());
        }

        /// <summary>
        /// Also fills the folder box, so New mode starts in the same folder.
        /// </summary>
        public void setInitialDirectory(string directory)
        {
            initialDirectory = directory;
            txtFolder.Text = directory;
        }

        public string getInitialDirectory()
        {
            return initialDirectory;
        }

        /// <summary>Asks for a rulebase and opens it; the path, or empty when none was opened.</summary>
        public string ReturnOpenFilePath()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Rulebase (*.axrb)|*.axrb|All files (*.*)|*.*", InitialDirectory = initialDirectory })
            {
                // A cancelled dialog and a file that dc.LoadProject rejects both return empty and
                // leave initialDirectory unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK || !dc.LoadProject(dialog.FileName))
                    return string.Empty;
                initialDirectory = Path.GetDirectoryName(dialog.FileName);
                DialogResult = DialogResult.OK;
                return dialog.FileName;
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Open mode and any close without OK skip creation.
            if (mode != FileMode.New || DialogResult != DialogResult.OK)
                return;
            // For example folder rules and name Main give rules\Main.axrb; the extension is always
            // appended to the typed name.
            string fileName = Path.Combine(txtFolder.Text, txtName.Text + ".axrb");
            if (File.Exists(fileName) && MetroMessage.Question(this, fileName + " exists. Overwrite it?", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                // Cancelling the close keeps the dialog open, so the name or folder can be
                // changed.
                e.Cancel = true;
                return;
            }
            // The new project has to exist in dc before it can be named and saved.
            dc.StartNewProject();
            dc.Project.Name = txtName.Text;
            dc.Project.Save(fileName);
            initialDirectory = txtFolder.Text;
            dc.SignalProjectChanged();
        }
    }
}

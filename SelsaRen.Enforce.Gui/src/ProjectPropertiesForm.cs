/*
 * Shows a project's name and comments for editing and, on OK, writes them back only when either
 * text changed, then marks the project dirty and signals the change through dc.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Edits the rulebase's name and comments.
    /// </summary>
    public class ProjectPropertiesForm : EnforceForm
    {
        private readonly TextBox txtName, txtComments;
        private EnforceProject project;

        public ProjectPropertiesForm()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Rulebase properties");
            txtName = table.AddRow("Name", new TextBox());
            txtComments = table.AddRow("Comments", new TextBox { Multiline = true, Height = 120 });
        }

        /// <summary>
        /// Must be set before the form closes with OK, since OnClosing reads project without a null
        /// check.
        /// </summary>
        public EnforceProject Project
        {
            set
            {
                project = value;
                txtName.Text = project.Name;
                txtComments.Text = project.Comments;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // An OK with both texts unchanged behaves like Cancel, so the project is not marked
            // dirty.
            if (DialogResult != DialogResult.OK || (project.Name == txtName.Text && project.Comments == txtComments.Text))
                return;
            project.Name = txtName.Text;
            project.Comments = txtComments.Text;
            project.IsDirty = true;
            dc.SignalProjectChanged();
        }
    }
}

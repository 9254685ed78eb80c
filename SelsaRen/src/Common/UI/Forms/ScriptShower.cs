/*
 * Shows a SQL script in a dialog built around a SqlEditor, with an optional bottom strip of
 * buttons. The constructor decides which buttons exist, ScriptText and ReadOnly pass straight
 * through to the editor, and ShowFile wraps construction and a modal show for a file's contents.
 * Execute runs GO-separated batches as separate commands on one connection and then shows either a
 * success message or the exception that stopped it.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SelsaRen.Common.Db;
using SelsaRen.Common.UI.Controls;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// Shows a script in a SqlEditor (always the form's first control). With buttons it closes with
    /// OK or Cancel; a script that may be executed gets an Execute button that runs it, batch by
    /// batch (split at GO lines), on the given database.
    /// </summary>
    public class ScriptShower : XtraForm
    {
        private readonly SqlEditor editor = new SqlEditor { Dock = DockStyle.Fill };
        private readonly IDatabaseInfo database;

        /// <summary>
        /// Builds a viewer with no Execute button, no database and no tag.
        /// </summary>
        public ScriptShower(string script, object font, bool readOnly, string caption, bool showButtons)
            : this(script, font, readOnly, caption, showButtons, false, null, null)
        {
        }

        public ScriptShower(string script, object font, bool readOnly, string caption, bool showButtons, bool allowExecute, IDatabaseInfo database, object tag)
        {
            this.database = database;
            // As the first-added Fill control it is docked last, after the bottom strip, so it
            // takes whatever client area the strip leaves.
            Controls.Add(editor);
            // The strip shows when either flag is set, even if allowExecute comes without a
            // database and so no Execute button is added.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34, Visible = showButtons || allowExecute };
            Controls.Add(buttons);
            if (showButtons)
            {
                var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
                // With right-to-left flow the first control added sits rightmost, so Cancel is at
                // the right edge, OK is to its left, and a later Execute button is leftmost.
                buttons.Controls.AddRange(new Control[] { btnCancel, btnOk });
                AcceptButton = btnOk;
                CancelButton = btnCancel;
            }
            // Execute is wired only when a database is given, which is why btnExecute_Click can
            // read database without a null check.
            if (allowExecute && database != null)
            {
                var btnExecute = new Button { Text = "Execute" };
                btnExecute.Click += btnExecute_Click;
                buttons.Controls.Add(btnExecute);
            }
            Text = caption;
            ScriptText = script;
            ReadOnly = readOnly;
            Tag = tag;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(800, 600);
        }

        public string ScriptText
        {
            get { return editor.Text; }
            set { editor.Text = value; }
        }

        public bool ReadOnly
        {
            get { return editor.ReadOnly; }
            set { editor.ReadOnly = value; }
        }

        /// <summary>
        /// Shows the file's text, read-only, in a dialog.
        /// </summary>
        public static void ShowFile(IWin32Window owner, string path, string caption, object font, bool showButtons, bool allowExecute, IDatabaseInfo database)
        {
            // The file is always shown read-only; a read error from File.ReadAllText is thrown
            // before any form is built.
            using (var form = new ScriptShower(File.ReadAllText(path), font, true, caption, showButtons, allowExecute, database, null))
            {
                form.ShowDialog(owner);
            }
        }

        private void btnExecute_Click(object sender, EventArgs e)
        {
            try
            {
                using (new WaitingOperation(this))
                using (var connection = new SqlConnection(database.ConnectionString))
                {
                    connection.Open();
                    // With Multiline, ^ and $ match at line boundaries, so only a line holding
                    // nothing but GO (any case, optional white space) splits: "SELECT
                    // 1\nGO\nSELECT 2" gives "SELECT 1\n" and "\nSELECT 2". Batches run in order
                    // with no transaction, so when one throws, the earlier ones stay applied and
                    // the later ones never run.
                    foreach (string batch in Regex.Split(ScriptText, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    {
                        // Skips the empty pieces left by a leading or trailing GO or by two GO
                        // lines in a row.
                        if (batch.Trim().Length > 0)
                            new SqlCommand(batch, connection).ExecuteNonQuery();
                    }
                }
                MetroMessage.Info(this, "The script was executed.");
            }
            catch (Exception ex)
            {
                MetroMessage.Exception(this, ex);
            }
        }
    }
}

/*
 * Builds a connect dialog with DialogLayout from captioned rows for server, authentication, login,
 * password, database and an optional script file, and reads the entered values back through the
 * Get methods. When the dialog closes with OK, it connects through dc with those values and
 * requires at least one selected database. If the connection fails, it shows the error and cancels
 * the close so the fields can be corrected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SelsaRen.Common.Db;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Connect dialog before rules run: server, authentication, login, password, database and an
    /// optional SQL script. OK connects and selects the database; without one the dialog stays open.
    /// </summary>
    public class RunRulesDevX : EnforceForm
    {
        private readonly TextBox txtServer, txtLogin, txtPassword, txtDatabase;
        private readonly ComboBox cmbAuthentication;

        /// <summary>The chosen script file; its text is the path, empty for none.</summary>
        internal readonly Button buttonLoadScript = new Button { TextAlign = System.Drawing.ContentAlignment.MiddleLeft };

        public RunRulesDevX(List<EnforceRulePrincipal> theRules)
        {
            // With 12 rules the caption reads "Connect to SQL Server (12 rules to run)"; a null
            // list gives the plain caption.
            TableLayoutPanel table = DialogLayout.Create(this, "Connect to SQL Server" + (theRules == null ? "" : " (" + theRules.Count + " rules to run)"), "Connect");
            txtServer = table.AddRow("Server", new TextBox());
            cmbAuthentication = table.AddRow("Authentication", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            cmbAuthentication.Items.AddRange(new object[] { "Windows authentication", "SQL Server authentication" });
            // Index 1 is SQL Server authentication; only then are login and password editable.
            cmbAuthentication.SelectedIndexChanged += (s, e) => txtLogin.Enabled = txtPassword.Enabled = cmbAuthentication.SelectedIndex == 1;
            txtLogin = table.AddRow("Login", new TextBox());
            txtPassword = table.AddRow("Password", new TextBox { UseSystemPasswordChar = true });
            txtDatabase = table.AddRow("Database", new TextBox());
            table.AddRow("SQL script (optional)", buttonLoadScript);
            buttonLoadScript.Click += (s, e) =>
            {
                // Cancelling the file dialog clears the path back to empty, meaning no script.
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = "SQL script files (*.sql)|*.sql|All files (*.*)|*.*" })
                    buttonLoadScript.Text = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : string.Empty;
            };
            // Set last, after txtLogin and txtPassword exist, so the handler's first run has both
            // boxes; it also makes SQL Server authentication the default.
            cmbAuthentication.SelectedIndex = 1;
        }

        public string GetServerName() => txtServer.Text;
        public string GetDatabaseName() => txtDatabase.Text;
        public string GetScriptPath() => buttonLoadScript.Text;
        /// <summary>
        /// Under Windows authentication the typed login and password are ignored and empty strings
        /// are returned.
        /// </summary>
        public string GetLoginName() => cmbAuthentication.SelectedIndex == 1 ? txtLogin.Text : string.Empty;
        public string GetPassword() => cmbAuthentication.SelectedIndex == 1 ? txtPassword.Text : string.Empty;

        /// <summary>On OK connects; a failed connection keeps the dialog open.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // Cancel or the window's close box skip the connection attempt.
            if (DialogResult != DialogResult.OK)
                return;
            try
            {
                // The third argument is true only for Windows authentication (index 0).
                using (new SelsaRen.Common.UI.WaitingOperation(this))
                    dc.ConnectToServer(new CurrentSession(GetServerName(), GetDatabaseName(), cmbAuthentication.SelectedIndex == 0, GetLoginName(), GetPassword()));
                // Rules run on the selected database, scripts too (their statements are checked in its context).
                if (dc.Server.Databases.Selected.Count == 0)
                    throw new ArgumentException("Database '" + GetDatabaseName() + "' is not on the server.");
            }
            catch (Exception ex)
            {
                MetroMessage.Exception(this, ex);
                // Cancelling the close leaves the dialog open with its fields intact.
                e.Cancel = true;
            }
        }
    }
}

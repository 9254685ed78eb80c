using System;
using System.IO;
using System.IO.Compression;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SelsaRen.Common.Db;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.Cli;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Gui;
using SelsaRen.Enforce.Tests.GuiRules;
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.GuiReports
{
    /// <summary>
    /// The main window's reports, exports, imports and other commands, behind the licence check:
    /// a rulebase checked against Sales on the SQL Server stand-in, the window driven through its
    /// command handler, its dialogs answered by <see cref="Dialogs"/>.
    /// </summary>
    [Collection("WinForms")]
    public class GuiReportsTests : IDisposable
    {
        private const string PrefixRule = "if (ActiveObject.Name.StartsWith(\"tbl\")) { FixSQL = \"EXEC sp_rename 'dbo.\" + ActiveObject.Name + \"', '\" + ActiveObject.Name.Substring(3) + \"'\"; RaiseViolation(\"Prefix tbl\"); }";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "enforce-guireports-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer server;
        private Controller dc;
        private MainFormDevX form;
        private readonly Dialogs dialogs = new Dialogs();

        public GuiReportsTests()
        {
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory(FileSystem.Instance.AppLocalAppData);
            File.WriteAllText(Path.Combine(folder, "reports.sql"), "CREATE DATABASE Sales\nGO\nUSE Sales\nGO\n" +
                "CREATE TABLE dbo.Customers (CustomerID int NOT NULL)\nGO\nCREATE TABLE dbo.tblOrders (OrderID int NOT NULL)\nGO\n");
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("reports", 0);
        }

        /// <summary>The rulebase checks.axrb, with the prefix rule and a passing one on tables, open in the window.</summary>
        private void Open()
        {
            ProgramStart.Reset();
            dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("Named", SqlObjectTypeScope.Table, "return;"));
            dc.Project.Save(Path.Combine(folder, "checks.axrb"));
            Assert.True(dc.LoadProject(Path.Combine(folder, "checks.axrb")));
            dc.Options.ExportFolder.RunningValue = dc.Options.ImportFolder.RunningValue = folder;
            dc.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
            dc.Options.ShowResultSummary.RunningValue = false;
            form = new MainFormDevX();
            // Under Mono's X11 driver, a form that hides and shows itself in OnLoad waits for
            // ever for its own mapping unless its window exists before it is shown.
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            RaldeBexVersionController.ReloadActivation();
            dc.Project.IsDirty = false;
            form.Close();
            form.Dispose();
            ProgramStart.Reset();
            dialogs.Dispose();
            server.Stop();
            Directory.Delete(folder, true);
        }

        /// <summary>Runs the command of the bar item, as a click on it does; every dialog it opened was expected and answered.</summary>
        private void Execute(string item)
        {
            typeof(MainFormDevX).GetMethod("ExecuteCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { Dialogs.Get(form, item) });
            Application.DoEvents();
            Assert.Empty(dialogs.Unexpected);
            Assert.True(dialogs.Done, "a dialog that was expected did not open");
        }

        /// <summary>The next form is noted in the messages, set by the action and closed with the result.</summary>
        private Dialogs Form(Action<Form> set, DialogResult result = DialogResult.OK)
        {
            return dialogs.Form(f =>
            {
                dialogs.Messages.Add(f.Text + "|" + string.Join("|", Descendants(f).Select(c => c.Text)));
                set(f);
                // Posted: a form whose closing opens a dialog must not hold the timer's tick.
                f.BeginInvoke((Action)(() => f.DialogResult = result));
            });
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in Descendants(control))
                    yield return child;
            }
        }

        /// <summary>Runs the active rules on Sales and shows the result set, as a run does.</summary>
        private void RunRules()
        {
            dc.ConnectToServer(new CurrentSession("127.0.0.1," + server.Port, "Sales", false, "sa", "x"));
            var rules = dc.ActiveRules.ToList();
            dc.AddNewResultset(dc.GetResultItemsCount(rules));
            dc.RunRules(dc.SeparateMulties(rules));
            ((RulesListView)Dialogs.Get(form, "usrRules")).DisplayResultset();
        }

        [Fact]
        public void ReportsExportTheResults_ToTheFolderLastChosen_AndOpenTheTraceLog()
        {
            Open();
            RunRules();
            // The refused licence is Trial: the edition gate stops the report with its notice.
            Form(f => { }, DialogResult.Cancel);
            Execute("barHTMLReport");
            Assert.Contains("not available in the Trial edition", dialogs.Messages.Last());
            // Behind the gate: the edition the reports ask for.
            RaldeBexVersionController.EnforceVersion = RaldeBexVersionController.EnforceActivationVersion.Standard;
            string reports = Path.Combine(folder, "reports");
            Directory.CreateDirectory(reports);

            Form(f => { ((RadioButton)Dialogs.Get(f, "rbFilter")).Checked = true; ((CheckBox)Dialogs.Get(f, "chkPassed")).Checked = false; })
                .File(Path.Combine(reports, "report.html")).Answer(DialogResult.No);
            Execute("barHTMLReport");
            // The dialogs start in the folder chosen last: a bare file name lands there.
            Form(f => { }).File("results.xml").Answer(DialogResult.No);
            Execute("barExportXML");
            Form(f => { }).File("fix.sql").Form(f => f.Close());
            Execute("barExportFixSQL");
            dialogs.Answer(DialogResult.OK).Answer(DialogResult.OK);
            Execute("barOpenTraceLog");

            string html = File.ReadAllText(Path.Combine(reports, "report.html"));
            Assert.Contains("tblOrders", html);
            Assert.False(dc.Options.HtmlReport.ConfigValue.ResultPassed);
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(reports, "results.xml"));
            Assert.Equal(4, xml.SelectNodes("/resultset/resultsetItem").Count);
            Assert.Contains("EXEC sp_rename 'dbo.tblOrders', 'Orders'", File.ReadAllText(Path.Combine(reports, "fix.sql")));
            Assert.DoesNotContain("nothing was recorded", dialogs.Messages[dialogs.Messages.Count - 2]);
        }

        [Fact]
        public void RulesExportedToAFile_ImportBack_AndRulesOfAnotherRulebaseImport()
        {
            Controller other = ModelFixture.NewRulebase(("Column names", SqlObjectTypeScope.Column, "return;"));
            other.Project.Save(Path.Combine(folder, "other.axrb"));
            Open();
            string rules = Path.Combine(folder, "rules.xml");
            dc.Rules["No tbl prefix"].IsChecked = true;
            dialogs.File(rules).Answer(DialogResult.OK);
            Execute("barExmportRule");
            Assert.Contains("1 rule(s) exported", dialogs.Messages.Last());

            dc.Rules["No tbl prefix"].Name = "Renamed";
            dialogs.File(rules);
            Form(f => { }).Form(f => { dialogs.Messages.Add(Descendants(f).OfType<TextBox>().Single().Text); f.Close(); });
            Execute("barImportRule");
            Assert.Contains("Overwritten rules: 1", dialogs.Messages.Last());
            Assert.Equal(PrefixRule, dc.Rules["No tbl prefix"].Condition);

            dialogs.File(Path.Combine(folder, "other.axrb"));
            Form(f => Assert.Equal("New", Descendants(f).OfType<ListView>().Single().Items[0].SubItems[2].Text));
            Execute("barImportRulebase");
            Assert.Equal(SqlObjectTypeScope.Column, dc.Rules["Column names"].ObjectType.ObjectTypeValue);
            Assert.Equal(3, dc.Rules.Count);
        }

        [Fact]
        public void SaveAsBatch_WritesTheCommandLine_ThatTheCommandLineRuns()
        {
            Open();
            // A failed prefix rule fails the database, which the command line ends with code 102.
            dc.Rulebase.FailThreshold = 5;
            dc.Project.Save(dc.Project.FileName);
            string batch = Path.Combine(folder, "checks.bat");
            Form(f =>
            {
                ((TextBox)Dialogs.Get(f, "txtServer")).Text = "127.0.0.1," + server.Port;
                ((TextBox)Dialogs.Get(f, "txtLogin")).Text = "sa";
                ((TextBox)Dialogs.Get(f, "txtPassword")).Text = "x";
                ((TextBox)Dialogs.Get(f, "txtDatabase")).Text = "Sales";
            });
            Form(f => { });
            dialogs.File(batch);
            Execute("barSaveAsBatch");

            // cmd.exe's reading: words, with the quotes of each removed; the first is the program.
            string[] args = Regex.Matches(File.ReadAllText(batch), "(?:[^\\s\"]+|\"[^\"]*\")+").Cast<Match>()
                .Select(m => m.Value.Replace("\"", "")).Skip(1).ToArray();
            Assert.Contains("/run_checked_rules:" + dc.Rules["No tbl prefix"].IDPrefix + dc.Rules["No tbl prefix"].ID + "." + dc.Rules["Named"].IDPrefix + dc.Rules["Named"].ID, args);
            TextWriter console = Console.Out;
            Console.SetOut(new StringWriter());
            int code;
            try
            {
                code = new EnforceConsole().Process(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(102, code);
        }

        [Fact]
        public void Options_AreSavedAndApplied()
        {
            Open();
            Form(f =>
            {
                TableLayoutPanel table = Descendants(f).OfType<TableLayoutPanel>().Single();
                Control label = table.Controls.Cast<Control>().Single(c => c.Text == "ShowDefaultQualification");
                ((CheckBox)table.Controls[table.Controls.IndexOf(label) + 1]).Checked = true;
            });
            try
            {
                Execute("barOptions");
                Assert.True(Options.GetLastOptions().ShowDefaultQualification.ConfigValue);
                Assert.True(EnforceApplicationObject.ShowDefaultSchemaQualification);
            }
            finally
            {
                dc.Options.ShowDefaultQualification.ConfigValue = EnforceApplicationObject.ShowDefaultSchemaQualification = false;
                dc.SaveOptions();
            }
        }

        [Fact]
        public void HelpOpensItsAddresses_TheLicenceAndUpdateServersRefuse_AndLogsArePacked()
        {
            Open();
            // Mono opens help addresses with the program that MONO_HELP_VIEWER names: here one that notes them.
            string viewer = Path.Combine(folder, "viewer.sh"), opened = Path.Combine(folder, "opened.txt");
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" >> " + opened + "\n");
            Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            foreach (string item in new[] { "barHelp", "barSupportCenter", "barProductPage", "barContactUs" })
                Execute(item);
            for (int i = 0; i < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 4); i++)
                Thread.Sleep(50);
            Assert.Equal(new[] { "http://www.vendor.example/contact", "https://help.vendor.example/enforce/", "https://support.vendor.example/", "https://www.vendor.example/enforce" },
                File.ReadAllLines(opened).OrderBy(a => a, StringComparer.Ordinal));

            foreach (string item in new[] { "barAbout", "barActivate", "barGetUpdates" })
            {
                dialogs.Answer(DialogResult.OK);
                Execute(item);
            }
            Assert.Contains("Licence: EvaluationExpired", dialogs.Messages[0]);
            Assert.Contains("refused the activation", dialogs.Messages[1]);
            Assert.Contains("cannot be reached", dialogs.Messages[2]);

            SelsaRen.Common.Logging.Logger.Level = SelsaRen.Common.Logging.LoggingLevel.Info;
            SelsaRen.Common.Logging.Logger.LogFolder = Path.Combine(folder, "log");
            SelsaRen.Common.Logging.Logger.LogFileName = "enforce.log";
            SelsaRen.Common.Logging.Logger.Info("Checked Sales");
            dialogs.File(Path.Combine(folder, "logs.zip"));
            Execute("barSendLogs");
            using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(folder, "logs.zip")))
                Assert.Equal("enforce.log", zip.Entries.Single().Name);
        }
    }
}

using System;
using System.IO;
using System.IO.Compression;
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
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.GuiReports
{
    /// <summary>
    /// The main window's reports, exports, imports and other commands, behind the licence check:
    /// a rulebase checked against Sales on the SQL Server stand-in, the window driven through its
    /// command handler, its dialogs answered by <see cref="Modals"/>.
    /// </summary>
    [Collection("WinForms")]
    public class GuiReportsTests : IDisposable
    {
        private const string PrefixRule = "if (ActiveObject.Name.StartsWith(\"tbl\")) { FixSQL = \"EXEC sp_rename 'dbo.\" + ActiveObject.Name + \"', '\" + ActiveObject.Name.Substring(3) + \"'\"; RaiseViolation(\"Prefix tbl\"); }";

        private readonly string folder = Path.Combine(Path.GetTempPath(), "enforce-guireports-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer server;
        private readonly Controller dc;
        private readonly MainFormDevX form;

        public GuiReportsTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("HOME", folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(folder, "docs"));
            File.WriteAllText(Path.Combine(folder, "reports.sql"), "CREATE DATABASE Sales\nGO\nUSE Sales\nGO\n" +
                "CREATE TABLE dbo.Customers (CustomerID int NOT NULL)\nGO\nCREATE TABLE dbo.tblOrders (OrderID int NOT NULL)\nGO\n");
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("reports", 0);
            dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("Named", SqlObjectTypeScope.Table, "return;"));
            dc.Project.Save(Path.Combine(folder, "checks.axrb"));
            Assert.True(dc.LoadProject(Path.Combine(folder, "checks.axrb")));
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
            form.Dispose();
            server.Stop();
            Directory.Delete(folder, true);
        }

        private string ConnectionServer => "127.0.0.1," + server.Port;

        private void Execute(string item)
        {
            typeof(MainFormDevX).GetMethod("ExecuteCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { Field(form, item) });
        }

        private Modals Command(string item, params Action<Form>[] answers)
        {
            Modals modals = new Modals(answers);
            using (modals)
                Execute(item);
            return modals;
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>Runs the active rules on Sales, with trace logs in the test folder, and shows the result set as a run does.</summary>
        private void RunRules()
        {
            dc.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
            dc.ConnectToServer(new CurrentSession(ConnectionServer, "Sales", false, "sa", "x"));
            var rules = dc.ActiveRules.ToList();
            dc.AddNewResultset(dc.GetResultItemsCount(rules));
            dc.RunRules(dc.SeparateMulties(rules));
            ((RulesListView)Field(form, "usrRules")).DisplayResultset();
        }

        [Fact]
        public void ReportsExportTheResults_ToTheFolderLastChosen_AndOpenTheTraceLog()
        {
            RunRules();
            // The refused licence is Trial: the edition gate stops the report with its notice.
            Assert.Contains("not available in the Trial edition", Command("barHTMLReport", Modals.Close).Texts.Single());
            // Behind the gate: the edition the reports ask for.
            RaldeBexVersionController.EnforceVersion = RaldeBexVersionController.EnforceActivationVersion.Standard;
            string reports = Path.Combine(folder, "reports");
            Directory.CreateDirectory(reports);

            Command("barHTMLReport", Modals.Set<RadioButton>("rbFilter", r => r.Checked = true, Modals.Set<CheckBox>("chkPassed", c => c.Checked = false, Modals.Ok)),
                Modals.File(Path.Combine(reports, "report.html")), Modals.No);
            Command("barExportXML", Modals.Ok, Modals.File("results.xml"), Modals.No);
            Command("barExportFixSQL", Modals.Ok, Modals.File("fix.sql"), Modals.Close);
            Modals log = Command("barOpenTraceLog");

            string html = File.ReadAllText(Path.Combine(reports, "report.html"));
            Assert.Contains("tblOrders", html);
            Assert.False(dc.Options.HtmlReport.ConfigValue.ResultPassed);
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(reports, "results.xml"));
            Assert.Equal(4, xml.SelectNodes("/resultset/resultsetItem").Count);
            Assert.Contains("EXEC sp_rename 'dbo.tblOrders', 'Orders'", File.ReadAllText(Path.Combine(reports, "fix.sql")));
            Assert.DoesNotContain("nothing was recorded", log.Texts.First());
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using SelsaRen.Common.Cli;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.Cli;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.Gui
{
    /// <summary>
    /// The program's start, its command line behind the licence check, and the main window.
    /// </summary>
    [Collection("Controller")]
    public class GuiTests
    {
        private readonly ModelFixture fixture;

        public GuiTests(ModelFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Capture(Func<int> run, out int code)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                code = run();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>The licence server refuses: the command line prints so and ends with TrialExpired.</summary>
        [Fact]
        public void MainWithArgumentsIsRefusedByTheLicence()
        {
            MethodInfo main = typeof(ProductInfo).Assembly.EntryPoint;
            string text = Capture(() => (int)main.Invoke(null, new object[] { new[] { "/rulebase:any.axrb" } }), out int code);
            Assert.Equal((int)ErrorCode.TrialExpired, code);
            Assert.Contains("expired", text);
        }

        [Fact]
        public void ConsoleHelpPrintsTheUsage()
        {
            string text = Capture(() => new EnforceConsole().Process(new[] { "/?" }), out int code);
            Assert.Equal(0, code);
            Assert.Contains("/rb, /rulebase:<value>", text);
            Assert.Contains("h   HTML", text);
            Assert.Contains("/v, /verbose", text);
        }

        /// <summary>Switch errors end with their exit codes and messages, before anything runs.</summary>
        [Theory]
        [InlineData(5, "Unknown switch", "/rb:a.axrb", "/nonsense")]
        [InlineData(5, "/rulebase switch is required", "/s:server")]
        [InlineData(5, "must be given together", "/rb:a.axrb", "/u:sa")]
        [InlineData(5, "Invalid value 'q'", "/rb:a.axrb", "/os:q")]
        [InlineData(7, "output scope is empty", "/rb:a.axrb", "/os:0")]
        [InlineData(16, "does not exist", "/rb:missing.axrb", "/os:p,e")]
        public void ConsoleSwitchErrorsEndWithTheirCodes(int expected, string message, params string[] args)
        {
            string text = Capture(() => new EnforceConsole().Process(args), out int code);
            Assert.Equal(expected, code);
            Assert.Contains(message, text);
        }

        /// <summary>
        /// Behind the licence check: a run of a rulebase on a database of the SQL Server stand-in
        /// writes the HTML report of the violations; their impact (2 x 10) passes the rulebase's
        /// threshold (10), so the run ends with the failed verdict's code. Every output scope is
        /// asked for, as the run sets the shared options' result filters from it.
        /// </summary>
        [Fact]
        public void ConsoleRunsTheRulebaseOnADatabase()
        {
            File.WriteAllText(Path.Combine(fixture.Folder, "cli.sql"), "CREATE DATABASE Shop\nGO\nUSE Shop\nGO\n" +
                "CREATE TABLE dbo.tOrders (ID int NOT NULL)\nGO\nCREATE TABLE dbo.Customers (ID int NOT NULL)\nGO\nCREATE TABLE dbo.Products (ID int NOT NULL)\nGO\n");
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", fixture.Folder);
            StandInServer standIn = StandInServer.Start("cli", 0);
            try
            {
                Controller dc = ModelFixture.NewRulebase(("Table names start with t", SqlObjectTypeScope.Table,
                    "if (ActiveObject.Name.StartsWith(\"t\")) PassCriteria(); else RaiseViolation(ActiveObject.Name);"));
                string file = Path.Combine(fixture.Folder, "cli.axrb"), report = Path.Combine(fixture.Folder, "cli.html");
                dc.Project.Save(file);
                string text = Capture(() => new EnforceConsole().Process(new[] { "/s:127.0.0.1," + standIn.Port, "/d:Shop", "/u:sa", "/p:sa",
                    "/rb:" + file, "/ot:h", "/on:" + report, "/os:p,f,e,i" }), out int code);
                Assert.Equal(102, code);
                Assert.Contains("Customers", File.ReadAllText(report));
                Assert.Contains("Products", File.ReadAllText(report));
            }
            finally
            {
                standIn.Stop();
            }
        }

        /// <summary>Behind the licence check: the window shows the opened rulebase's rules and object types.</summary>
        [Fact]
        public void MainFormShowsTheRulebase()
        {
            Controller dc = ModelFixture.NewRulebase(("Table names", SqlObjectTypeScope.Table, "return true;"),
                ("Column names", SqlObjectTypeScope.Column, "return true;"));
            string file = Path.Combine(fixture.Folder, "gui.axrb");
            dc.Project.Save(file);
            dc.StartNewProject();
            // The rulebase opens as the program opens one given at the start.
            typeof(MainFormDevX).Assembly.GetType("SelsaRen.Enforce.Gui.Program").GetField("StartupProjectName").SetValue(null, file);
            using (MainFormDevX form = new MainFormDevX())
            {
                form.Show();
                Application.DoEvents();
                RulesListView rules = (RulesListView)Field(form, "usrRules");
                Assert.Equal(2, ((GridView)rules.GetCurrentGrid().MainView).DataRowCount);
                TreeList tree = (TreeList)Field(Field(form, "usrObjectTypes"), "treeListExplorer");
                string names = tree.Nodes[0].FirstNode.GetDisplayText(0) + tree.Nodes[0].LastNode.GetDisplayText(0);
                Assert.Contains("Table (1, 1)", names);
                Assert.Contains("Column (1, 1)", names);
                form.Close();
            }
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}

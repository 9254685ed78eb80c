/*
 * Loads the add-in through SsmsHost.Program.Load, starts a StandInServer serving the Sales
 * catalog, and checks the add-in's menus, the licence refusal of runs started as the IDE starts
 * them, the rule results on the database and on query text, and the result form's ignore command.
 * Each test gets a fresh folder, server and add-in from the constructor. Dispose closes result
 * forms and clears Controller.Instance.Resultsets, because Controller.Instance is shared by the
 * tests of the Controller collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelsaRen.Common.Extensibility;
using SelsaRen.Common.Extensibility.Enums;
using SelsaRen.Enforce.Gui.AddinForms;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.GuiRules;
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.Addin
{
    /// <summary>
    /// The add-in as the IDE example (SsmsHost) loads and drives it, on a database of the SQL Server stand-in started
    /// in-process on a free loopback port.
    /// </summary>
    [Collection("Controller")]
    public class AddinTests : IDisposable
    {
        /// <summary>
        /// Customers has a primary key, Notes has none, and the view AllNotes selects *. So the
        /// database-node test expects the clustered-index rule to pass on Customers and fail on
        /// Notes, and the SELECT * rule to fail once.
        /// </summary>
        private const string Catalog = @"
CREATE DATABASE Sales
GO
USE Sales
GO
CREATE TABLE dbo.Customers (CustomerID int NOT NULL CONSTRAINT PK_Customers PRIMARY KEY, Name nvarchar(100) NOT NULL)
GO
CREATE TABLE dbo.Notes (NoteID int NOT NULL, Body nvarchar(max) NULL)
GO
CREATE VIEW dbo.AllNotes AS SELECT * FROM dbo.Notes
GO
";
        private readonly string folder;
        private readonly StandInServer server;
        private readonly string session;
        private readonly Wrapper addin;

        public AddinTests(ModelFixture fixture)
        {
            folder = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "addin.sql"), Catalog);
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            // Port 0 is passed, and the port actually used is read back from server.Port for the
            // connection string.
            server = StandInServer.Start("addin", 0);
            // Pooling=false keeps no pooled connection open after a connection is closed, so
            // nothing is left behind once Dispose stops the server.
            session = "Data Source=127.0.0.1," + server.Port + ";Initial Catalog=Sales;User ID=sa;Password=sa;Pooling=false";
            addin = SsmsHost.Program.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelsaRen.Enforce.Addin.dll"));
            // Both the configured and the running value are cleared, so no result summary is shown
            // during a run.
            Controller.Instance.Options.ShowResultSummary.ConfigValue = false;
            Controller.Instance.Options.ShowResultSummary.RunningValue = false;
            // The ignore file written by the ignore command lands in this folder, and the logs go
            // under it.
            Controller.Instance.Options.IgnoredRulesFolder.RunningValue = folder;
            Controller.Instance.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
        }

        public void Dispose()
        {
            // ToList copies the open forms first, because closing a form changes
            // Application.OpenForms while it would be enumerated.
            foreach (Form form in Application.OpenForms.OfType<AddinResultForm>().ToList())
                form.Close();
            // The Controller is shared: its next user starts without these result sets.
            Controller.Instance.Resultsets.Clear();
            server.Stop();
        }

        /// <summary>Behind the licence check: the add-in's run on the database (or the query text), and the result form it opened.</summary>
        private AddinResultForm Run(string queryText)
        {
            // The integrator is read from the add-in's m_enforceIntegrator, and its non-public
            // RunRules is invoked with the CurrentSession built from the connection string and
            // with the query text.
            object integrator = Dialogs.Get(addin, "m_enforceIntegrator");
            integrator.GetType().GetMethod("RunRules", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(integrator, new object[] { new EFCurrentSession(session).Session, queryText });
            // Single requires exactly one result form: Dispose closes those of earlier tests, and
            // the run must leave it visible.
            AddinResultForm form = Application.OpenForms.OfType<AddinResultForm>().Single();
            Assert.True(form.Visible);
            return form;
        }

        [Fact]
        public void MenusHoldTheCommands_AndTheNodeItemShowsOnlyOnDatabases()
        {
            // The "-" entries are Item.SEPARATOR, whose caption is "-". Menu[2] is the Resources
            // sub-menu, whose Items are checked next.
            Assert.Equal(new[] { "Options...", "-", "Resources" }, addin.Menu.Select(i => i.Caption));
            Assert.Equal(new[] { "Online help page...", "Send logs via mail...", "Support center...", "Product page...", "-", "About...", "Contact us...", "-", "Get updates...", "Activate product..." },
                addin.Menu[2].Items.Select(i => i.Caption));
            Item node = addin.NodeMenu.Single();
            Assert.Equal("Run best practices rules...", node.Caption);
            Assert.Equal("Run best practices rules...", addin.QueryMenus.Single().Caption);

            // QueryStatus hides the node item on a table node and shows it again on a database
            // node, so the second assertion sees the state change back.
            addin.ObjectExplorer.SelectedSQLNode = new ObjectExplorerNode("Notes", ServerObjectType.Table, new EFCurrentSession(session));
            node.QueryStatus();
            Assert.False(node.Visible);
            addin.ObjectExplorer.SelectedSQLNode = new ObjectExplorerNode("Sales", ServerObjectType.Database, new EFCurrentSession(session));
            node.QueryStatus();
            Assert.True(node.Visible);
        }

        /// <summary>Started as the IDE starts them, on a database node and on a query window, the runs stop at the licence check.</summary>
        [Fact]
        public void RunsFromTheIde_AreRefusedByTheLicence()
        {
            int resultsets = Controller.Instance.Resultsets.Count;
            using (Dialogs dialogs = new Dialogs())
            {
                // One OK answer is queued for each of the two runs, and each run must raise
                // exactly one message about the expired evaluation period.
                dialogs.Answer(DialogResult.OK).Answer(DialogResult.OK);
                SsmsHost.Program.RunRules(addin, session, null);
                SsmsHost.Program.RunRules(addin, session, "SELECT * FROM dbo.Customers;");
                Assert.Empty(dialogs.Unexpected);
                Assert.All(dialogs.Messages, m => Assert.Contains("evaluation period has expired", m));
                Assert.Equal(2, dialogs.Messages.Count);
            }
            Assert.Empty(Application.OpenForms.OfType<AddinResultForm>());
            Assert.Equal(resultsets, Controller.Instance.Resultsets.Count);
        }

        /// <summary>The online database passes the offline check; the add-in rulebase runs on its objects and script.</summary>
        [Fact]
        public void RunOnDatabaseNode_ShowsTheResultsOfTheDatabase()
        {
            Resultset results = Run(null).IgnoreRuleFromResultset;

            Assert.Same(Controller.Instance.CurrentResultset, results);
            Assert.Equal("Sales", Controller.Instance.Server.Databases.Selected[0].Name);
            // PK_Customers is clustered by default in SQL Server, so Customers passes; Notes has
            // no index and fails.
            ResultsetItem heap = results.GetAllResults().Single(i => i.Rule.Name == "Tables have a clustered index" && i.SqlObjectName.Contains("Notes"));
            Assert.Equal(RunResultScope.Fail, heap.EvalResult);
            Assert.Equal(RunResultScope.Pass, results.GetAllResults().Single(i => i.Rule.Name == "Tables have a clustered index" && i.SqlObjectName.Contains("Customers")).EvalResult);
            Assert.Equal(RunResultScope.Fail, results.GetAllResults().Single(i => i.Rule.Name == "Avoid SELECT *").EvalResult);
        }

        [Fact]
        public void RunOnQueryText_ShowsTheResultsOfItsStatements()
        {
            Resultset results = Run("SELECT * FROM dbo.Customers;\nSELECT Name FROM dbo.Customers;").IgnoreRuleFromResultset;

            Assert.All(results.GetAllResults(), i => Assert.Equal("Avoid SELECT *", i.Rule.Name));
            // Results are ordered by the statement's Line: the first statement selects * and
            // fails, and the second names its column and passes.
            Assert.Equal(new[] { RunResultScope.Fail, RunResultScope.Pass },
                results.GetAllResults().OrderBy(i => ((Enforce.SqlScript.Statement)i.SqlObject).Line).Select(i => i.EvalResult).ToArray());
        }

        /// <summary>The result form's "Ignore objects" command ignores every result of the selected row's object and saves the ignore file.</summary>
        [Fact]
        public void IgnoreObjectsCommand_IgnoresTheObjectsResults_AndSavesThem()
        {
            AddinResultForm form = Run(null);
            ResultsetItem heap = form.IgnoreRuleFromResultset.GetAllResults().Single(i => i.Rule.Name == "Tables have a clustered index" && i.SqlObjectName == "Notes");
            // The selected row is given by the result's ID. The private barIgnoreObjects command
            // is then run through ExecuteCommand, as a menu click would run it.
            form.RowsForIgnoreUnignore = new List<int> { heap.ID };
            object item = typeof(AddinResultForm).GetField("barIgnoreObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

            typeof(AddinResultForm).GetMethod("ExecuteCommand", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { item });

            Assert.Equal(RunResultScope.IgnoredByUser, heap.EvalResult);
            Assert.Equal(new[] { "Notes" }, form.ObjectForIgnore);
            Assert.Contains("<objectName>Notes</objectName>", File.ReadAllText(Path.Combine(folder, "IgnoredRules.xml")));
        }
    }
}

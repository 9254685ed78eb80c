/*
 * Runs rules end to end against a database that StandInServer builds from the Catalog script. The
 * constructor gives each test its own folder under the fixture's home, writes the catalog there
 * and starts the server, and Dispose stops it. Run saves the project, points the ignore and log
 * folders at the test folder, connects, lets the test act on the connected Controller, sizes a new
 * resultset and runs the active rules. The tests then check results, ignored items, statistics,
 * the trace log, the exports and rules on SQL statements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using SelsaRen.Common.Db;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.Model
{
    /// <summary>
    /// Rules run through the Controller on a database of the SQL Server stand-in, started
    /// in-process on a free loopback port.
    /// </summary>
    [Collection("Controller")]
    public class RunTests : IDisposable
    {
        /// <summary>
        /// Builds Sales with three tables and a view over tblOrders: tblOrders is the one name with
        /// the tbl prefix, AllOrders is the definition containing an asterisk, and Notes is the
        /// table the throwing rule fails on.
        /// </summary>
        private const string Catalog = @"
CREATE DATABASE Sales
GO
USE Sales
GO
CREATE TABLE dbo.Customers (CustomerID int NOT NULL CONSTRAINT PK_Customers PRIMARY KEY, Name nvarchar(100) NOT NULL)
GO
CREATE TABLE dbo.tblOrders (OrderID int NOT NULL, CustomerID int NOT NULL)
GO
CREATE TABLE dbo.Notes (NoteID int NOT NULL, Body nvarchar(max) NULL)
GO
CREATE VIEW dbo.AllOrders AS SELECT * FROM dbo.tblOrders
GO
";
        /// <summary>
        /// On a tbl-prefixed name it sets FixSQL to an sp_rename that drops the first three
        /// characters, so tblOrders gives EXEC sp_rename 'dbo.tblOrders', 'Orders', and then raises
        /// the violation.
        /// </summary>
        private const string PrefixRule = "if (ActiveObject.Name.StartsWith(\"tbl\")) { FixSQL = \"EXEC sp_rename 'dbo.\" + ActiveObject.Name + \"', '\" + ActiveObject.Name.Substring(3) + \"'\"; RaiseViolation(\"Prefix tbl\"); }";
        private const string StarRule = "if (ActiveObject.Definition.Contains(\"*\")) RaiseViolation(\"SELECT *\");";
        /// <summary>
        /// The exception's message, boom, becomes the message of an Error result, and the other
        /// results of the run are still produced.
        /// </summary>
        private const string ThrowingRule = "if (ActiveObject.Name == \"Notes\") throw new InvalidOperationException(\"boom\");";

        private readonly ModelFixture fixture;
        private readonly StandInServer server;
        private readonly string folder;

        public RunTests(ModelFixture fixture)
        {
            this.fixture = fixture;
            // A fresh folder per test keeps each test's model.sql, ignore file and logs apart, so
            // the log search below finds a single file.
            folder = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "model.sql"), Catalog);
            // The folder is named in the environment before Start, and the script file's name
            // matches the name passed to Start.
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("model", 0);
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>
        /// A saved rulebase with the prefix and throwing rules on tables, connected to Sales, with
        /// the ignore file and trace logs in the test folder; the run of all active rules.
        /// </summary>
        private Resultset Run(Controller dc, Action<Controller> beforeRun = null)
        {
            // The project's file name, checks, also ends the trace log's name, as the log search
            // in the first test shows.
            dc.Project.Save(Path.Combine(folder, "checks.axrb"));
            dc.Options.IgnoredRulesFolder.RunningValue = folder;
            dc.Options.LogFolder.RunningValue = Path.Combine(folder, "logs");
            dc.ConnectToServer(new CurrentSession("127.0.0.1," + server.Port, "Sales", false, "sa", "x"));
            // The hook runs after connecting so it can use c.Server, and before the run so that
            // files it writes, such as the ignore file, are in place when the rules run.
            if (beforeRun != null)
                beforeRun(dc);
            List<EnforceRulePrincipal> rules = dc.ActiveRules.ToList();
            // The count is taken first because AddNewResultset is given it when it makes the
            // resultset that RunRules fills and CurrentResultset returns.
            int count = dc.GetResultItemsCount(rules);
            dc.AddNewResultset(count);
            dc.RunRules(dc.SeparateMulties(rules));
            return dc.CurrentResultset;
        }

        private static ResultsetItem Item(Resultset rs, string rule, string table)
        {
            // The rule name is tested first, so the cast to Table only meets items of the rule
            // asked for; every rule used with this helper runs on tables.
            return rs.GetAllResults().Single(i => i.Rule.Name == rule && ((Enforce.SqlServer.Table)i.SqlObject).Name == table);
        }

        [Fact]
        public void RunRules_GivesOneResultPerRuleAndObject_WithStatisticsAndVerdict()
        {
            const string Named = "if (ActiveObject.Name.Length == 0) RaiseViolation(\"No name\");";
            Controller dc = ModelFixture.NewRulebase(("Role named", SqlObjectTypeScope.ServerRole, Named), ("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule),
                ("Throws", SqlObjectTypeScope.Table, ThrowingRule), ("Server named", SqlObjectTypeScope.Server, Named));
            dc.Rulebase.FailThreshold = 5;

            Resultset rs = Run(dc, c =>
            {
                // Builds an IgnoredResult opened with the rule's GUID and the table's display
                // name; the caller closes it, with a Reason for Customers and without one for
                // tblOrders.
                Func<string, string, string> ignored = (rule, table) => "<IgnoredResult><RuleGuid>" + c.Rules[rule].GUID + "</RuleGuid><ObjectName>" +
                    EnforceApplicationObject.GetDisplayName(c.Server.Databases["[Sales]"].Tables.Cast<Enforce.SqlServer.Table>().Single(t => t.Name == table)) + "</ObjectName>";
                // The ignore file is named after the database, Sales.xml, and sits in the
                // ignored-rules folder that Run sets.
                File.WriteAllText(Path.Combine(folder, "Sales.xml"), "<IgnoredResultset>" + ignored("No tbl prefix", "Customers") + "<Reason>Legacy name</Reason></IgnoredResult>" +
                    ignored("Throws", "tblOrders") + "</IgnoredResult></IgnoredResultset>");
            });

            // Two table rules times three tables, Customers, tblOrders and Notes, gives 6; the
            // view is not a Table.
            Assert.Equal(6, rs.GetAllResults().Count(i => i.SqlObject is Enforce.SqlServer.Table));
            ResultsetItem failed = Item(rs, "No tbl prefix", "tblOrders");
            Assert.Equal(RunResultScope.Fail, failed.EvalResult);
            Assert.Equal("Prefix tbl", failed.ErrorMessage);
            // Customers would pass the prefix rule, yet its ignore entry makes it Ignore and
            // carries the reason as notes; likewise tblOrders would pass the throwing rule but
            // comes out Ignore.
            Assert.Equal(RunResultScope.Ignore, Item(rs, "No tbl prefix", "Customers").EvalResult);
            Assert.Equal("Legacy name", Item(rs, "No tbl prefix", "Customers").Notes);
            Assert.Equal(RunResultScope.Pass, Item(rs, "No tbl prefix", "Notes").EvalResult);
            ResultsetItem error = Item(rs, "Throws", "Notes");
            Assert.Equal(RunResultScope.Error, error.EvalResult);
            Assert.Equal("boom", error.ErrorMessage);
            // An ignored result without a reason has empty notes.
            Assert.Equal(RunResultScope.Ignore, Item(rs, "Throws", "tblOrders").EvalResult);
            Assert.Equal("", Item(rs, "Throws", "tblOrders").Notes);
            // Server-level rules run outside any database; the server item is named without being
            // read as a statement.
            Assert.All(rs.GetAllResults().Where(i => i.Rule.Name.EndsWith("named")), i => Assert.Equal(RunResultScope.Pass + ":", i.EvalResult + ":" + i.Database));
            Assert.NotEmpty(rs.GetAllResults().Where(i => i.Rule.Name == "Role named"));
            Assert.Equal("", rs.GetAllResults().Single(i => i.Rule.Name == "Server named").GridDisplayName);
            // One violation, the prefix rule on tblOrders, and one error, the throwing rule on
            // Notes; the impact score for them is 20, and the verdict for Sales is Fail.
            Assert.Equal(1u, rs.ViolationCount);
            Assert.Equal(1u, rs.ErrorCount);
            Assert.Equal(20u, rs.ImpactScore);
            Assert.Equal(RunResultScope.Fail, rs.GetDatabaseVerdict("Sales"));
            Assert.Equal("Fail", rs.GetRunResultByDatabase("Sales"));

            // The log file's name ends with the database and project names; its text holds the
            // rule name, the result and the error message.
            string log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "logs"), "*_Sales_checks.log").Single());
            Assert.Contains("RULE NAME.......: No tbl prefix", log);
            Assert.Contains("RESULT..........: Fail", log);
            Assert.Contains("ERROR...........: boom", log);
        }

        [Fact]
        public void Exports_FillTheHtmlReport_WriteXmlElements_AndFixSqlOnlyWhenSet()
        {
            Controller dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("Throws", SqlObjectTypeScope.Table, ThrowingRule));
            Resultset rs = Run(dc);
            List<ResultsetItem> items = rs.GetAllResults().ToList();
            string html = Path.Combine(folder, "report.html"), xml = Path.Combine(folder, "report.xml"), fix = Path.Combine(folder, "fix.sql");

            dc.ExportResultsetToHTML(rs.ID, items, html);
            // Only the rule name, result and fix SQL are asked for, so the exported item has no id
            // element.
            dc.ExportResultsetToXML(rs.ID, items, xml, ResultsetExportFlags.RuleName | ResultsetExportFlags.EvalResult | ResultsetExportFlags.FixSql);
            // Writes the fix SQL of the given items; it returns true here because the failure on
            // tblOrders set FixSQL.
            bool written = dc.ExportResultsetToFixSQL(items, fix);
            // Passing items carry no fix SQL, so nothing is written, the call returns false and no
            // file is created.
            bool passedWritten = dc.ExportResultsetToFixSQL(items.Where(i => i.EvalResult == RunResultScope.Pass).ToList(), fix + ".none");

            string report = File.ReadAllText(html);
            Assert.DoesNotContain("[[", report);
            Assert.Contains("Database Sales", report);
            Assert.Contains("Violations by category", report);
            Assert.Contains("Violations by object type", report);
            // The severity table's total impact is that of the one violation (severity High, 10).
            Assert.Contains("<th>Total</th><th>1</th><th>10</th>", report);
            Assert.Contains("No tbl prefix", report);
            Assert.Contains("tblOrders", report);
            XmlDocument doc = new XmlDocument();
            doc.Load(xml);
            XmlNode fail = doc.SelectSingleNode("/resultset/resultsetItem[evalResult='Fail']");
            Assert.Equal("No tbl prefix", fail.SelectSingleNode("ruleName").InnerText);
            Assert.Equal("EXEC sp_rename 'dbo.tblOrders', 'Orders'", fail.SelectSingleNode("fixSql").InnerText);
            Assert.Null(fail.SelectSingleNode("id"));
            Assert.True(written);
            Assert.Contains("USE [Sales]", File.ReadAllText(fix));
            Assert.Contains("EXEC sp_rename 'dbo.tblOrders', 'Orders'", File.ReadAllText(fix));
            Assert.False(passedWritten);
            Assert.False(File.Exists(fix + ".none"));
        }

        [Fact]
        public void StatementRule_RunsOnTheStatementsOfTheDatabaseScript()
        {
            Controller dc = ModelFixture.NewRulebase(("No SELECT *", SqlObjectTypeScope.SelectStatement, StarRule));

            // Opens the database's own script as query text so the statement rule runs on its
            // statements; the one SELECT found is the view's SELECT *, which fails.
            Resultset rs = Run(dc, c => c.Server.OpenQueryText(c.Server.Databases["[Sales]"].rawScript));

            ResultsetItem item = Assert.Single(rs.GetAllResults());
            Assert.Equal(RunResultScope.Fail, item.EvalResult);
            Assert.Equal("SELECT *", item.ErrorMessage);
            Assert.IsType<Enforce.SqlScript.SelectStatement>(item.SqlObject);
        }

        [Fact]
        public void StatementRule_RunsOnTheStatementsOfAScriptFile()
        {
            Controller dc = ModelFixture.NewRulebase(("No SELECT *", SqlObjectTypeScope.SelectStatement, StarRule));
            string file = Path.Combine(folder, "queries.sql");
            // Two batches, the first selecting with an asterisk and the second naming its column,
            // so ordered by line the results are Fail then Pass.
            File.WriteAllText(file, "SELECT * FROM dbo.Customers\nGO\nSELECT Name FROM dbo.Customers\nGO\n");

            Resultset rs = Run(dc, c => c.Server.OpenSqlScript(file));

            Assert.Equal(new[] { RunResultScope.Fail, RunResultScope.Pass }, rs.GetAllResults().OrderBy(i => ((Enforce.SqlScript.Statement)i.SqlObject).Line).Select(i => i.EvalResult).ToArray());
        }
    }
}

/*
 * Runs EnforceConsole.Process in-process against the database Sales of a StandInServer, using a
 * rulebase each test saves first. It checks the console text, the exported files and the exit
 * code. The constructor moves the current directory into a per-test folder, so relative names such
 * as Export.xml, Report.html and FixSQL.sql are read back from there. Dispose restores the
 * directory and resets the output-scope and ignore-folder options of the shared Controller.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SelsaRen.Common.Cli;
using SelsaRen.Enforce.Gui.Cli;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Model;
using SqlServerStandIn;
using Xunit;

namespace SelsaRen.Enforce.Tests.Cli
{
    /// <summary>
    /// The command line behind the licence check (EnforceConsole.Process), on a rulebase that the
    /// test saves and the database Sales of the SQL Server stand-in.
    /// </summary>
    [Collection("Controller")]
    public class CliTests : IDisposable
    {
        /// <summary>
        /// Customers ends in s and has a primary key, while tblOrders starts with tbl and ends in
        /// s. So the prefix rule fails only on tblOrders, and the plural rule fails on both tables.
        /// </summary>
        private const string Catalog = "CREATE DATABASE Sales\nGO\nUSE Sales\nGO\n" +
            "CREATE TABLE dbo.Customers (CustomerID int NOT NULL CONSTRAINT PK_Customers PRIMARY KEY, Name nvarchar(100) NOT NULL)\nGO\n" +
            "CREATE TABLE dbo.tblOrders (OrderID int NOT NULL, CustomerID int NOT NULL)\nGO\n";
        /// <summary>
        /// Rule bodies are source text checked against each ActiveObject. The prefix rule also sets
        /// FixSQL, which the FIXSQL output writes out.
        /// </summary>
        private const string PrefixRule = "if (ActiveObject.Name.StartsWith(\"tbl\")) { FixSQL = \"EXEC sp_rename 'dbo.tblOrders', 'Orders'\"; RaiseViolation(\"Prefix tbl\"); }";
        private const string PluralRule = "if (ActiveObject.Name.EndsWith(\"s\")) RaiseViolation(\"Plural\");";
        /// <summary>
        /// The catalog holds no view, so with /run_all_rules this rule adds no result on the
        /// database; it is used with /script.
        /// </summary>
        private const string StarRule = "if (ActiveObject.Definition.Contains(\"*\")) RaiseViolation(\"SELECT *\");";

        private readonly StandInServer server;
        private readonly string folder;
        private readonly string rulebase;
        /// <summary>
        /// Captured at construction, before the constructor changes the current directory, so
        /// Dispose can put it back.
        /// </summary>
        private readonly string currentDirectory = Environment.CurrentDirectory;

        public CliTests(ModelFixture fixture)
        {
            folder = Path.Combine(fixture.Folder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "cli.sql"), Catalog);
            Environment.SetEnvironmentVariable("ENFORCE_SQLSERVER_DIR", folder);
            server = StandInServer.Start("cli", 0);
            Environment.CurrentDirectory = folder;
            rulebase = Path.Combine(folder, "checks.axrb");
        }

        /// <summary>The run's output scope and ignore folder stay in the options: back to defaults.</summary>
        public void Dispose()
        {
            Options options = Controller.Instance.Options;
            foreach (OptionBase option in new OptionBase[] { options.DisplayResultErrors, options.DisplayResultFailed, options.DisplayResultPassed, options.DisplayResultIgnored, options.IgnoredRulesFolder })
                option.ResetToConfigValue();
            Environment.CurrentDirectory = currentDirectory;
            server.Stop();
        }

        /// <summary>
        /// Saves a rulebase of three rules: APX1 no tbl prefix and APX2 no plural on tables, APX3
        /// no SELECT * on SELECT statements; those named in <paramref name="active"/> are active.
        /// </summary>
        private void SaveRulebase(uint failThreshold, params int[] active)
        {
            Controller dc = ModelFixture.NewRulebase(("No tbl prefix", SqlObjectTypeScope.Table, PrefixRule), ("No plural", SqlObjectTypeScope.Table, PluralRule),
                ("No SELECT *", SqlObjectTypeScope.SelectStatement, StarRule));
            foreach (EnforceRulePrincipal rule in dc.Rules)
            {
                // Each rule's IsActive is saved before the project is saved, so the rulebase holds
                // the chosen set; an empty active leaves every rule inactive.
                rule.IsActive = active.Contains(rule.ID);
                rule.Save();
            }
            // With FailThreshold 0, one violation of impact 10 gives the verdict Fail and exit
            // code 102; with 100, the same run passes with code 0.
            dc.Rulebase.FailThreshold = failThreshold;
            dc.Project.Save(rulebase);
        }

        /// <summary>Runs the command line with the arguments; returns the console text.</summary>
        private static string Run(out int code, params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // The finally restores the console even when Process throws, but the captured text
                // is then lost along with the exception.
                code = new EnforceConsole().Process(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>Runs on Sales with a SQL login and the saved rulebase.</summary>
        private string RunOnSales(out int code, params string[] args)
        {
            // Extra switches follow the fixed ones, so a second /database given by WrongInput
            // comes after /database:Sales.
            return Run(out code, new[] { "/server:127.0.0.1," + server.Port, "/database:Sales", "/user:sa", "/password:x", "/rulebase:" + rulebase }.Concat(args).ToArray());
        }

        /// <summary>The result items of an XML export: rule name, object and result of each.</summary>
        private static string[] Items(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Each item becomes rule|object|result and the list is sorted, so the assertions do
            // not depend on export order.
            return doc.SelectNodes("/resultset/resultsetItem").Cast<XmlNode>()
                .Select(i => i.SelectSingleNode("ruleName").InnerText + "|" + i.SelectSingleNode("objectName").InnerText + "|" + i.SelectSingleNode("evalResult").InnerText)
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void DatabaseRun_Verbose_PrintsSummaryAndDetails_ExitCodeByVerdict()
        {
            SaveRulebase(0, 1);
            // Only rule 1 is active, so tblOrders gives the single violation and the summary row
            // reads Sales, 1, 10, Fail.
            string text = RunOnSales(out int code, "/verbose");
            Assert.Equal(102, code);
            Assert.Matches(@"Database Summary\r?\nDatabase Name +Violations +Impact +Verdict", text);
            Assert.Matches(@"\nSales +1 +10 +Fail *\r?\n", text);
            Assert.Matches(@"Sales Database Details:(.|\n)*\n1 +Fail +Naming +High +Table +tblOrder +dbo +10 +No tbl prefix", text);
            // The details list only the failing object, so Customers, which passes, must not
            // appear after the details header.
            Assert.DoesNotContain("Customers", text.Substring(text.IndexOf("Sales Database Details:")));

            SaveRulebase(100, 1);
            // Without /verbose and with a passing verdict, nothing is printed.
            Assert.Equal("", RunOnSales(out code));
            Assert.Equal(0, code);
        }

        [Fact]
        public void FileOutputs_HtmlXmlFixSql_WithAndWithoutName_OverwriteOnlyWhenForced()
        {
            SaveRulebase(0, 1);
            RunOnSales(out int code, "/output_type:XML", "/output_name:out.xml");
            Assert.Equal(102, code);
            Assert.Equal(new[] { "No tbl prefix|tblOrders|Fail" }, Items("out.xml"));
            RunOnSales(out code, "/ot:x");
            Assert.Equal(new[] { "No tbl prefix|tblOrders|Fail" }, Items("Export.xml"));
            RunOnSales(out code, "/output_type:HTML");
            Assert.Contains("tblOrders", File.ReadAllText("Report.html"));
            RunOnSales(out code, "/output_type:HTML", "/output_name:report.htm");
            Assert.Contains("No tbl prefix", File.ReadAllText("report.htm"));
            RunOnSales(out code, "/output_type:FIXSQL");
            Assert.Contains("EXEC sp_rename 'dbo.tblOrders', 'Orders'", File.ReadAllText("FixSQL.sql"));
            RunOnSales(out code, "/output_type:FIXSQL", "/output_name:fix.sql");
            Assert.Contains("USE [Sales]", File.ReadAllText("fix.sql"));

            // An existing output file is left as it is, and the run gives code 16 with an "already
            // exists" message. With /force_overwrite the file is replaced and the exit code is 102
            // again.
            File.WriteAllText("out.xml", "old");
            string text = RunOnSales(out code, "/output_type:XML", "/output_name:out.xml");
            Assert.Equal(16, code);
            Assert.Contains("already exists", text);
            Assert.Equal("old", File.ReadAllText("out.xml"));
            RunOnSales(out code, "/output_type:XML", "/output_name:out.xml", "/force_overwrite");
            Assert.Equal(102, code);
            Assert.Single(Items("out.xml"));
        }

        [Fact]
        public void Script_RulesRunOnItsStatements_MissingScriptGives16()
        {
            SaveRulebase(0, 3);
            // GO splits the script into two statements: the first selects * and fails, and the
            // second passes.
            File.WriteAllText("queries.sql", "SELECT * FROM dbo.Customers\nGO\nSELECT Name FROM dbo.Customers\nGO\n");

            string text = RunOnSales(out int code, "/script:queries.sql", "/verbose");
            Assert.Equal(102, code);
            Assert.Matches(@"Script Summary(.|\n)*\nqueries.sql +1 +10 +Fail", text);
            Assert.Contains("Script Details queries.sql:", text);
            // An absolute script path works too. /output_scope:p,f exports both the passed and the
            // failed statement, and Export.xml does not exist yet, so no overwrite switch is
            // needed.
            RunOnSales(out code, "/script:" + Path.Combine(folder, "queries.sql"), "/output_type:XML", "/output_scope:p,f");
            Assert.Equal(2, Items("Export.xml").Length);
            Assert.Equal(new[] { "Fail", "Pass" }, Items("Export.xml").Select(i => i.Split('|')[2]));

            text = RunOnSales(out code, "/script:missing.sql");
            Assert.Equal(16, code);
            Assert.Contains("missing.sql does not exist", text);
        }

        [Fact]
        public void RunAllRules_And_RunCheckedRules_NoActiveRulesGives1()
        {
            // With no rule active, the run stops with code 1 and the message "no active rules".
            SaveRulebase(0);
            string text = RunOnSales(out int code);
            Assert.Equal(1, code);
            Assert.Contains("no active rules", text);

            // /run_all_rules runs inactive rules too: the plural rule fails on both tables and the
            // prefix rule fails only on tblOrders, giving four items.
            RunOnSales(out code, "/run_all_rules", "/ot:x", "/os:p,f");
            Assert.Equal(new[] { "No plural|Customers|Fail", "No plural|tblOrders|Fail", "No tbl prefix|Customers|Pass", "No tbl prefix|tblOrders|Fail" }, Items("Export.xml"));
            // /fo is needed from here on because Export.xml already exists. APX2 selects only the
            // plural rule, and /rcr:1.2 selects rules 1 and 2, giving four items again.
            RunOnSales(out code, "/run_checked_rules:APX2", "/ot:x", "/os:p,f", "/fo");
            Assert.Equal(new[] { "No plural|Customers|Fail", "No plural|tblOrders|Fail" }, Items("Export.xml"));
            RunOnSales(out code, "/rcr:1.2", "/ot:x", "/os:p,f", "/fo");
            Assert.Equal(4, Items("Export.xml").Length);
        }

        [Fact]
        public void Login_UserAndPasswordTogether_OrNeitherForWindowsAuthentication()
        {
            SaveRulebase(0, 1);
            string server = "/server:127.0.0.1," + this.server.Port;
            // A user without a password, or a password without a user, is refused with
            // InvalidSwitch. An empty password given with a user is accepted, and the run reaches
            // its Fail verdict.
            string text = Run(out int code, server, "/database:Sales", "/user:sa", "/rulebase:" + rulebase);
            Assert.Equal((int)ErrorCode.InvalidSwitch, code);
            Assert.Contains("must be given together", text);
            Run(out code, server, "/database:Sales", "/password:x", "/rulebase:" + rulebase);
            Assert.Equal((int)ErrorCode.InvalidSwitch, code);
            Run(out code, server, "/database:Sales", "/user:sa", "/password:", "/rulebase:" + rulebase);
            Assert.Equal(102, code);

            // Mono's client cannot log in with Windows authentication: the run goes as far as
            // the connection attempt.
            StringWriter output = new StringWriter();
            // Console.Out is swapped here rather than through Run, because Process throws and the
            // text written before the throw is still needed.
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Throws<System.Data.SqlClient.SqlException>(() => new EnforceConsole().Process(new[] { server, "/database:Sales", "/rulebase:" + rulebase, "/verbose" }));
            }
            finally
            {
                Console.SetOut(console);
            }
            // With neither switch, the run reports Windows authentication, and the last line
            // written is the connection attempt to the server and database.
            Assert.Contains("No login given: using Windows authentication.", output.ToString());
            Assert.EndsWith("Connecting to [127.0.0.1," + this.server.Port + "].[Sales]", output.ToString().TrimEnd());
        }

        [Fact]
        public void IgnoreFile_ResultsListedForTheDatabaseComeOutIgnored()
        {
            SaveRulebase(0, 1);
            RunOnSales(out int code);
            // A first run finds the failing result, tblOrders under the prefix rule; its rule GUID
            // and object name go into the ignore file.
            ResultsetItem failed = Controller.Instance.CurrentResultset.GetAllResults().Single(i => i.EvalResult == RunResultScope.Fail);
            Directory.CreateDirectory("ignored");
            // The ignore file is named after the database, Sales.xml, inside the folder given to
            // /ignore_file.
            File.WriteAllText(Path.Combine("ignored", "Sales.xml"), "<IgnoredResultset><IgnoredResult><RuleGuid>" + failed.Rule.GUID +
                "</RuleGuid><ObjectName>" + failed.SqlObjectName + "</ObjectName><Reason>Legacy</Reason></IgnoredResult></IgnoredResultset>");

            string text = RunOnSales(out code, "/ignore_file:" + Path.Combine(folder, "ignored"), "/ot:x", "/os:i,f", "/verbose");
            // With its only failure ignored the run exits 0, and scope i,f exports that result as
            // Ignore.
            Assert.Equal(0, code);
            Assert.Contains("Ignore file Sales.xml loaded", text);
            Assert.Equal(new[] { "No tbl prefix|tblOrders|Ignore" }, Items("Export.xml"));

            text = RunOnSales(out code, "/ignore_file:" + Path.Combine(folder, "none"));
            Assert.Equal(16, code);
        }

        [Fact]
        public void OutputScope_DecidesWhichResultsReachTheOutput()
        {
            SaveRulebase(0, 1);
            // Scope p exports only the passing Customers and Failed only the failing tblOrders.
            // Scope e exports nothing, since there are no error results, and p,f exports both. /fo
            // overwrites the Export.xml left by the first run.
            RunOnSales(out int code, "/ot:x", "/os:p");
            Assert.Equal(new[] { "No tbl prefix|Customers|Pass" }, Items("Export.xml"));
            RunOnSales(out code, "/ot:x", "/os:Failed", "/fo");
            Assert.Equal(new[] { "No tbl prefix|tblOrders|Fail" }, Items("Export.xml"));
            RunOnSales(out code, "/ot:x", "/os:e", "/fo");
            Assert.Empty(Items("Export.xml"));
            RunOnSales(out code, "/ot:x", "/os:p,f", "/fo");
            Assert.Equal(2, Items("Export.xml").Length);
        }

        [Fact]
        public void WrongInput_GivesItsExitCode()
        {
            SaveRulebase(0, 1);
            string server = "/server:127.0.0.1," + this.server.Port;

            // The short switches /d, /u, /p and /rb are used here. A missing rulebase file gives
            // code 16, and a missing /database gives InvalidSwitch.
            Assert.Contains("missing.axrb does not exist", Run(out int code, server, "/d:Sales", "/u:sa", "/p:x", "/rb:missing.axrb"));
            Assert.Equal(16, code);
            Assert.Contains("/database switch is required", Run(out code, server, "/u:sa", "/p:x", "/rb:" + rulebase));
            Assert.Equal((int)ErrorCode.InvalidSwitch, code);
            // A second /database switch gives code 3, and a database the server lacks gives 16.
            // /output_name without a file output type gives InvalidSwitch.
            Assert.Contains("Only one database", RunOnSales(out code, "/database:Other"));
            Assert.Equal(3, code);
            Assert.Contains("The database Other was not found", Run(out code, server, "/d:Other", "/u:sa", "/p:x", "/rb:" + rulebase));
            Assert.Equal(16, code);
            Assert.Contains("cannot be given with console output", RunOnSales(out code, "/output_name:out.txt"));
            Assert.Equal((int)ErrorCode.InvalidSwitch, code);
        }
    }
}

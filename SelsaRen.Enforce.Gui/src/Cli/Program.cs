/*
 * Runs a rulebase against one SQL Server database or script from the command line and reports the
 * results to the console or to an HTML, XML or fix-SQL file. The base processor first gets the
 * switch set from CreateSwitches and later calls InitializeAndValidateOptions, which checks the
 * switches, derives the output fields and reports the defaults taken. Process then runs a fixed
 * pipeline: load the rulebase, connect, select the database, run the rules, export, and pick the
 * exit code. Every step works through the shared controller reached by dc, which holds the rules,
 * server, options and current resultset between steps.
 */
using SelsaRen.Common.Cli;
using SelsaRen.Common.Db;
using Database = SelsaRen.Enforce.SqlServer.Database;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Gui.Cli
{
    public class EnforceConsole : CliProcessor
    {
        /// <summary>
        /// Each read returns Model.Controller.Instance, so rules, server, options and the resultset
        /// set in one step are what the next step sees.
        /// </summary>
        private Model.Controller dc => Model.Controller.Instance;
        /// <summary>
        /// Typed switch set kept by CreateSwitches; the later steps read it instead of the
        /// base-class parameter.
        /// </summary>
        private EnforceSwitches cliSwitches;
        private CliOutputFormat outputFormat;
        /// <summary>
        /// Stays Default unless the OutputScope switch overrides it in InitializeSwitches;
        /// PostValidate rejects a scope of 0.
        /// </summary>
        private CliOutputScope outputScope = CliOutputScope.Default;
        /// <summary>
        /// Set in InitializeSwitches: the user's name for file formats, a default such as
        /// ".\\Report.html" otherwise, and empty for console output.
        /// </summary>
        private string outputName = string.Empty;
        private bool outputToFile;
        /// <summary>
        /// Filled by ProcessRules from GetResultItemsCount for the rules chosen to run.
        /// </summary>
        private int totalResultCount;
        public EnforceConsole()
        {
        }

        protected override CliSwitchCollection CreateSwitches()
        {
            // The typed collection is stored as well as returned, so cliSwitches is available to
            // every later step.
            cliSwitches = new EnforceSwitches();
            return cliSwitches;
        }

        protected override string AppOptionsAsString => Program.GetOptions(null, null);

        protected override string ProductSupportForum => "";

        protected override void InitializeAndValidateOptions(CliSwitchCollection switches)
        {
            // The order matters: PostValidate reads outputToFile, outputName and outputScope,
            // which InitializeSwitches sets, and OutputVerboseInfo prints defaults that
            // InitializeSwitches has already applied.
            EnforceSwitches enforceSwitches = (EnforceSwitches)switches;
            ValidateSwitches(enforceSwitches);
            InitializeSwitches(enforceSwitches);
            OutputVerboseInfo(enforceSwitches);
            PostValidate(enforceSwitches);
        }

        private void ValidateSwitches(EnforceSwitches enforceSwitches)
        {
            // Rulebase and Database are both required; later code reads Database.StringArray[0]
            // without further checks.
            if (!enforceSwitches.Rulebase.IsApplied)
                throw new CliException((int)ErrorCode.InvalidSwitch, CliStrings.ValidatingRulebaseMissing);

            if (!enforceSwitches.Database.IsApplied)
                throw new CliException((int)ErrorCode.InvalidSwitch, CliStrings.ValidatingDatabaseMissing);

            // The exclusive-or allows both credentials or neither. A username without a password,
            // or the reverse, is rejected.
            if (enforceSwitches.Username.IsApplied ^ enforceSwitches.Password.IsApplied)
                throw new CliException((int)ErrorCode.InvalidSwitch, string.Format(CliStrings.ValidatingSwitchXor, new object[]
                {
                    enforceSwitches.Username.FullName, enforceSwitches.Username.ShortName,
                    enforceSwitches.Password.FullName, enforceSwitches.Password.ShortName
                }));
        }

        private void InitializeSwitches(EnforceSwitches enforceSwitches)
        {
            if (enforceSwitches.OutputFormat.IsApplied)
                outputFormat = (CliOutputFormat)enforceSwitches.OutputFormat.Value;

            // Only the console format (CLI) writes to screen; every other format writes a file.
            // The default outputFormat is used when the switch is absent.
            outputToFile = outputFormat != CliOutputFormat.CLI;
            // A name given together with console output is not stored here; outputName stays empty
            // and PostValidate rejects that combination.
            if (outputToFile && enforceSwitches.OutputName.IsApplied)
            {
                outputName = (string)enforceSwitches.OutputName.Value;
            }
            else
            {
                // Default file names sit in the working directory. For example, XML with no
                // OutputName gives ".\\Export.xml", which GetCleanName later prints as
                // "Export.xml".
                switch (outputFormat)
                {
                    case CliOutputFormat.HTML:
                        outputName = ".\\Report.html";
                        break;
                    case CliOutputFormat.XML:
                        outputName = ".\\Export.xml";
                        break;
                    case CliOutputFormat.FIXSQL:
                        outputName = ".\\FixSQL.sql";
                        break;

                    default:
                        outputName = string.Empty;
                        break;
                }
            }

            if (enforceSwitches.OutputScope.IsApplied)
                outputScope = (CliOutputScope)enforceSwitches.OutputScope.Value;
        }

        private void OutputVerboseInfo(EnforceSwitches enforceSwitches)
        {
            WriteVerboseLine("---------------------------------------------------------");
            WriteVerboseLine(" ");
            // The separator lines are written before the Verbose test. The rest only lists which
            // switches fell back to defaults.
            if (!enforceSwitches.Verbose)
                return;

            if (!enforceSwitches.Server.IsApplied)
                WriteVerboseLine(CliStrings.VerboseInitServer);

            if (!enforceSwitches.Username.IsApplied)
            {
                WriteVerboseLine(CliStrings.VerboseInitWinAuth);
                WriteVerboseLine(" ");
            }

            if (!enforceSwitches.OutputFormat.IsApplied)
                WriteVerboseLine(CliStrings.VerboseInitOutputFormat);

            // Only an implicit file name is echoed, because a name the user typed needs no
            // reminder.
            if (outputToFile && !enforceSwitches.OutputName.IsApplied)
                WriteVerboseLine(string.Format(CliStrings.VerboseInitOutputName, GetCleanName(outputName)));

            if (!enforceSwitches.OutputScope.IsApplied)
                WriteVerboseLine(CliStrings.VerboseInitOutputScope);

            WriteVerboseLine(" ");
        }

        private void PostValidate(EnforceSwitches enforceSwitches)
        {
            // Only one database per run is accepted, even though the Database switch can carry
            // several names.
            if (enforceSwitches.Database.StringArray.Count() > 1)
                throw new CliException(3, CliStrings.ErrorMultipleDatabase);

            if (!outputToFile && enforceSwitches.OutputName.IsApplied)
                throw new CliException((int)ErrorCode.InvalidSwitch, CliStrings.ValidatingOutputNameAndConsole);

            // A scope of 0 sets none of the Errors, Failed, Passed or Ignored flags, so nothing
            // would be reported.
            if (outputScope == 0)
                throw new CliException(7, CliStrings.ValidatingOutputScopeIsNone);

            if (!File.Exists((string)cliSwitches.Rulebase.Value))
                throw new CliException(16, string.Format(CliStrings.ErrorRulebaseMissing, cliSwitches.Rulebase.Value));

            // Checked here so the run fails before any rules execute; ExportToFile checks again
            // just before writing.
            if (outputToFile && File.Exists(outputName) && !enforceSwitches.ForceOverwrite)
                throw new CliException(16, string.Format(CliStrings.ErrorFileExists, GetCleanName(outputName)));

            // File.Exists returns false for a null path, so when the Script switch is absent the
            // IsApplied test keeps this from throwing.
            if (!File.Exists((string)cliSwitches.Script.Value) && cliSwitches.Script.IsApplied)
                throw new CliException(16, string.Format(CliStrings.ErrorScriptMissing, cliSwitches.Script.Value));

            if (!Directory.Exists((string)cliSwitches.IgnoredRules.Value) && cliSwitches.IgnoredRules.IsApplied)
                throw new CliException(16, string.Format(CliStrings.ErrorIgnoreMissing, cliSwitches.IgnoredRules.Value));
        }

        /// <summary>
        /// The steps must run in this order. SelectDatabases needs dc.Server from ConnectToServer,
        /// and ProcessRules reads the first selected database. Export and the exit code both read
        /// the resultset that ProcessRules creates.
        /// </summary>
        protected override int Process()
        {
            LoadRulebase();
            ConnectToServer();
            SelectDatabases();
            ProcessRules();
            ExportResults();

            return GetEndResultCode();
        }

        private void LoadRulebase()
        {
            string rulebaseName = (string)cliSwitches.Rulebase.Value;

            try
            {
                // The CliException thrown inside the try is caught by the handler below as well,
                // and is rethrown with code 1 and the caught message.
                if (!dc.LoadProject(rulebaseName, false))
                    throw new CliException(1, CliStrings.ErrorRulebaseLoad);
            }
            catch (Exception ex)
            {
                throw new CliException(1, ex.Message);
            }

            // Rules named by RunChecked are switched on before the count check, so they can
            // satisfy it. With Runall the check is skipped, because every rule runs regardless of
            // its active flag.
            SetActiveRules();

            if (dc.Rules.ActiveRules.Count == 0 && !cliSwitches.Runall.IsApplied)
                throw new CliException(1, CliStrings.ErrorNoActiveRules);
        }

        private void ConnectToServer()
        {
            string[] dbNames = cliSwitches.Database.StringArray;
            WriteVerboseLine(CliStrings.VerboseProcConnect);
            // The third argument is true exactly when no username was given, which is the case
            // OutputVerboseInfo reports with VerboseInitWinAuth.
            CurrentSession session = new CurrentSession((string)cliSwitches.Server.Value, string.Empty,
                !cliSwitches.Username.IsApplied, (string)cliSwitches.Username.Value, (string)cliSwitches.Password.Value);

            // Reads dbNames[0]; ValidateSwitches makes the Database switch required.
            WriteVerboseLine("\t Connecting to [" + cliSwitches.Server.Value + "].[" + dbNames[0] + "]");
            dc.ConnectToServer(session);
            WriteVerboseLine("\t Connection successful");
            WriteVerboseLine(" ");
        }

        private void SelectDatabases()
        {
            if (!cliSwitches.Database.IsApplied)
                return;

            // Names match case-insensitively and without brackets, so the switch value "[Sales]"
            // selects a server database listed as "sales".
            foreach (Database database in dc.Server.Databases)
            {
                foreach (string dbName in (string[])cliSwitches.Database.Value)
                {
                    if (GetCleanDbName(dbName).Equals(GetCleanDbName(database.Name)))
                        database.Selected = true;
                }
            }

            // Both checks run after selection: the first stops with code 16 at the first requested
            // name with no match on the server, and the second needs the Selected list.
            CheckNotFoundDatabases();
            CheckNotDboMember();
        }

        private void CheckNotFoundDatabases()
        {
            foreach (string dbName in (string[])cliSwitches.Database.Value)
            {
                // The same cleaned-name comparison as SelectDatabases is used, so a name that
                // selected nothing is exactly one that fails here.
                if (dc.Server.Databases.Where(db =>
                    GetCleanDbName(dbName).Equals(GetCleanDbName(db.Name))).FirstOrDefault() == null)
                    throw new CliException(16, string.Format(CliStrings.ValidatingDbNotFound, dbName));
            }
        }

        private void CheckNotDboMember()
        {
            StringBuilder details = new StringBuilder();
            int countNotDboMembers = 0;

            // The inner scan repeats once per requested name. With the single name PostValidate
            // allows, each selected database is checked once.
            foreach (string dbName in (string[])cliSwitches.Database.Value)
            {
                foreach (Database database in dc.Server.Databases.Selected)
                {
                    bool isDbo = false;
                    try
                    {
                        // If reading DboLogin throws, the scan of the remaining selected databases
                        // for this name stops, and that database counts as neither dbo nor
                        // non-dbo.
                        isDbo = database.DboLogin;
                    }
                    catch
                    {
                        break;
                    }

                    if (!isDbo)
                    {
                        countNotDboMembers++;
                        if (details.Length > 0)
                            details.Append(", ");
                        details.AppendFormat("'{0}'", database.Name);
                    }
                }
            }

            if (details.Length > 0)
            {
                // Code 21 lists every non-dbo database in quotes. The "s" is passed for two or
                // more, for example "'A', 'B'" with a count of 2.
                throw new CliException(21, string.Format(CliStrings.ValidatingNotDBOMember
                    , countNotDboMembers < 2 ? string.Empty : "s", details.ToString()));
            }
        }

        private string GetCleanDbName(string dbName)
        {
            // Lower-cases the name and strips square brackets, so "[Sales]" becomes "sales"; null
            // or empty becomes an empty string.
            return !string.IsNullOrEmpty(dbName) ? dbName.ToLower().Replace("[", "").Replace("]", "") : string.Empty;
        }

        private void SelectAllDatabases(bool value)
        {
            foreach (Database db in dc.Server.Databases)
                db.Selected = value;
        }

        private void ReportIgnoreFile(string path)
        {
            // Builds folder + "\\" + first database name + ".xml". For example, folder "Ignores"
            // and database "Sales" give "Ignores\\Sales.xml". This method only reports whether
            // that file exists.
            path = path + "\\" + cliSwitches.Database.StringArray[0] + ".xml";
            if (File.Exists(path))
                WriteVerboseLine("Ignore file " + cliSwitches.Database.StringArray[0] + ".xml loaded");
            else
                WriteVerboseLine("Ignore file " + cliSwitches.Database.StringArray[0] + ".xml not found");
        }

        private void SetActiveRules()
        {
            // RunChecked holds rule IDs separated by dots. With prefix "SR", the value
            // "SR101.SR205" becomes "101.205", and rules 101 and 205 are activated.
            String checkedRuleIds = cliSwitches.RunChecked.StringValue ?? string.Empty;

            if (!string.IsNullOrEmpty(dc.Options.RulePrefix.RunningValue))
                checkedRuleIds = checkedRuleIds.Replace(dc.Options.RulePrefix.RunningValue, "");

            // With no IDs, the active flags stored in the rulebase are left unchanged.
            if (string.IsNullOrEmpty(checkedRuleIds))
                return;
            {
                // A piece that is not a number makes int.Parse throw FormatException. IDs with no
                // matching rule are skipped. Rules are only ever switched on here, never off.
                foreach (int ruleNum in checkedRuleIds.Split('.').Select(int.Parse).ToArray())
                {
                    for (int i = 0; i < dc.Rules.Count; i++)
                    {
                        // Only the first rule with a given ID is activated, because the loop
                        // breaks on the first match.
                        if (dc.Rules[i].ID == ruleNum)
                        {
                            dc.Rules[i].IsActive = true;
                            break;
                        }
                    }
                }
            }
        }

        private void ProcessRules()
        {
            WriteVerboseLine(CliStrings.VerboseProcCounting);

            List<EnforceRulePrincipal> rulesToRun = new List<EnforceRulePrincipal>();

            // Runall runs the whole rulebase; otherwise only rules flagged active, including those
            // set by SetActiveRules.
            foreach (EnforceRulePrincipal rule in cliSwitches.Runall.IsApplied ? dc.Rules : dc.Rules.ActiveRules)
            {
                rulesToRun.Add(rule);
            }

            // Without a script, the query text comes from the first selected database, the one
            // the required Database switch names.
            if (cliSwitches.Script.IsApplied)
                dc.Server.OpenSqlScript((string)cliSwitches.Script.Value);
            else
                dc.Server.OpenQueryText(dc.Server.Databases.Selected[0].rawScript);

            totalResultCount = dc.GetResultItemsCount(rulesToRun);

            // Without the IgnoredRules switch, the ignore folder is the directory of the running
            // executable.
            dc.Options.IgnoredRulesFolder.RunningValue = cliSwitches.IgnoredRules.IsApplied ? cliSwitches.IgnoredRules.StringValue : Path.GetDirectoryName(Application.ExecutablePath);
            ReportIgnoreFile(dc.Options.IgnoredRulesFolder.RunningValue);

            int ruleCount = rulesToRun.Count;
            if (ruleCount == 1)
                WriteVerboseLine(string.Format(CliStrings.VerboseProcRunningRule, rulesToRun[0].Name));
            else
                WriteVerboseLine(string.Format(cliSwitches.Runall.IsApplied ? CliStrings.VerboseProcRunningRulesAll
                    : CliStrings.VerboseProcRunningRules, ruleCount.ToString()));

            // The handler is attached only for the duration of RunRules, so progress lines appear
            // only while rules run.
            dc.OnBeforeRunRule += dc_OnBeforeRunRule;
            SetActiveOutputScope();
            // A fresh resultset is created before the run. CurrentResultset, used by
            // ComputeStatistics, both export paths and GetEndResultCode, refers to the results of
            // this run.
            dc.AddNewResultset(0);

            dc.RunRules(dc.SeparateMulties(rulesToRun));
            dc.CurrentResultset.ComputeStatistics();

            dc.OnBeforeRunRule -= dc_OnBeforeRunRule;
            WriteVerboseLine(" ");
            WriteVerboseLine("Rule execution was finished successfully");
            // The carriage returns with a line of spaces overwrite whatever progress text is on
            // the current console line and return the cursor to its start.
            WriteVerbose(string.Format("\r{0}\r", string.Empty.PadRight(CliSwitch.ConsoleWidth - 1)));
        }

        private void SetActiveOutputScope()
        {
            // Fix-SQL output always covers failed results only, whatever scope was requested.
            if (outputFormat == CliOutputFormat.FIXSQL)
            {
                dc.Options.DisplayResultErrors.RunningValue = false;
                dc.Options.DisplayResultFailed.RunningValue = true;
                dc.Options.DisplayResultPassed.RunningValue = false;
                dc.Options.DisplayResultIgnored.RunningValue = false;
            }
            else
            {
                // Each flag is on when its bit is in the scope mask. For example, Errors|Failed
                // turns on errors and failed and turns off passed and ignored.
                dc.Options.DisplayResultErrors.RunningValue = (outputScope & CliOutputScope.Errors) == CliOutputScope.Errors;
                dc.Options.DisplayResultFailed.RunningValue = (outputScope & CliOutputScope.Failed) == CliOutputScope.Failed;
                dc.Options.DisplayResultPassed.RunningValue = (outputScope & CliOutputScope.Passed) == CliOutputScope.Passed;
                dc.Options.DisplayResultIgnored.RunningValue = (outputScope & CliOutputScope.Ignored) == CliOutputScope.Ignored;
            }
        }

        void dc_OnBeforeRunRule(object sender, ResultsetItemEventArgs e)
        {
            if (!cliSwitches.Verbose)
                return;

            string verboseText = string.Empty;
            // A null item prints an empty line. An item without a SQL object prints only the rule
            // name.
            if (e.Item != null)
            {
                verboseText = string.Format("Processing Rule: {0}", e.Item.Rule.Name);
                if (e.Item.SqlObject != null)
                    verboseText = string.Format("{0}, Object: {1}", verboseText, e.Item.GridDisplayName);
            }
            WriteVerboseLine(verboseText);
        }

        private void ExportResults()
        {
            if (outputToFile)
            {
                string verbose = string.Empty;
                // Picks the progress message for the file format. ExportToFile writes the file and
                // reports success.
                switch (outputFormat)
                {
                    case CliOutputFormat.HTML:
                        verbose = CliStrings.VerboseExportHtml;
                        break;
                    case CliOutputFormat.XML:
                        verbose = CliStrings.VerboseExportXml;
                        break;
                    case CliOutputFormat.FIXSQL:
                        verbose = CliStrings.VerboseExportFixSql;
                        break;
                }

                WriteVerboseLine(string.Format(verbose, GetCleanName(outputName)));
                ExportToFile();
            }
            else
                ExportToConsole();
        }

        private IList<ResultsetItem> GetItemsForExport()
        {
            // Copies the current resultset into a list, so each console section filters the same
            // items.
            List<ResultsetItem> items = new List<ResultsetItem>();
            foreach (ResultsetItem item in dc.CurrentResultset)
                items.Add(item);
            return items;
        }

        private void ExportToFile()
        {
            // Checked again just before writing, so a file that appeared after PostValidate is
            // still not overwritten without ForceOverwrite.
            if (File.Exists(outputName) && !cliSwitches.ForceOverwrite)
                throw new CliException(16, string.Format(CliStrings.ErrorFileExists, GetCleanName(outputName)));

            bool result = true;
            try
            {
                switch (outputFormat)
                {
                    case CliOutputFormat.HTML:
                        // The HTML report is set to include all results. The display flags set by
                        // SetActiveOutputScope still apply.
                        dc.Options.HtmlReport.RunningValue.FilterSelection = true;
                        dc.Options.HtmlReport.RunningValue.SelectionAll = true;

                        dc.ExportResultsetToHTML(dc.CurrentResultsetID, GetItemsForExport(), outputName);
                        break;

                    case CliOutputFormat.XML:
                        dc.ExportResultsetToXML(dc.CurrentResultsetID, GetItemsForExport(), outputName);
                        break;

                    case CliOutputFormat.FIXSQL:
                        // Fix-SQL export returns false when no fix script is written, which
                        // selects the VerboseExportFixSqlNA message below.
                        result = dc.ExportResultsetToFixSQL(GetItemsForExport(), outputName);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while writing the export becomes code 16 and keeps the underlying
                // message.
                throw new CliException(16, ex.Message);
            }

            string verbose = string.Empty;
            switch (outputFormat)
            {
                case CliOutputFormat.HTML:
                    verbose = CliStrings.VerboseExportSuccessReport;
                    break;
                case CliOutputFormat.XML:
                    verbose = CliStrings.VerboseExportSuccessExport;
                    break;
                case CliOutputFormat.FIXSQL:
                    verbose = result ? CliStrings.VerboseExportSuccessExport : CliStrings.VerboseExportFixSqlNA;
                    break;
            }

            WriteVerboseLine(string.Format(verbose, GetCleanName(outputName)));
        }

        private void ExportToConsole()
        {
            // Console results are printed only in verbose mode. Without Verbose, a console run
            // shows no result table; only the exit code reflects the outcome.
            if (!cliSwitches.Verbose)
                return;

            IList<ResultsetItem> outputItems = GetItemsForExport();

            ExportToConsoleSummary();
            // The null database name lists server-level rules first. Each database's summary and
            // rows follow.
            ExportToConsoleResultset(outputItems, null);

            foreach (Database db in dc.CurrentResultset.GetDatabases())
                ExportToConsoleDatabase(outputItems, db.Name);
        }

        private void ExportToConsoleSummary()
        {
            int lineWidth = CliSwitch.ConsoleWidth - 1;
            Resultset results = dc.CurrentResultset;
            var text = new StringBuilder();
            var databases = results.GetDatabases();
            if (databases.Count > 0)
            {
                text.AppendLine();
                if (!cliSwitches.Script.IsApplied)
                {
                    text.AppendLine("Database Summary");
                    // Pads the header to the line width and then cuts it to lineWidth - 1
                    // characters, so it fits the console without wrapping.
                    text.AppendLine("Database Name             Violations     Impact         Verdict".PadRight(lineWidth).Remove(lineWidth - 1));
                    text.AppendLine(string.Empty.PadRight(lineWidth, '-'));
                }
                else
                {
                    text.AppendLine("Script Summary");
                    text.AppendLine("Script Name             Violations     Impact         Verdict".PadRight(lineWidth).Remove(lineWidth - 1));
                    text.AppendLine(string.Empty.PadRight(lineWidth, '-'));
                }
            
                foreach (Database db in databases)
                {
                    if (!cliSwitches.Script.IsApplied)
                    {
                        text.Append(GetTableWord(db.Name, 26));
                    }
                    else
                    {
                        // In a script run, each row shows the script's file name instead of the
                        // database name.
                        text.Append(GetTableWord(Path.GetFileName(cliSwitches.Script.Value.ToString()), 26));
                    }

                    text.Append(GetTableWord(results.GetNumberOfViolationsByDatabase(db.Name).ToString("N0"), 15));
                    text.Append(GetTableWord(results.GetImpactScoreByDatabase(db.Name).ToString("N0"), 15));
                    // Columns of 26, 15 and 15 characters precede the verdict column, which is
                    // lineWidth - 55 wide. For example, console width 80 gives lineWidth 79 and a
                    // verdict column of 24.
                    text.AppendLine(GetTableWord(results.GetRunResultByDatabase(db.Name), lineWidth - 55));
                }
            }

            text.AppendLine();
            text.AppendLine(" ");
            text.AppendLine("Session Review Summary");
            text.AppendLine(string.Empty.PadRight(lineWidth / 2, '-'));
            // The elapsed value is divided by 10,000 to print in the milliseconds the label
            // states. For example, 25,000,000 prints as 2,500.
            text.AppendLine($"Review Duration (ms):\t\t{(results.GetTimeElapsed() / 10000D).ToString("N0")}");
            text.AppendLine($"Rules Processed:\t\t{results.Rules.Count.ToString("N0")}");
            text.AppendLine($"SQL Objects Reviewed:\t\t{results.SqlObjects.Count.ToString("N0")}");
            text.AppendLine($"Violations:\t\t\t{results.ViolationCount.ToString("N0")}");
            text.AppendLine($"Errors:\t\t\t\t{results.ErrorCount.ToString("N0")}");
            text.AppendLine(" ");

            WriteVerboseLine(text.ToString());
        }

        private void ExportToConsoleResultset(IList<ResultsetItem> outputItems, string databaseName)
        {
            int lineWidth = CliSwitch.ConsoleWidth - 1;
            Resultset results = dc.CurrentResultset;
            StringBuilder text = new StringBuilder();

            int countOutputRows = 0;
            // Any run on a script gets the "Script Details" header; a database run's call without a
            // database name lists the server's rules.
            if (!string.IsNullOrEmpty(databaseName) && !cliSwitches.Script.IsApplied)
                text.AppendLine(string.Format("{0} Database Details:", databaseName));
            else if (cliSwitches.Script.IsApplied)
                text.AppendLine(string.Format("Script Details {0}:", Path.GetFileName(cliSwitches.Script.StringValue)));
            else
                text.AppendLine(string.Format("{0} Server Details:", results.Server.Name));

            text.AppendLine(" ");
            text.AppendLine("ID  Status Category Severity Obj.Type Obj.Name Owner Impact Rule Name".PadRight(lineWidth).Remove(lineWidth - 1));
            text.AppendLine(string.Empty.PadRight(lineWidth + 40, '-'));
            uint impact = 0;
            foreach (ResultsetItem item in outputItems)
            {
                // With a null name, only server-related rules are listed. With a name, only
                // non-server rules whose item belongs to that database are listed. Each item
                // therefore lands in at most one section.
                if (databaseName == null && item.Rule.IsServerRelated()
                    || databaseName != null && !item.Rule.IsServerRelated() && item.Database != null && databaseName.Equals(item.Database.Name))
                {
                    text.Append(GetTableWord(item.Rule.ID.ToString(), 4));
                    text.Append(GetTableWord(item.EvalResult.ToString(), 7));
                    text.Append(GetTableWord(item.Rule.CategoryName, 9));
                    text.Append(GetTableWord(item.Severity.Name, 9));
                    text.Append(GetTableWord(item.Rule.ObjectType.Name, 9));
                    text.Append(GetTableWord(item.GridDisplayName, 9));
                    text.Append(GetTableWord(item.Owner, 6));
                    text.Append(GetTableWord(item.Impact > 0 ? item.Impact.ToString() : string.Empty, 7));
                    text.Append(GetTableWord(item.Rule.Name, lineWidth));
                    text.AppendLine();
                   
                    // Impact is summed only over the rows printed, giving the per-section total
                    // written after the table.
                    impact += item.Impact;
                    countOutputRows++;
                }
            }
            text.AppendLine(string.Empty.PadRight(lineWidth + 40, '-'));
            // "Total" is padded to 53 characters so the sum lines up roughly under the Impact
            // column.
            text.Append(GetTableWord($"{"Total".PadRight(53)}{impact.ToString("N0")}", lineWidth - 1));

            // A section with no matching rows prints nothing at all, including its header.
            if (countOutputRows > 0)
                WriteVerboseLine(text.ToString());
        }

        private void ExportToConsoleDatabase(IList<ResultsetItem> outputItems, string databaseName)
        {
            int lineWidth = CliSwitch.ConsoleWidth - 1;
            Resultset results = dc.CurrentResultset;
            var text = new StringBuilder();
            text.AppendLine();
            text.AppendLine(string.Format("{0} Server Review Summary", results.Server.Name));
            text.AppendLine(string.Empty.PadRight(lineWidth / 2, '-'));
            // Per-database counts and verdict, followed by that database's row table from
            // ExportToConsoleResultset.
            text.AppendLine($"Rules Processed:\t\t{results.GetNumberOfProcessedRulesByDatabase(databaseName).ToString("N0")}");
            text.AppendLine($"SQL Objects Reviewed:\t\t{results.GetNumberOfReviewedObjectsByDatabase(databaseName).ToString("N0")}");
            text.AppendLine($"Violations:\t\t\t{results.GetNumberOfViolationsByDatabase(databaseName).ToString("N0")}");
            text.AppendLine($"Errors:\t\t\t\t{results.GetNumberOfErrorsByDatabase(databaseName).ToString("N0")}");
            text.AppendLine($"Impact Score:\t\t\t{results.GetImpactScoreByDatabase(databaseName).ToString("N0")}");
            text.AppendLine($"Verdict:\t\t\t{results.GetRunResultByDatabase(databaseName)}");
            WriteVerboseLine(text.ToString());
            WriteVerboseLine(" ");
            ExportToConsoleResultset(outputItems, databaseName);
        }

        private string GetCleanName(string fileName)
        {
            // Strips a leading ".\\" for display, so ".\\Report.html" prints as "Report.html";
            // other names are unchanged.
            return fileName.StartsWith(".\\") ? fileName.Substring(2, fileName.Length - 2) : fileName;
        }

        private string GetTableWord(string text, int length)
        {
            // The minimum of 2 keeps Remove(columnLength - 1) from getting a negative or
            // zero-width start.
            int columnLength = length < 2 ? 2 : length;
            // Fits text to a fixed column with one trailing space. For example, "Database" with
            // length 5 pads to itself, is cut to "Data", and is padded back to "Data ". "ID" with
            // length 4 becomes "ID  ".
            return text.PadRight(columnLength).Remove(columnLength - 1).PadRight(columnLength);
        }

        private int GetEndResultCode()
        {
            var results = dc.CurrentResultset;
            var databases = results.GetDatabases();
            // With no databases in the resultset, the run counts as passed and returns 0.
            if (databases.Count == 0)
                return 0;

            int countPassed = 0;
            int countContinueOrFail = 0;

            foreach (Database database in databases)
            {
                // Success counts as passed. Continue and every other verdict count together.
                RunResultScope runScope = results.GetDatabaseVerdict(database.Name);
                switch (runScope)
                {
                    case RunResultScope.Success:
                        countPassed++;
                        break;
                    case RunResultScope.Continue:
                    default:
                        countContinueOrFail++;
                        break;
                }
            }

            // One passing database is enough for exit code 0. For example, one Success and one
            // Continue verdict return 0, and 102 is returned only when no database passed.
            if (countPassed > 0)
                return 0;

            return 102;
        }
    }
}

/*
 * Runs database rules and builds their reports through one shared controller object. A run starts
 * with a counting pass (GetResultItemsCount) that sets State to Running, writes the trace-log
 * header, reports running totals and stores each rule's object count. RunRules then walks the
 * selected database objects and loaded script statements for each rule, compiles each condition
 * once through a per-language script host, executes it, and turns the outcome into resultset
 * items, per-database counters and log entries before writing the log footer. Stop sets State to
 * Idle, and the loops check for that. Results live in Resultsets keyed by ID, and
 * CurrentResultsetID picks the one that runs write to; the export methods render a resultset as
 * XML, a fix-up SQL script or an HTML report built from text templates, while the remaining
 * members edit the rulebase, load projects, connect to a server and raise events for listeners.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using System.Text;
using System.Xml;
using SelsaRen.Common.Db;
using SelsaRen.Common.Shared;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Model.Properties;
using SelsaRen.Enforce.ScriptingHost;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using SelsaRen.Enforce.SqlServer.Broker;
using SelsaRen.Enforce.SqlScript;
using RunResult = SelsaRen.Enforce.SqlMetaData.RunResultScope;
using Type = System.Type;
using System.IO;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Reached through Instance, which creates the single object on first use; the nested report
    /// statistics classes near the end read severities, categories and object types back through
    /// that same Instance.
    /// </summary>
    public sealed class Controller
    {
        /// <summary>
        /// Idle is both the resting state and the stop signal: Stop sets it, and the counting loops
        /// and RunRuleVsObject check for it to end early. While Running, the CurrentRule and
        /// CurrentResultsetItem setters raise no selection events, so a run does not report every
        /// intermediate item as a selection change.
        /// </summary>
        public enum EngineState
        {
            Idle,
            Running,
            Paused
        }

        public enum RunStageScope
        {
            ScanBegin,
            ScanEnd,
            Begin,
            End
        }

        /// <summary>
        /// Every event is raised synchronously on the thread doing the work, with this controller
        /// as sender, after checking for at least one subscriber.
        /// </summary>
        public event EventHandler OnOptionsChanged;
        public event EventHandler<ResultsetItemEventArgs> OnResultsetItem;
        /// <summary>
        /// Carries the running total and the rule being counted from both counting passes, so a
        /// listener can size a progress display before RunRules starts.
        /// </summary>
        public event EventHandler<ResultsetItemScanEventArgs> OnResultsetCountChanged;
        /// <summary>
        /// Raised after every connection attempt, with the new server on success and with null when
        /// the connection failed.
        /// </summary>
        public event EventHandler<ServerEventArgs> OnServerChanged;
        /// <summary>
        /// Raised by the State setter only when the value actually changes.
        /// </summary>
        public event EventHandler<ControllerStateEventArgs> OnControllerStateChanged;
        public event EventHandler<SqlDbObjectEventArgs> OnCurrentContext;
        public event EventHandler OnCategoryChanged;
        public event EventHandler OnSeverityChanged;
        public event EventHandler<EnforceRuleEventArgs> OnEnforceRule;
        public event EventHandler<EnforceRuleEventArgs> OnEnforceRuleConditionEdit;
        /// <summary>
        /// Raised once per rule and object pair with the fresh Pass item before the condition runs;
        /// OnAfterRunRule follows with either the single final item or, when the condition reported
        /// sub-object results, one call per sub-object item.
        /// </summary>
        public event EventHandler<ResultsetItemEventArgs> OnBeforeRunRule;
        public event EventHandler<ResultsetItemEventArgs> OnAfterRunRule;
        public event EventHandler OnProjectChanged;

        #region === Local stuffs ===

        #region --- Local variables ---

        private string logFilename = string.Empty;
        /// <summary>
        /// Collects the items produced by OnPass and OnViolate during one rule and object
        /// evaluation. RunRuleVsObject clears it at entry, and a non-empty list means the
        /// sub-object items replace the object's own single item as the record of that evaluation.
        /// </summary>
        private List<ResultsetItem> m_localResultSet = new List<ResultsetItem>();
        private string loggerFile = string.Empty;

        /// <summary>
        /// Marks a severity or category that has not been saved yet, since Update treats an ID
        /// equal to this value as new. It is also the starting value of CurrentResultsetID.
        /// </summary>
        public const int NEW_ID = -1;

        /// <summary>
        /// Chooses which entry of Resultsets is CurrentResultset. AddNewResultset sets it, and
        /// while it names no stored resultset CurrentResultset returns null.
        /// </summary>
        public int CurrentResultsetID = NEW_ID;
        private string connectionString = string.Empty;

        // resultset history
        readonly Dictionary<int, Resultset> resultsets = new Dictionary<int, Resultset>();

        /// <summary>
        /// Set to the rule under evaluation at the start of RunRuleVsObject, and also each time
        /// CurrentRule is assigned.
        /// </summary>
        private EnforceRulePrincipal currentExceptionRule;
        private Options options;
        private static Controller instance;
        private EnforceRulePrincipal currentRule;
        private ResultsetItem currentResultsetItem;
        /// <summary>
        /// The host the run loops choose per rule through GetScriptHost(rule). RunRuleVsObject
        /// compiles with whatever this field holds, so it has to be set before that call. RunRules
        /// clears it at start and end, and it is also cleared on connect and when the project
        /// changes.
        /// </summary>
        private ScriptHost scriptHost;
        /// <summary>
        /// One cached host per language, created on the first request by
        /// GetScriptHost(ConditionLanguage) and reused after that.
        /// </summary>
        private ScriptHost scriptHostVB;
        private ScriptHost scriptHostCSharp;
        private EnforceProject project;
        /// <summary>
        /// Null until PostConnectToServer succeeds, and null again after Initialize,
        /// PreConnectToServer or a failed connection; ConnectionString reads empty while it is
        /// null.
        /// </summary>
        private SelsaRen.Enforce.SqlServer.Server server;
        /// <summary>
        /// Backing field for State. Writes go through State so that OnControllerStateChanged fires.
        /// </summary>
        private EngineState state;

        #endregion

        #region --- Local functions ---

        /// <summary>
        /// m_curRule, m_curObject, m_curItemDatabase, m_curStart and m_curLogEntries hold the
        /// context of the evaluation in progress. RunRuleVsObject sets them because OnPass and
        /// OnViolate are called from inside the compiled condition and receive no rule or object
        /// arguments of their own.
        /// </summary>
        private EnforceRulePrincipal m_curRule;
        private IRuledObjectBase m_curObject;
        /// <summary>
        /// Tick count at which the current timing slice began. GetElapsedTime advances it, so each
        /// sub-object result is timed from the previous report rather than from the start of the
        /// evaluation.
        /// </summary>
        private ulong m_curStart;
        private SelsaRen.Enforce.SqlServer.Database m_curItemDatabase;
        private StringCollection m_curLogEntries;
        /// <summary>
        /// Run totals reset by RunRules and advanced for each violation (count, plus the rule's
        /// Impact for the score) and for each error. They are unsigned, so they count up from zero
        /// and never go negative.
        /// </summary>
        private uint curRunErrorCount;
        private uint curRunViolationsCount;
        private uint curRunImpactScore;
        /// <summary>
        /// Separator appended after each logged rule and object entry, while the double line frames
        /// the run header and footer.
        /// </summary>
        private const string LOG_SINGLE_LINE = "-----------------------------------------------------------------------------------";
        private const string LOG_DOUBLE_LINE = "===================================================================================";
        /// <summary>
        /// Prepended to every rule condition before it is compiled. With FMTONLY ON, SQL Server
        /// returns only column metadata on that connection and processes no rows. The C# form ends
        /// with a semicolon and the VB form with a line break, to match each language's syntax.
        /// </summary>
        private const string SafeDataManipulationC = "ConnectionExtensions.Execute(Enforce.Server.Connection,\"SET FMTONLY ON\");";
        private const string SafeDataManipulationVB = "ConnectionExtensions.Execute(Enforce.Server.Connection,\"SET FMTONLY ON\")\n";
        /// <summary>
        /// Upper limit on the trimmed rule name in the rule Update: a name of exactly 64 characters
        /// is accepted, and 65 is rejected with a validation error.
        /// </summary>
        private const int MAX_RULE_NAME_LENGTH = 64;
        /// <summary>
        /// Created on first access by the Logger property; the counting pass calls Initialize on it
        /// at the start of each run.
        /// </summary>
        private Logger logger;

        #endregion

        #region --- Log helpers ---

        /// <summary>
        /// Initializes the logger with the running log folder and file-name template, then writes
        /// the run header in one AppendInfo call: the title (left out for add-in projects), start
        /// time, rulebase file and version, rule count, server, the selected databases and the
        /// logging options. It is called from GetResultItemsCountOnServer, so the header comes from
        /// the counting pass, while EndLogging writes the footer at the end of RunRules.
        /// </summary>
        private void BeginLogging(int theRulesCount)
        {
            Logger.Initialize(Options.LogFolder.RunningValue, Options.LogFilenameTemplate.RunningValue);

            StringCollection entries = new StringCollection();
            entries.Add(LOG_DOUBLE_LINE);
            if (!Project.IsAddin)
                entries.Add("TRACE LOG for '" + Project.Name + "' BEGIN");
            entries.Add("");
            entries.Add("START TIME........: " + DateTime.Now.ToString());
            entries.Add("RULEBASE FILE.....: " + Project.FileName);
            // Only Major, Minor and Revision are printed, joined with dots, so any Build component
            // of the version does not appear in the log.
            entries.Add("RULEBASE VERSION..: " + Project.Version.Major.ToString() + "." + Project.Version.Minor.ToString() + "." + Project.Version.Revision.ToString());
            entries.Add("RULES EXECUTED....: " + theRulesCount.ToString());
            entries.Add("SERVER............: " + Server.Name);
            // Only the first selected database gets the DATABASES label; each further database is
            // indented by the same width so the names line up in one column under it.
            bool firstDbWritten = false;
            foreach (SelsaRen.Enforce.SqlServer.Database db in Server.Databases.Selected)
                if (!firstDbWritten)
                {
                    firstDbWritten = true;
                    entries.Add("DATABASES.........: " + db.Name);
                }
                else
                    entries.Add("                    " + db.Name);
            entries.Add("LOGGING OPTIONS...:");
            entries.Add("  Filter..............................: " + Options.LogFilterType.RunningValue.ToString());
            entries.Add("  File mode...........................: " + Options.LogOperationType.RunningValue.ToString());
            entries.Add("  Delete trace files before processing: " + Options.LogDeleteLogsBeforeRun.RunningValue.ToString());
            entries.Add(LOG_DOUBLE_LINE);
            Logger.AppendInfo(entries);
        }

        /// <summary>
        /// Recomputes the current resultset's statistics before reading ErrorCount, so the footer
        /// reflects the items added during the run. The rules and objects processed are the sizes
        /// of the resultset's Rules and SqlObjects collections.
        /// </summary>
        private void EndLogging()
        {
            StringCollection entries = new StringCollection();
            CurrentResultset.ComputeStatistics();
            if (!Project.IsAddin)
                entries.Add("TRACE LOG for '" + Project.Name + "' END");
            entries.Add("");
            entries.Add("FINISH TIME........: " + DateTime.Now.ToString());
            entries.Add("ERRORS.............: " + CurrentResultset.ErrorCount);
            entries.Add("RULES PROCESSED....: " + CurrentResultset.Rules.Count);
            entries.Add("OBJECTS PROCESSED..: " + CurrentResultset.SqlObjects.Count);
            entries.Add(LOG_DOUBLE_LINE);
            Logger.AppendInfo(entries);
        }

        public void DeleteLogFiles()
        {
            Logger.DeleteLogFiles();
        }

        #endregion

        #region --- Statistics ---

		public void ExportResultsetToXML(int aResultsetID, IList<ResultsetItem> items, string aFileName)
        {
            ExportResultsetToXML(aResultsetID, items, aFileName, ResultsetExportFlags.All);
        }

        public void ExportResultsetToXML(int aResultsetID, IList<ResultsetItem> items, string aFileName, ResultsetExportFlags exportFlags)
        {
			// Uses the dictionary indexer, so an ID with no resultset throws KeyNotFoundException.
			// XmlDocument.Save replaces any existing file with that name.
			Resultset rs = Resultsets[aResultsetID];
			XmlDocument xmlDoc = rs.ExportToXML(items, exportFlags);
			xmlDoc.Save(aFileName);
		}


		public bool ExportResultsetToFixSQL(IList<ResultsetItem> items, string aFileName)
        {
            return ExportResultsetToFixSQL(items, aFileName, true);
        }

        /// <summary>
        /// Returns false and writes nothing when no item carries fix SQL, because GetFixSQLScript
        /// then returns an empty string; otherwise the script is written as UTF-16. The list is
        /// cast to List&lt;ResultsetItem&gt;, so callers must pass that concrete type, and
        /// GetFixSQLScript sorts it in place.
        /// </summary>
        public bool ExportResultsetToFixSQL(IList<ResultsetItem> items, string aFileName, bool includeTransactions)
        {
            string script = GetFixSQLScript((List<ResultsetItem>)items, aFileName, includeTransactions);
            if (string.IsNullOrEmpty(script)) return false;
            WriteFileUnicodeString(aFileName, script);
            return true;
        }

	    /// <summary>
	    /// Overwrites the file, since append is false, with the text encoded as UTF-16
	    /// little-endian. StreamWriter writes that encoding's byte-order mark at the start.
	    /// </summary>
	    public static void WriteFileUnicodeString(string fileName, string str)
		{
			using(StreamWriter stream = new StreamWriter(fileName, false, Encoding.Unicode))
			{
				stream.Write(str);
			}
		}

		/// <summary>
		/// A GO batch separator on its own line followed by a blank line. GO is read by SQL Server
		/// client tools rather than by the server, so each USE statement, fix and error check
		/// becomes its own batch when a tool that recognizes GO runs the script.
		/// </summary>
		public static string SqlDelimiter
		{
			get { return Environment.NewLine + "GO" + Environment.NewLine + Environment.NewLine; }
		}

        /// <summary>
        /// Builds a fix-up script from the items' FixSQL text: a comment header, session SET
        /// options, then each item's fix as its own batch, with a USE statement whenever the
        /// database changes. The items are first sorted in place by database, so items of the same
        /// database sit together and share one USE. With includeTransactions the whole script runs
        /// in one transaction, with a check after each fix. The method returns an empty string when
        /// no item carries FixSQL, even though the header text was already built.
        /// </summary>
        private string GetFixSQLScript(List<ResultsetItem> items, string aFileName, bool includeTransactions)
        {
			Controller ctrl = Controller.Instance;
            items.Sort(Resultset.CompareItemsByDatabase);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("/* ------------------------------------------------------------\n");
            sb.AppendFormat("   FILE:           {0}\n", aFileName);
            sb.AppendFormat("   DESCRIPTION:    FixSQL script for rulebase \"{0}\" on server {1}\n", ctrl.Project.Name, ctrl.CurrentResultset.Server.Name);
            sb.AppendFormat("   DATABASES:\n");
            foreach (SelsaRen.Enforce.SqlServer.Database db in ctrl.CurrentResultset.GetDatabases(ctrl.CurrentResultset))
                sb.AppendFormat("      {0}\n", db.Name);
            sb.AppendLine();
            sb.AppendFormat("   NOTES:          Prior to execution you should back up the databases!\n");
            sb.AppendFormat("                   SelsaRen is not responsible for lost data or any other\n");
            sb.AppendFormat("                   damage/loss that may occur through use of this product.\n\n");
            sb.AppendFormat("   AUTHOR:         {0}\n", ctrl.Rulebase.AuthorName);
            sb.AppendFormat("   COMPANY:        {0}\n", ctrl.Rulebase.AuthorCompany);
            sb.AppendFormat("   DATE:           {0}\n", DateTime.Now.ToString());
            sb.AppendFormat("   LEGAL:          {0}\n", ctrl.Rulebase.AuthorLegal);
            sb.AppendFormat("   ------------------------------------------------------------ */\n\n");
            // Session settings are applied once at the top. XACT_ABORT ON makes a run-time error
            // roll back the open transaction, and NOEXEC OFF clears any NOEXEC ON left in the
            // session from an earlier script.
            sb.AppendLine("SET NOEXEC OFF");
            sb.AppendLine("SET ANSI_WARNINGS ON");
            sb.AppendLine("SET XACT_ABORT ON");
            sb.AppendLine("SET IMPLICIT_TRANSACTIONS OFF");
            sb.AppendLine("SET ARITHABORT ON");
            sb.AppendLine("SET NOCOUNT ON");
            sb.AppendLine("SET QUOTED_IDENTIFIER ON");
            sb.AppendLine("SET NUMERIC_ROUNDABORT OFF");
            sb.AppendLine("SET CONCAT_NULL_YIELDS_NULL ON");
            sb.AppendLine("SET ANSI_NULLS ON");
            // Append rather than AppendLine, because SqlDelimiter begins with its own line break.
            sb.Append("SET ANSI_PADDING ON");
            sb.Append(SqlDelimiter);
            if (includeTransactions)
            {
                sb.Append("BEGIN TRANSACTION");
                sb.Append(SqlDelimiter);
            }
            // Starts empty so the first item with a database name always gets a USE. Items without
            // a database run in whichever database the previous USE selected.
            string lastDatabase = string.Empty;
            bool anyItems = false;
            foreach (ResultsetItem item in items)
            {
                // Items with no fix text add nothing to the script and do not set anyItems.
                if (string.IsNullOrEmpty(item.FixSQL)) continue;
                anyItems = true;
                if (item.Database != null && !string.IsNullOrEmpty(item.Database.Name))
                {
                    if (!item.Database.Name.Equals(lastDatabase))
                    {
                        lastDatabase = item.Database.Name;
                        // Closing brackets are doubled for bracket quoting, so a database named
                        // a]b becomes USE [a]]b].
                        sb.AppendFormat("USE [{0}]", lastDatabase.Replace("]", "]]"));
                        sb.Append(SqlDelimiter);
                    }
                }
                sb.Append(item.FixSQL);
                sb.Append(SqlDelimiter);
                if (includeTransactions)
                {
                    // Runs after every fix batch. If the batch raised an error, or the transaction
                    // is already gone (XACT_ABORT can roll it back), any open transaction is
                    // rolled back and NOEXEC ON makes the server compile but not execute the later
                    // batches, so no later fix runs outside the transaction.
                    sb.Append("IF @@ERROR<>0 OR @@TRANCOUNT=0 BEGIN IF @@TRANCOUNT>0 ROLLBACK SET NOEXEC ON END");
                    sb.Append(SqlDelimiter);
                }
            }

            if (includeTransactions)
            {
                // Commits only when a transaction is still open; the closing NOEXEC OFF restores
                // normal execution for the session in either case.
                sb.AppendLine("IF @@TRANCOUNT>0");
                sb.Append("COMMIT");
                sb.Append(SqlDelimiter);
                sb.AppendLine("SET NOEXEC OFF");
            }

            // Checked only after the whole text is built, so a script that would hold nothing but
            // the header and settings is thrown away and the caller writes no file.
            if (!anyItems) return string.Empty;

            return sb.ToString();
        }

        /// <summary>
        /// Returns a new dictionary whose keys are inserted from highest to lowest severity Impact,
        /// so impacts 10, 50 and 5 are inserted as 50, 10, 5. The report builders enumerate the
        /// result to lay out one column per severity in that order. Severities with equal Impact
        /// keep no fixed relative order, because List.Sort is not stable.
        /// </summary>
        private Dictionary<SeverityModel, ViolationCountImpactPair> SortBySeverityImpact(
            Dictionary<SeverityModel, ViolationCountImpactPair> input)
        {
            Dictionary<SeverityModel, ViolationCountImpactPair> returnValue =
                new Dictionary<SeverityModel, ViolationCountImpactPair>();
            List<SeverityModel> sortedSeverityList = new List<SeverityModel>();
            sortedSeverityList.AddRange(input.Keys);
            sortedSeverityList.Sort(delegate(SeverityModel sev0, SeverityModel sev1) { return sev1.Impact.CompareTo(sev0.Impact); });
            foreach (SeverityModel sev in sortedSeverityList)
                returnValue.Add(sev, input[sev]);
            return returnValue;
        }

        /// <summary>
        /// Same descending-Impact ordering as the overload above, for the plain per-severity
        /// violation counts used by the object-type rows.
        /// </summary>
        private Dictionary<SeverityModel, int> SortBySeverityImpact(Dictionary<SeverityModel, int> input)
        {
            Dictionary<SeverityModel, int> returnValue = new Dictionary<SeverityModel, int>();
            List<SeverityModel> sortedSeverityList = new List<SeverityModel>();
            sortedSeverityList.AddRange(input.Keys);
            sortedSeverityList.Sort(delegate(SeverityModel sev0, SeverityModel sev1) { return sev1.Impact.CompareTo(sev0.Impact); });
            foreach (SeverityModel sev in sortedSeverityList) returnValue.Add(sev, input[sev]);
            return returnValue;
        }

        /// <summary>
        /// An unknown ID throws KeyNotFoundException. The report is built fully in memory by
        /// GetHtmlReport before any text is written, and the StreamWriter path constructor replaces
        /// any existing file, using UTF-8.
        /// </summary>
        public void ExportResultsetToHTML(int aResultsetID, IList<ResultsetItem> items, string reportFileName)
        {
            Resultset rs = Resultsets[aResultsetID];
            using (TextWriter output = new StreamWriter(reportFileName))
            {
                output.Write(GetHtmlReport(rs, items));
                output.Flush();
                output.Close();
            }
        }

        /// <summary>
        /// Returns the text after the last backslash, so C:\Rules\Base.xml gives Base.xml. A path
        /// with no backslash comes back whole, and forward slashes are not treated as separators.
        /// </summary>
        private string GenerateProjectName(string projectPath)
        {
            string[] projectPathComponents = projectPath.Split('\\');
            return projectPathComponents[projectPathComponents.Length - 1];
        }

        /// <summary>
        /// Fills the HTML report template by plain text substitution. [[NAME]] placeholders get
        /// values, and optional sections enclosed in [[[NAME]]] and [[[/NAME]]] markers are either
        /// unwrapped (markers removed, content kept) or removed whole, depending on whether there
        /// is data for them. Summary counts come from all results of the resultset, while the
        /// statistics detail rows use theItems, the caller's selection. Order matters: a section is
        /// unwrapped before the placeholders inside it are filled, and a removed section takes its
        /// placeholders with it.
        /// </summary>
        private string GetHtmlReport(Resultset rs, IList<ResultsetItem> theItems)
        {
            // Statistics are recomputed before any count is read, so the totals match the items
            // currently in the resultset.
            rs.ComputeStatistics();
            IList<ResultsetItem> allItems = rs.GetAllResults();
            StringBuilder sb = new StringBuilder();
            sb.Append(Resources.HtmlReportTemplate);
            HtmlOptions htmlOptions = Instance.Options.HtmlReport.RunningValue;
            string filter = "";
            // When results are chosen by selection the filter text is All or Checked. When they
            // are chosen by result it lists each enabled outcome on its own line, so Failed and
            // Errors give Failed<br/>Errors<br/>; with none enabled the text stays empty.
            if (!htmlOptions.FilterSelection)
            {
                sb.Replace("[[REPORT_OPTIONS_FILTER_TYPE]]", "By Selection");
                if (htmlOptions.SelectionAll)
                    filter = "All";
                else
                    filter = "Checked";
            }
            else
            {
                sb.Replace("[[REPORT_OPTIONS_FILTER_TYPE]]", "By result");
                if (htmlOptions.ResultFailed)
                    filter = "Failed<br/>";
                if (htmlOptions.ResultPassed)
                    filter += "Passed<br/>";
                if (htmlOptions.ResultErrors)
                    filter += "Errors<br/>";
                if (htmlOptions.ResultIgnored)
                    filter += "Ignored<br/>";
            }
            sb.Replace("[[REPORT_OPTIONS_FILTER]]", filter);
            sb.Replace("[[DATABASE_INFO_ITERATION]]", GetHtmlReport_DatabaseInfoIteration(rs, allItems));
            sb.Replace("[[EXPAND_DB_PANELS_METHODCALLS]]", GetHtmlReport_ExpandDbPanelsMethodCalls(rs, allItems));
            sb.Replace("[[CURRENT_DATE]]", DateTime.Now.Date.ToShortDateString());
            sb.Replace("[[SERVER_NAME]]", rs.Server.Name);
            sb.Replace("[[SQL-SCRIPT]]", rs.Server.Name);
            sb.Replace("[[RULEBASE_NAME]]", GenerateProjectName(Project.FileName));
            sb.Replace("[[RULEBASE_PATH]]", Project.FileName);
            sb.Replace("[[RULEBASE_VERSION]]", Project.Version.ToString());
            sb.Replace("[[AUTHOR_NAME]]", Instance.Options.AuthorName.ConfigValue);
            sb.Replace("[[AUTHOR_COMPANY]]", Instance.Options.AuthorCompany.ConfigValue);
            sb.Replace("[[AUTHOR_LEGAL]]", Instance.Options.AuthorLegal.ConfigValue);
            // The database summary section is kept only when at least one database appears among
            // the results.
            if (rs.GetDatabases(allItems).Count > 0)
            {
                // Replacing the entire current text with the parser's output swaps the whole
                // buffer at once, because CustomTagParser works on strings rather than on the
                // builder.
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNodeStartEndTags(sb.ToString(), "DATABASE_SUMMARY"));
                sb.Replace("[[DATABASE_SUMMARY_ITERATION]]", GetHtmlReport_DatabaseSummaryIteration(rs, allItems));
            }
            else
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNode(sb.ToString(), "DATABASE_SUMMARY"));

            // Divides by 10,000, which turns DateTime ticks of 100 ns into milliseconds when
            // GetTimeElapsed is measured in ticks; 25,000,000 ticks would show as 2,500.
            sb.Replace("[[SESSION_DURATION]]", getFormattedNumber((double)(rs.GetTimeElapsed() / 10000)));
            sb.Replace("[[SESSION_RULES_PROCESSED]]", getFormattedNumber(rs.Rules.Count));
            sb.Replace("[[SESSION_OBJECTS_REVIEWED]]", getFormattedNumber(rs.SqlObjects.Count));
            sb.Replace("[[SESSION_ERRORS]]", getFormattedNumber((double)rs.ErrorCount));
            sb.Replace("[[SESSION_VIOLATIONS]]", getFormattedNumber((double)rs.ViolationCount));
            sb.Replace("[[SESSION_IMPACTSCORE]]", getFormattedNumber((double)rs.ImpactScore));
            sb.Replace("[[SERVER_NAME]]", rs.Server.Name);
            sb.Replace("[[SERVER_RULES_PROCESSED]]", getFormattedNumber(rs.GetServerRuleCount()));
            sb.Replace("[[SERVER_OBJECTS_REVIEWED]]", getFormattedNumber(rs.GetServerObjectCount()));
            sb.Replace("[[SERVER_ERRORS_ENCOUNTERED]]", getFormattedNumber(rs.GetNumberOfErrorsForServer()));
            sb.Replace("[[SERVER_TOTAL_VIOLATIONS]]", getFormattedNumber(rs.GetNumberOfViolationsForServer()));
            sb.Replace("[[SERVER_IMPACT_SCORE]]", getFormattedNumber((double)rs.GetServerImpact()));

            // Statistics for server-scoped rules only. The same Compute-then-fill pattern is
            // repeated below for each database with DatabaseStatistics.
            DatabaseObjectStatisticsBase serverStats = new ServerStatistics(theItems, allItems, rs.Server.Name);
            serverStats.Compute();
            sb.Replace("[[SERVER_VIOLATIONSSEVERITY_TOTALS_TOTAL]]", getFormattedNumber((double)serverStats.ViolationsSeverityTotalsTotal));
            // The by-severity section is kept only when at least one server-scoped violation was
            // counted; otherwise the whole section is removed from the page.
            if (serverStats.ViolationsNumberTotal > 0)
            {
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNodeStartEndTags(sb.ToString(), "SERVER_VIOLATION_STATS_BY_SEVERITY"));
                sb.Replace("[[SERVER_VIOLATIONS_BY_SEVERITY_ITERATION]]", GetHtmlReport_ServerViolationsBySeverityIteration(serverStats.ViolationsBySeverity));
                sb.Replace("[[SERVER_VIOLATIONSSEVERITY_VIOLATIONSNUMBER_TOTAL]]", getFormattedNumber(serverStats.ViolationsNumberTotal));
                sb.Replace("[[SERVER_VIOLATIONSSEVERITY_IMPACT_TOTAL]]", getFormattedNumber((double)serverStats.ImpactTotal));
            }
            else
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNode(sb.ToString(), "SERVER_VIOLATION_STATS_BY_SEVERITY"));

            if (serverStats.ViolationStatsByCategoryList.Count > 0)
            {
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNodeStartEndTags(sb.ToString(), "SERVER_VIOLATION_STATS_BY_CATEGORY"));
                // The severity header cells and the per-category cells both come from severity
                // lists sorted by descending Impact, which keeps the header columns aligned with
                // the data columns.
                sb.Replace("[[SEVERITIES_ITERATION]]", GetHtmlReport_SeveritiesIteration(GetSeverities()));
                sb.Replace("[[SERVER_VIOLATIONS_BY_CATEGORY_ITERATION]]", GetHtmlReport_ServerViolationsByCategoryIteration(serverStats.ViolationStatsByCategoryList));
                Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByCat = SortBySeverityImpact(serverStats.TotalViolsByCat);
                sb.Replace("[[SERVER_TOTAL_VIOLATIONS_BY_CATEGORY_TOTALSROW]]", GetHtmlReport_TotalServerViolationsByCategoryRow(totalViolsByCat));
            }
            else
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNode(sb.ToString(), "SERVER_VIOLATION_STATS_BY_CATEGORY"));

            List<DatabaseObjectDetailsRow> serverDetails = serverStats.DetailRowList;
            if (serverDetails.Count > 0)
            {
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNodeStartEndTags(sb.ToString(), "SERVER_DETAILS"));
                sb.Replace("[[SERVER_DETAILS_ITERATION]]", GetHtmlReport_ServerDetailsIteration(serverDetails));
                sb.Replace("[[SERVER_DETAILS_TOTAL]]", getFormattedNumber((double)serverStats.DetailsTotalImpact));
            }
            else
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNode(sb.ToString(), "SERVER_DETAILS"));

            // Each database with results gets its own copy of the block template. The copy is
            // filled the same way as the server sections and appended to the text that replaces
            // [[DATABASE_BLOCK_ITERATION]].
            ICollection<SelsaRen.Enforce.SqlServer.Database> databases = rs.GetDatabases(allItems);
            string dbBlockTemplate = Resources.HtmlReportDatabaseBlockTemplate;
            string dbBlocks = "";
            if (databases.Count == 0)
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNode(sb.ToString(), "DATABASES"));
            else
            {
                sb.Replace(sb.ToString(), CustomTagParser.RemoveNodeStartEndTags(sb.ToString(), "DATABASES"));
                foreach (SelsaRen.Enforce.SqlServer.Database db in databases)
                {
                    // A fresh builder per database keeps each block's placeholders and section
                    // markers apart from those of the other databases, so the whole-buffer
                    // replacements only touch this block.
                    StringBuilder dbBlock = new StringBuilder(dbBlockTemplate);
                    dbBlock.Replace("[[DB_NAME]]", db.Name);
                    dbBlock.Replace("[[DB_VERDICT]]", getFormattedVerdict(rs.GetRunResultByDatabase(db.Name)));
                    dbBlock.Replace("[[DB_RULES_PROCESSED]]", getFormattedNumber(rs.GetNumberOfProcessedRulesByDatabase(db.Name)));
                    dbBlock.Replace("[[DB_OBJECTS_REVIEWED]]", getFormattedNumber(rs.GetNumberOfReviewedObjectsByDatabase(db.Name)));
                    dbBlock.Replace("[[DB_ERRORS_ENCOUNTERED]]", getFormattedNumber(rs.GetNumberOfErrorsByDatabase(db.Name)));
                    dbBlock.Replace("[[DB_TOTAL_VIOLATIONS]]", getFormattedNumber(rs.GetNumberOfViolationsByDatabase(db.Name)));
                    dbBlock.Replace("[[DB_IMPACT_SCORE]]", getFormattedNumber((double)rs.GetImpactScoreByDatabase(db.Name)));

                    DatabaseObjectStatisticsBase dbStats = new DatabaseStatistics(theItems, allItems, db.Name);
                    dbStats.Compute();
                    dbBlock.Replace("[[DB_VIOLATIONSSEVERITY_TOTALS_TOTAL]]", getFormattedNumber((double)dbStats.ViolationsSeverityTotalsTotal));
                    if (dbStats.ViolationsNumberTotal > 0)
                    {
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNodeStartEndTags(dbBlock.ToString(), "DB_VIOLATION_STATS_BY_SEVERITY"));
                        dbBlock.Replace("[[DB_VIOLATIONS_BY_SEVERITY_ITERATION]]", GetHtmlReport_DbViolationsBySeverityIteration(dbStats.ViolationsBySeverity));
                        dbBlock.Replace("[[DB_VIOLATIONSSEVERITY_VIOLATIONSNUMBER_TOTAL]]", getFormattedNumber(dbStats.ViolationsNumberTotal));
                        dbBlock.Replace("[[DB_VIOLATIONSSEVERITY_IMPACT_TOTAL]]", getFormattedNumber((double)dbStats.ImpactTotal));
                    }
                    else
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNode(dbBlock.ToString(), "DB_VIOLATION_STATS_BY_SEVERITY"));

                    if (dbStats.ViolationStatsByCategoryList.Count > 0)
                    {
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNodeStartEndTags(dbBlock.ToString(), "DB_VIOLATION_STATS_BY_CATEGORY"));
                        dbBlock.Replace("[[SEVERITIES_ITERATION]]", GetHtmlReport_SeveritiesIteration(GetSeverities()));
                        dbBlock.Replace("[[DB_VIOLATIONS_BY_CATEGORY_ITERATION]]", GetHtmlReport_DbViolationsByCategoryIteration(dbStats.ViolationStatsByCategoryList));
                        Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByCat = SortBySeverityImpact(dbStats.TotalViolsByCat);
                        dbBlock.Replace("[[DB_TOTAL_VIOLATIONS_BY_CATEGORY_TOTALSROW]]", GetHtmlReport_TotalDbViolationsByCategoryRow(totalViolsByCat));
                    }
                    else
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNode(dbBlock.ToString(), "DB_VIOLATION_STATS_BY_CATEGORY"));

                    if (dbStats.ViolationStatsByObjectTypeList.Count > 0)
                    {
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNodeStartEndTags(dbBlock.ToString(), "DB_STATS_BY_OBJECT_TYPE"));
                        dbBlock.Replace("[[DB_VIOLATIONS_BY_OBJECTTYPE_ITERATION]]", GetHtmlReport_DbViolationsByObjectTypeIteration(dbStats.ViolationStatsByObjectTypeList, dbStats.TotalViolationsByObjectType, dbStats.TotalImpactByObjectType));
                        Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByObjectType = SortBySeverityImpact(dbStats.TotalViolsByCat);
                        dbBlock.Replace("[[DB_TOTAL_VIOLATIONS_BY_OBJECTTYPE_TOTALSROW]]", GetHtmlReport_TotalDbViolationsByObjectTypeRow(totalViolsByObjectType));
                    }
                    else
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNode(dbBlock.ToString(), "DB_STATS_BY_OBJECT_TYPE"));

                    List<DatabaseObjectDetailsRow> dbDetails = dbStats.DetailRowList;
                    if (dbDetails.Count > 0)
                    {
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNodeStartEndTags(dbBlock.ToString(), "DB_DETAILS"));
                        dbBlock.Replace("[[DB_DETAILS_ITERATION]]", GetHtmlReport_DbDetailsIteration(dbDetails));
                        dbBlock.Replace("[[DB_DETAILS_TOTAL]]", getFormattedNumber((double)dbStats.DetailsTotalImpact));
                    }
                    else
                        dbBlock.Replace(dbBlock.ToString(), CustomTagParser.RemoveNode(dbBlock.ToString(), "DB_DETAILS"));

                    dbBlocks += dbBlock.ToString();
                }
                sb.Replace("[[DATABASE_BLOCK_ITERATION]]", dbBlocks);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns every rulebase severity sorted by descending Impact, the same order
        /// SortBySeverityImpact produces, so header cells built from this list line up with data
        /// cells built from those dictionaries.
        /// </summary>
        private List<SeverityModel> GetSeverities()
        {
            Severities severities = Instance.Severities;
            List<SeverityModel> sortedSeverityList = new List<SeverityModel>();
            foreach (SeverityModel sev in severities)
                sortedSeverityList.Add(sev);
            sortedSeverityList.Sort(delegate(SeverityModel sev0, SeverityModel sev1) { return sev1.Impact.CompareTo(sev0.Impact); });
            return sortedSeverityList;
        }

        /// <summary>
        /// Builds script text: one boxShow call for the Databases panel, then one copy of the
        /// template per database. Replacing [[DB_NAME]] across the whole builder after each append
        /// fills only the copy just added, because the earlier copies no longer contain the
        /// placeholder. With no databases the result is an empty string.
        /// </summary>
        private string GetHtmlReport_ExpandDbPanelsMethodCalls(Resultset rs, IList<ResultsetItem> items)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportExpandDbPanelsMethodCalls;
            ICollection<SelsaRen.Enforce.SqlServer.Database> databases = rs.GetDatabases(items);
            if (databases.Count > 0)
            {
                sb.AppendLine("boxShow('Databases');");
                foreach (SelsaRen.Enforce.SqlServer.Database db in databases)
                {
                    sb.Append(template + "\n");
                    sb.Replace("[[DB_NAME]]", db.Name);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes one cell per severity with count/impact, so 3 violations with impact 150 give
        /// 3/150, or a non-breaking space when the formatted count is 0. The cell order follows the
        /// dictionary passed in, which the caller sorts by descending Impact.
        /// </summary>
        private string GetHtmlReport_TotalServerViolationsByCategoryRow(Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByCat)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportCellTemplate;
            foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in totalViolsByCat)
            {
                string count = getFormattedNumber(pair.Value.ViolationCount);
                string impact = getFormattedNumber((double)pair.Value.Impact);
                string cell = count == "0" ? "&nbsp;" : count + "/" + impact;
                sb.Append(template.Replace("[[ITEM]]", cell));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Database version of the category totals row, with the same count/impact cells and blanks
        /// for zero counts.
        /// </summary>
        private string GetHtmlReport_TotalDbViolationsByCategoryRow(Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByCat)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportCellTemplate;
            foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in totalViolsByCat)
            {
                string count = getFormattedNumber(pair.Value.ViolationCount);
                string impact = getFormattedNumber((double)pair.Value.Impact);
                string cell = count == "0" ? "&nbsp;" : count + "/" + impact;
                sb.Append(template.Replace("[[ITEM]]", cell));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Like the category totals row, but each cell shows only the violation count, without the
        /// impact.
        /// </summary>
        private string GetHtmlReport_TotalDbViolationsByObjectTypeRow(Dictionary<SeverityModel, ViolationCountImpactPair> totalViolsByCat)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportCellTemplate;
            foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in totalViolsByCat)
            {
                string count = getFormattedNumber(pair.Value.ViolationCount);
                string cell = count == "0" ? "&nbsp;" : count;
                sb.Append(template.Replace("[[ITEM]]", cell));
            }
            return sb.ToString();
        }

        /// <summary>
        /// The foreach casts each row to ServerDetailsRow, which holds because ServerStatistics
        /// adds only that type. Rule and object names are cut to 40 characters, with the full text
        /// kept as a tooltip by getFormattedString.
        /// </summary>
        private string GetHtmlReport_ServerDetailsIteration(List<DatabaseObjectDetailsRow> serverDetailsRowList)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportServerDetailsRowTemplate;
            foreach (ServerDetailsRow row in serverDetailsRowList)
            {
                StringBuilder rowBuilder = new StringBuilder(template);
                rowBuilder.Replace("[[SERVER_DETAILS_ID]]", row.ID.ToString());
                rowBuilder.Replace("[[SERVER_DETAILS_STATUS]]", getFormattedVerdict(row.Status));
                rowBuilder.Replace("[[SERVER_DETAILS_CATEGORY]]", row.Category);
                rowBuilder.Replace("[[SERVER_DETAILS_SEVERITY]]", row.Severity);
                rowBuilder.Replace("[[SERVER_DETAILS_RULENAME]]", getFormattedString(row.RuleName, 40));
                rowBuilder.Replace("[[SERVER_DETAILS_OBJECTTYPE]]", row.ObjectType);
                rowBuilder.Replace("[[SERVER_DETAILS_OBJECTNAME]]", getFormattedString(row.ObjectName, 40));
                // A zero impact is written as a plain 0 here instead of the blank cell used in the
                // summary tables.
                string impact = row.Impact == 0d ? "0" : getFormattedNumber(row.Impact);
                rowBuilder.Replace("[[SERVER_DETAILS_IMPACT]]", impact);
                sb.Append(rowBuilder.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Database version of the detail rows, with 30-character truncation for rule, parent and
        /// object names. An empty schema is written as a non-breaking space so the cell is not left
        /// empty.
        /// </summary>
        private string GetHtmlReport_DbDetailsIteration(List<DatabaseObjectDetailsRow> databaseDetailsRowList)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportDbDetailsRowTemplate;
            foreach (DatabaseDetailsRow row in databaseDetailsRowList)
            {
                StringBuilder rowBuilder = new StringBuilder(template);
                rowBuilder.Replace("[[DB_DETAILS_ID]]", row.ID.ToString());
                rowBuilder.Replace("[[DB_DETAILS_STATUS]]", getFormattedVerdict(row.Status));
                rowBuilder.Replace("[[DB_DETAILS_CATEGORY]]", row.Category);
                rowBuilder.Replace("[[DB_DETAILS_SEVERITY]]", row.Severity);
                rowBuilder.Replace("[[DB_DETAILS_RULENAME]]", getFormattedString(row.RuleName, 30));
                rowBuilder.Replace("[[DB_DETAILS_PARENTOBJECTTYPE]]", row.ParentType);
                rowBuilder.Replace("[[DB_DETAILS_PARENTOBJECTNAME]]", getFormattedString(row.ParentName, 30));
                rowBuilder.Replace("[[DB_DETAILS_OBJECTTYPE]]", row.ObjectType);
                rowBuilder.Replace("[[DB_DETAILS_OBJECTNAME]]", getFormattedString(row.ObjectName, 30));
                string schema = row.Schema == "" ? "&nbsp;" : row.Schema;
                rowBuilder.Replace("[[DB_DETAILS_SCHEMA]]", schema);
                string impact = row.Impact == 0 ? "0" : getFormattedNumber((double)row.Impact);
                rowBuilder.Replace("[[DB_DETAILS_IMPACT]]", impact);
                sb.Append(rowBuilder.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sorts the caller's list in place by object type name using culture-sensitive
        /// string.Compare, then writes one row per type: a count cell per severity in descending
        /// Impact order, followed by the type's total violations and total impact, with blanks for
        /// zeros. Both totals dictionaries have an entry for each listed type, because
        /// BuildDataStructures adds every object type at zero.
        /// </summary>
        private string GetHtmlReport_DbViolationsByObjectTypeIteration(List<ViolationStatisticsByObjectType> violationStatsByObjectType, Dictionary<SqlObjectType, int> totalViolationsByObjectType, Dictionary<SqlObjectType, uint> totalImpactByObjectType)
        {
            StringBuilder sb = new StringBuilder();
            violationStatsByObjectType.Sort(delegate(ViolationStatisticsByObjectType x, ViolationStatisticsByObjectType y) { return string.Compare(x.ObjectType.Name, y.ObjectType.Name); });
            foreach (ViolationStatisticsByObjectType stats in violationStatsByObjectType)
            {
                sb.Append("<tr><td>" + stats.ObjectType.Name + "</td>");
                foreach (KeyValuePair<SeverityModel, int> pair in SortBySeverityImpact(stats.ViolationStats))
                {
                    if (pair.Value == 0)
                        sb.Append("<td>&nbsp;</td>");
                    else
                        sb.Append("<td>" + getFormattedNumber(pair.Value) + "</td>");
                }
                int totalViolations = totalViolationsByObjectType[stats.ObjectType];
                if (totalViolations == 0)
                    sb.Append("<td>&nbsp;</td>");
                else
                    sb.Append("<td>" + getFormattedNumber(totalViolations) + "</td>");
                uint totalImpact = totalImpactByObjectType[stats.ObjectType];
                if (totalImpact == 0)
                    sb.Append("<td>&nbsp;</td>");
                else
                    sb.Append("<td>" + getFormattedNumber((double)totalImpact) + "</td>");
                sb.Append("</tr>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sorts the caller's list in place by category name and writes one row per category, with
        /// a count/impact cell per severity in descending Impact order, left blank when the count
        /// is zero.
        /// </summary>
        private string GetHtmlReport_ServerViolationsByCategoryIteration(List<ViolationStatisticsByCategory> violationStatsByCategoryList)
        {
            StringBuilder sb = new StringBuilder();
            violationStatsByCategoryList.Sort(delegate(ViolationStatisticsByCategory x, ViolationStatisticsByCategory y) { return string.Compare(x.Category.Name, y.Category.Name); });
            foreach (ViolationStatisticsByCategory stats in violationStatsByCategoryList)
            {
                sb.Append("<tr><td>" + stats.Category.Name + "</td>");
                foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in SortBySeverityImpact(stats.ViolationStats))
                {
                    if (pair.Value.ViolationCount == 0)
                        sb.Append("<td>&nbsp;</td>");
                    else
                        sb.Append("<td>" + getFormattedNumber(pair.Value.ViolationCount) + "/" + getFormattedNumber((double)pair.Value.Impact) + "</td>");
                }
                sb.Append("</tr>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same layout as the server version, used inside each database block.
        /// </summary>
        private string GetHtmlReport_DbViolationsByCategoryIteration(List<ViolationStatisticsByCategory> violationStatsByCategoryList)
        {
            StringBuilder sb = new StringBuilder();
            violationStatsByCategoryList.Sort(delegate(ViolationStatisticsByCategory x, ViolationStatisticsByCategory y) { return string.Compare(x.Category.Name, y.Category.Name); });
            foreach (ViolationStatisticsByCategory stats in violationStatsByCategoryList)
            {
                sb.Append("<tr><td>" + stats.Category.Name + "</td>");
                foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in SortBySeverityImpact(stats.ViolationStats))
                {
                    if (pair.Value.ViolationCount == 0)
                        sb.Append("<td>&nbsp;</td>");
                    else
                        sb.Append("<td>" + getFormattedNumber(pair.Value.ViolationCount) + "/" + getFormattedNumber((double)pair.Value.Impact) + "</td>");
                }
                sb.Append("</tr>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes one header cell per severity in the order given; callers pass GetSeverities so
        /// these columns match the data rows.
        /// </summary>
        private string GetHtmlReport_SeveritiesIteration(List<SeverityModel> severities)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportSeveritiesIteration;
            foreach (SeverityModel sev in severities)
                sb.Append(template.Replace("[[SEVERITY_NAME]]", sev.Name));
            return sb.ToString();
        }

        /// <summary>
        /// Appends one template copy per database followed by a comma and a space, then drops the
        /// last two characters, so two databases come out as two entries with one separator between
        /// them. A builder of two characters or fewer is left as it is.
        /// </summary>
        private string GetHtmlReport_DatabaseInfoIteration(Resultset rs, IList<ResultsetItem> items)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportDatabaseInfo;
            foreach (SelsaRen.Enforce.SqlServer.Database db in rs.GetDatabases(items))
            {
                sb.Append(template + ", ");
                sb.Replace("[[DB_NAME]]", db.Name);
            }
            if (sb.Length > 2)
                sb.Remove(sb.Length - 2, 2);
            return sb.ToString();
        }

        /// <summary>
        /// Writes one summary row per database with its violations, impact and colored verdict,
        /// each looked up by the database name.
        /// </summary>
        private string GetHtmlReport_DatabaseSummaryIteration(Resultset rs, IList<ResultsetItem> items)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportDatabaseSummaryRowTemplate;
            foreach (SelsaRen.Enforce.SqlServer.Database db in rs.GetDatabases(items))
            {
                StringBuilder rowBuilder = new StringBuilder();
                rowBuilder.Append(template);
                rowBuilder.Replace("[[DB_NAME]]", db.Name);
                rowBuilder.Replace("[[DB_VIOLATIONS]]", getFormattedNumber(rs.GetNumberOfViolationsByDatabase(db.Name)));
                rowBuilder.Replace("[[DB_IMPACT]]", getFormattedNumber((double)rs.GetImpactScoreByDatabase(db.Name)));
                rowBuilder.Replace("[[DB_VERDICT]]", getFormattedVerdict(rs.GetRunResultByDatabase(db.Name)));
                sb.Append(rowBuilder.ToString());
            }
            return sb.ToString();
        }

        /// <summary>
        /// Matches the verdict case-insensitively through ToUpper, but writes the original text,
        /// colored by outcome and always wrapped in bold. Any other verdict text is made bold but
        /// not colored.
        /// </summary>
        private string getFormattedVerdict(string input)
        {
            string verdict;
            switch (input.ToUpper())
            {
                case "FAIL":
                    verdict = "<font color=\"#e84a3a\">" + input + "</font>";
                    break;
                case "PASS":
                    verdict = "<font color=\"#669933\">" + input + "</font>";
                    break;
                case "IGNORE":
                    verdict = "<font color=\"#5A8AB3\">" + input + "</font>";
                    break;
                case "ERROR":
                    verdict = "<font color=\"#ff3300\">" + input + "</font>";
                    break;
                default:
                    verdict = input;
                    break;
            }
            return "<b>" + verdict + "</b>";
        }

        /// <summary>
        /// Leaves text at or under the limit unchanged. Longer text keeps its first limit-minus-3
        /// characters plus an ellipsis, inside a span whose title holds the full text with double
        /// quotes escaped, so a 45-character name at limit 40 shows 37 characters and the dots.
        /// Limits below 3 turn truncation off.
        /// </summary>
        private static string getFormattedString(string inputString, int outputStringLength)
        {
            string result = inputString;
            if (result.Length > outputStringLength && outputStringLength >= 3)
                result = "<span title=\"" + result.Replace("\"", "&quot;") + "\">" + result.Substring(0, outputStringLength - 3) + "...</span>";
            return result;
        }

        private static string getFormattedNumber(int number)
        {
            return getFormattedNumber((double)number);
        }

        /// <summary>
        /// N0 rounds to a whole number and inserts the current culture's group separators, so
        /// 1234567.6 becomes 1,234,568 under an English culture.
        /// </summary>
        private static string getFormattedNumber(double number)
        {
            return string.Format("{0:N0}", number);
        }

        private static string getFormattedNumberWithOneDecimal(double number)
        {
            return string.Format("{0:N1}", number);
        }

        /// <summary>
        /// Appends a template row per severity and fills it by replacing across the whole builder,
        /// which reaches only the row just appended because the earlier rows are already filled.
        /// The total multiplies the count by the severity's Impact in long arithmetic, so 3
        /// violations at impact 20 give 60; zero counts and totals become blanks. Rows follow the
        /// dictionary's enumeration order.
        /// </summary>
        private string GetHtmlReport_ServerViolationsBySeverityIteration(Dictionary<SeverityModel, int> violationsBySeverity)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportServerViolationsBySeverityRowTemplate;
            foreach (KeyValuePair<SeverityModel, int> pair in violationsBySeverity)
            {
                string count = pair.Value == 0 ? "&nbsp;" : getFormattedNumber(pair.Value);
                long total = pair.Value * (long)pair.Key.Impact;
                string totals = total == 0 ? "&nbsp;" : getFormattedNumber((double)total);
                sb.Append(template);
                sb.Replace("[[SERVER_VIOLATIONSSEVERITY_VIOLATIONNAME]]", pair.Key.Name);
                sb.Replace("[[SERVER_VIOLATIONSSEVERITY_VIOLATIONSNUMBER]]", count);
                sb.Replace("[[SERVER_VIOLATIONSSEVERITY_TOTALS]]", totals);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Database version of the by-severity rows, filling the DB_ placeholders in the same way.
        /// </summary>
        private string GetHtmlReport_DbViolationsBySeverityIteration(Dictionary<SeverityModel, int> violationsBySeverity)
        {
            StringBuilder sb = new StringBuilder();
            string template = Resources.HtmlReportDbViolationsBySeverityRowTemplate;
            foreach (KeyValuePair<SeverityModel, int> pair in violationsBySeverity)
            {
                string count = pair.Value == 0 ? "&nbsp;" : getFormattedNumber(pair.Value);
                long total = pair.Value * (long)pair.Key.Impact;
                string totals = total == 0 ? "&nbsp;" : getFormattedNumber((double)total);
                sb.Append(template);
                sb.Replace("[[DB_VIOLATIONSSEVERITY_VIOLATIONNAME]]", pair.Key.Name);
                sb.Replace("[[DB_VIOLATIONSSEVERITY_VIOLATIONSNUMBER]]", count);
                sb.Replace("[[DB_VIOLATIONSSEVERITY_TOTALS]]", totals);
            }
            return sb.ToString();
        }

        #endregion

        #region --- Rule execution ---

        /// <summary>
        /// Runs each rule against every statement of every loaded script whose type matches the
        /// rule's object type, with the rule's script host and the active database the caller left set.
        /// </summary>
        private void RunRulesOnSqlScripts(SelsaRen.Enforce.SqlServer.Server srv, ICollection<EnforceRulePrincipal> theRules)
        {
            foreach (EnforceRulePrincipal aRule in theRules)
            {
                // Set for each rule because RunRuleVsObject compiles through this field, and rules
                // can use different condition languages.
                scriptHost = GetScriptHost(aRule);
                foreach (SQLScript script in srv.SqlScripts)
                {
                    foreach (Statement statement in script.CollectionBySqlObjType(aRule.ObjectType.ObjectTypeValue))
                        RunRuleVsObject(aRule, statement);
                }
            }
        }

        /// <summary>
        /// For each rule supported by the server version, adds up the statements in the script that
        /// match the rule's object type, and adds that rule's share to ObjectsCount. Returns -1
        /// when stopped. The count reported to listeners is local to this script.
        /// </summary>
        public int GetResultItemsCountOnSqlScript(SQLScript scrpt, List<EnforceRulePrincipal> theRules)
        {
            int count = 0;
            for (int i = 0; i < theRules.Count; i++)
            {
                // Taken before this rule's statements are added, so ObjectsCount grows by exactly
                // this rule's share; 4 matching statements add 4 even when count already stood at
                // 10.
                int previousCount = count;
                EnforceRulePrincipal rule = theRules[i];
                if (State == EngineState.Idle)
                {
                    count = -1;
                    break;
                }
                if (IsServerVersionSupported(rule))
                {
                    count += scrpt.CollectionBySqlObjType(rule.ObjectType.ObjectTypeValue).Count;
                    SignalResultCountChanged(count, rule);
                    // Uses += rather than =, because GetResultItemsCountOnServer has already
                    // stored the rule's count of server objects, and the script statements are
                    // added on top of it.
                    rule.ObjectsCount += count - previousCount;
                }
            }
            return count;
        }

        /// <summary>
        /// Evaluates each rule against the objects of its type, walking server-level collections
        /// directly and database-level collections only in selected databases. Before each
        /// RunRuleVsObject call the matching Active properties (the database, and where relevant
        /// the table, procedure, function and so on) are set, because RunRuleVsObject reads
        /// Server.Databases.ActiveDatabase to attribute results and to check suspension. After the
        /// object-type passes, scripts are checked with the first selected database active, and
        /// ActiveDatabase is cleared at the end.
        /// </summary>
        private void RunRulesOnServer(SelsaRen.Enforce.SqlServer.Server srv, ICollection<EnforceRulePrincipal> theRules)
        {
            // Cleared first so that server-scoped rules start with no active database.
            srv.Databases.ActiveDatabase = null;
            foreach (EnforceRulePrincipal rule in theRules)
            {
                // Chosen per rule because each rule can use its own condition language.
                scriptHost = GetScriptHost(rule);
                switch (rule.ObjectType.ObjectTypeValue)
                {
                    case SqlObjectTypeScope.Server:
                        RunRuleVsObject(rule, srv);
                        break;
                    case SqlObjectTypeScope.Database:
                        // For the Database type the database itself is the evaluated object, so it
                        // becomes active right before its own evaluation.
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            srv.Databases.ActiveDatabase = db;
                            RunRuleVsObject(rule, db);
                        }
                        break;
                    // Most cases from here on iterate every database and skip the unselected ones,
                    // which visits the same databases as iterating Databases.Selected.
                    case SqlObjectTypeScope.ApplicationRole:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (ApplicationRole role in db.ApplicationRoles)
                                RunRuleVsObject(rule, role);
                        }
                        break;
                    case SqlObjectTypeScope.Assembly:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (SqlAssembly assembly in db.Assemblies)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, assembly);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.AsymmetricKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (AsymmetricKey key in db.AsymmetricKeys)
                                RunRuleVsObject(rule, key);
                        }
                        break;
                    case SqlObjectTypeScope.Certificate:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (Certificate certificate in db.Certificates)
                                RunRuleVsObject(rule, certificate);
                        }
                        break;
                    // Check, ForeignKey, Index and Trigger set the table and the child object as
                    // active along with the database before each evaluation.
                    case SqlObjectTypeScope.Check:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                            foreach (Table table in db.Tables)
                                foreach (Check check in table.Checks)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.Tables.ActiveTable = table;
                                    table.Checks.ActiveCheck = check;
                                    RunRuleVsObject(rule, check);
                                }
                        break;
                    case SqlObjectTypeScope.Column:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Table table in db.Tables)
                                foreach (Column column in table.Columns)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.Tables.ActiveTable = table;
                                    table.Columns.ActiveColumn = column;
                                    RunRuleVsObject(rule, column);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.Contract:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (ServiceContract contract in db.ServiceBroker.ServiceContracts)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, contract);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Credential:
                        // Credentials belong to the server, so the active database is reset to
                        // null before each one.
                        foreach (Credential credential in srv.Credentials)
                        {
                            srv.Databases.ActiveDatabase = null;
                            RunRuleVsObject(rule, credential);
                        }
                        break;
                    case SqlObjectTypeScope.DatabaseDdlTrigger:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (DatabaseDdlTrigger trigger in db.Triggers)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, trigger);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.DatabaseRole:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (DatabaseRole role in db.Roles)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Roles.ActiveRole = role;
                                RunRuleVsObject(rule, role);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Default:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Default aDefault in db.Defaults)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Defaults.ActiveDefault = aDefault;
                                RunRuleVsObject(rule, aDefault);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Endpoint:
                        // Endpoints, logins, server triggers and server roles leave ActiveDatabase
                        // untouched; RunRuleVsObject reads it only for rules that are not
                        // server-related.
                        foreach (Endpoint endpoint in srv.Endpoints)
                            RunRuleVsObject(rule, endpoint);
                        break;
                    case SqlObjectTypeScope.EventNotification:
                        // Both the database-level notifications and the ones attached to each
                        // Service Broker queue are evaluated, and the counting pass counts both in
                        // the same way.
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            foreach (EventNotification notification in db.EventNotifications)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, notification);
                            }
                            foreach (ServiceQueue queue in db.ServiceBroker.Queues)
                                foreach (EventNotification notification in queue.EventNotifications)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    RunRuleVsObject(rule, notification);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.ForeignKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                            foreach (Table table in db.Tables)
                                foreach (ForeignKey foreignKey in table.ForeignKeys)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.Tables.ActiveTable = table;
                                    table.ForeignKeys.ActiveForeignKey = foreignKey;
                                    RunRuleVsObject(rule, foreignKey);
                                }
                        break;
                    case SqlObjectTypeScope.FullTextCatalog:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (FullTextCatalog catalog in db.FullTextCatalogs)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.FullTextCatalogs.ActiveFullTextCatalog = catalog;
                                RunRuleVsObject(rule, catalog);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.FullTextStoplist:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (FullTextStoplist stoplist in db.FullTextStoplists)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.FullTextStoplists.ActiveFullTextStoplist = stoplist;
                                RunRuleVsObject(rule, stoplist);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Index:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                            foreach (Table table in db.Tables)
                                foreach (Index index in table.Indexes)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.Tables.ActiveTable = table;
                                    table.Indexes.ActiveIndex = index;
                                    RunRuleVsObject(rule, index);
                                }
                        break;
                    case SqlObjectTypeScope.MessageType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (MessageType messageType in db.ServiceBroker.MessageTypes)
                                RunRuleVsObject(rule, messageType);
                        }
                        break;
                    case SqlObjectTypeScope.Login:
                        foreach (Login login in srv.Logins)
                            RunRuleVsObject(rule, login);
                        break;
                    case SqlObjectTypeScope.PartitionFunction:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (PartitionFunction function in db.PartitionFunctions)
                                RunRuleVsObject(rule, function);
                        }
                        break;
                    case SqlObjectTypeScope.PartitionScheme:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (PartitionScheme scheme in db.PartitionSchemes)
                                RunRuleVsObject(rule, scheme);
                        }
                        break;
                    // Tables without a primary-key index are skipped, and the key's index itself
                    // is the evaluated object.
                    case SqlObjectTypeScope.PrimaryKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Table table in db.Tables)
                            {
                                srv.Databases.ActiveDatabase = db;
                                Index primaryKey = GetPrimaryKey(table);
                                if (primaryKey != null)
                                {
                                    db.Tables.ActiveTable = table;
                                    RunRuleVsObject(rule, primaryKey);
                                }
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Queue:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (ServiceQueue queue in db.ServiceBroker.Queues)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, queue);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.RemoteServiceBinding:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (RemoteServiceBinding binding in db.ServiceBroker.RemoteServiceBindings)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, binding);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Route:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (ServiceRoute route in db.ServiceBroker.Routes)
                                RunRuleVsObject(rule, route);
                        }
                        break;
                    case SqlObjectTypeScope.Rule:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (SelsaRen.Enforce.SqlServer.Rule dbRule in db.Rules)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Rules.ActiveRule = dbRule;
                                RunRuleVsObject(rule, dbRule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Schema:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (Schema schema in db.Schemas)
                                RunRuleVsObject(rule, schema);
                        }
                        break;
                    case SqlObjectTypeScope.ServerDdlTrigger:
                        foreach (ServerDdlTrigger trigger in srv.Triggers)
                            RunRuleVsObject(rule, trigger);
                        break;
                    case SqlObjectTypeScope.ServerRole:
                        foreach (ServerRole role in srv.Roles)
                            RunRuleVsObject(rule, role);
                        break;
                    case SqlObjectTypeScope.Service:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (BrokerService service in db.ServiceBroker.Services)
                                RunRuleVsObject(rule, service);
                        }
                        break;
                    case SqlObjectTypeScope.Statistic:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Table table in db.Tables)
                                foreach (Statistic statistic in table.Statistics)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    RunRuleVsObject(rule, statistic);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.StoredProcedure:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (StoredProcedure procedure in db.StoredProcedures)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.StoredProcedures.ActiveStoredProcedure = procedure;
                                RunRuleVsObject(rule, procedure);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.StoredProcedureParameter:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (StoredProcedure procedure in db.StoredProcedures)
                                foreach (Parameter parameter in procedure.Parameters)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.StoredProcedures.ActiveStoredProcedure = procedure;
                                    procedure.Parameters.ActiveParameter = parameter;
                                    RunRuleVsObject(rule, parameter);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.SymmetricKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            srv.Databases.ActiveDatabase = db;
                            foreach (SymmetricKey key in db.SymmetricKeys)
                                RunRuleVsObject(rule, key);
                        }
                        break;
                    case SqlObjectTypeScope.Synonym:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Synonym synonym in db.Synonyms)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, synonym);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Table:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Table table in db.Tables)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Tables.ActiveTable = table;
                                RunRuleVsObject(rule, table);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Trigger:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (Table table in db.Tables)
                                foreach (Trigger trigger in table.Triggers)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.Tables.ActiveTable = table;
                                    table.Triggers.ActiveTrigger = trigger;
                                    RunRuleVsObject(rule, trigger);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.User:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (User user in db.Users)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Users.ActiveUser = user;
                                RunRuleVsObject(rule, user);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedDataType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (UserDefinedDataType dataType in db.UserDefinedDataTypes)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, dataType);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedTableType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (UserDefinedTableType tableType in db.UserDefinedTableTypes)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, tableType);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedFunction:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (UserDefinedFunction function in db.UserDefinedFunctions)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.UserDefinedFunctions.ActiveUserDefinedFunction = function;
                                RunRuleVsObject(rule, function);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedFunctionParameter:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (UserDefinedFunction function in db.UserDefinedFunctions)
                                foreach (Parameter parameter in function.Parameters)
                                {
                                    srv.Databases.ActiveDatabase = db;
                                    db.UserDefinedFunctions.ActiveUserDefinedFunction = function;
                                    function.Parameters.ActiveParameter = parameter;
                                    RunRuleVsObject(rule, parameter);
                                }
                        }
                        break;
                    case SqlObjectTypeScope.View:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (View view in db.Views)
                            {
                                srv.Databases.ActiveDatabase = db;
                                db.Views.ActiveView = view;
                                RunRuleVsObject(rule, view);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.XmlSchemaCollection:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        {
                            if (!db.Selected) continue;
                            foreach (XmlSchemaCollection collection in db.XmlSchemaCollections)
                            {
                                srv.Databases.ActiveDatabase = db;
                                RunRuleVsObject(rule, collection);
                            }
                        }
                        break;
                }
            }
            // Scripts are evaluated with the first selected database active, so their results are
            // attributed to that database.
            srv.Databases.ActiveDatabase = srv.Databases.Selected[0];
            RunRulesOnSqlScripts(srv, theRules);
            // Cleared again so that no database remains active once the run has finished.
            srv.Databases.ActiveDatabase = null;
        }

        /// <summary>
        /// Counting pass that mirrors RunRulesOnServer type by type to work out how many
        /// evaluations a run will make. It reports running totals through OnResultsetCountChanged
        /// and stores each rule's share in ObjectsCount. It also sets State to Running, writes the
        /// trace-log header, and sets State back to Idle at the end. If State turns Idle between
        /// rules, count is set to -1 and the rule loop ends; inside a type, the checks only cut the
        /// inner loops short.
        /// </summary>
        public int GetResultItemsCountOnServer(SelsaRen.Enforce.SqlServer.Server srv, List<EnforceRulePrincipal> theRules)
        {
            int count = 0;
            State = EngineState.Running;
            BeginLogging(theRules.Count);
            for (int i = 0; i < theRules.Count; i++)
            {
                int previousCount = count;
                EnforceRulePrincipal rule = theRules[i];
                if (State == EngineState.Idle)
                {
                    count = -1;
                    break;
                }
                // Rules that the server's major version does not support are skipped here and keep
                // their earlier ObjectsCount; RunRuleVsObject still visits them and marks them
                // Ignore.
                if (!IsServerVersionSupported(rule)) continue;

                switch (rule.ObjectType.ObjectTypeValue)
                {
                    // A server-scoped rule runs once, against the server object, so it adds
                    // exactly one.
                    case SqlObjectTypeScope.Server:
                        count++;
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.Database:
                        // Database rules count one evaluation per selected database.
                        count += srv.Databases.Selected.Count;
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.Assembly:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int assemblies = db.Assemblies.Count;
                            if (assemblies > 0)
                            {
                                count += assemblies;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.ApplicationRole:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int roles = db.ApplicationRoles.Count;
                            if (roles > 0)
                            {
                                count += roles;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.AsymmetricKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int keys = db.AsymmetricKeys.Count;
                            if (keys > 0)
                            {
                                count += keys;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Certificate:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int certificates = db.Certificates.Count;
                            if (certificates > 0)
                            {
                                count += certificates;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Check:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                int checks = table.Checks.Count;
                                if (checks > 0)
                                {
                                    count += checks;
                                    SignalResultCountChanged(count, rule);
                                }
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Column:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                if (State == EngineState.Idle) break;
                                // Signals after each table's columns, even when a table has none,
                                // so the total is reported once per table.
                                count += table.Columns.Count;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Contract:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int contracts = db.ServiceBroker.ServiceContracts.Count;
                            if (contracts > 0)
                            {
                                count += contracts;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Credential:
                        // Server-level collections such as credentials, logins and server roles
                        // are counted whole, with no database loop.
                        count += srv.Credentials.Count;
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.DatabaseDdlTrigger:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int triggers = db.Triggers.Count;
                            if (triggers > 0)
                            {
                                count += triggers;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.DatabaseRole:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int roles = db.Roles.Count;
                            if (roles > 0)
                            {
                                count += roles;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Default:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int defaults = db.Defaults.Count;
                            if (defaults > 0)
                            {
                                count += defaults;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Endpoint:
                        {
                            int endpoints = srv.Endpoints.Count;
                            if (endpoints > 0)
                            {
                                count += endpoints;
                                SignalResultCountChanged(count, rule);
                            }
                            break;
                        }
                    // Counts database-level and per-queue notifications to match the two loops in
                    // RunRulesOnServer, and signals only once after all databases.
                    case SqlObjectTypeScope.EventNotification:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            count += db.EventNotifications.Count;
                            foreach (ServiceQueue queue in db.ServiceBroker.Queues)
                            {
                                if (State == EngineState.Idle) break;
                                count += queue.EventNotifications.Count;
                            }
                        }
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.ForeignKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                if (State == EngineState.Idle) break;
                                foreach (ForeignKey foreignKey in table.ForeignKeys)
                                {
                                    if (State == EngineState.Idle) break;
                                    // The pre-increment signals the updated total once for each
                                    // foreign key.
                                    SignalResultCountChanged(++count, rule);
                                }
                            }
                        }
                        break;
                    case SqlObjectTypeScope.FullTextCatalog:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (FullTextCatalog catalog in db.FullTextCatalogs)
                                SignalResultCountChanged(++count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.FullTextStoplist:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (FullTextStoplist stoplist in db.FullTextStoplists)
                                SignalResultCountChanged(++count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.Index:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                if (State == EngineState.Idle) break;
                                // Indexes are counted one by one but signalled once per table.
                                foreach (Index index in table.Indexes)
                                {
                                    if (State == EngineState.Idle) break;
                                    count++;
                                }
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Login:
                        count += srv.Logins.Count;
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.MessageType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int messageTypes = db.ServiceBroker.MessageTypes.Count;
                            if (messageTypes > 0)
                            {
                                count += messageTypes;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.PartitionFunction:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int functions = db.PartitionFunctions.Count;
                            if (functions > 0)
                            {
                                count += functions;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.PartitionScheme:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int schemes = db.PartitionSchemes.Count;
                            if (schemes > 0)
                            {
                                count += schemes;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.PrimaryKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                if (State == EngineState.Idle) break;
                                // Adds one for each table that has a primary-key index, decided by
                                // the same GetPrimaryKey test the run uses.
                                count += GetPrimaryKey(table) == null ? 0 : 1;
                            }
                            SignalResultCountChanged(count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.Queue:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int queues = db.ServiceBroker.Queues.Count;
                            if (queues > 0)
                            {
                                count += queues;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.RemoteServiceBinding:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int bindings = db.ServiceBroker.RemoteServiceBindings.Count;
                            if (bindings > 0)
                            {
                                count += bindings;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Route:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int routes = db.ServiceBroker.Routes.Count;
                            if (routes > 0)
                            {
                                count += routes;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Rule:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (SelsaRen.Enforce.SqlServer.Rule dbRule in db.Rules)
                                SignalResultCountChanged(++count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.ServerDdlTrigger:
                        {
                            int triggers = srv.Triggers.Count;
                            if (triggers > 0)
                            {
                                count += triggers;
                                SignalResultCountChanged(count, rule);
                            }
                            break;
                        }
                    case SqlObjectTypeScope.ServerRole:
                        count += srv.Roles.Count;
                        SignalResultCountChanged(count, rule);
                        break;
                    case SqlObjectTypeScope.Service:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int services = db.ServiceBroker.Services.Count;
                            if (services > 0)
                            {
                                count += services;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Schema:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int schemas = db.Schemas.Count;
                            if (schemas > 0)
                            {
                                count += schemas;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Statistic:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                if (State == EngineState.Idle) break;
                                count += table.Statistics.Count;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.StoredProcedure:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            count += db.StoredProcedures.Count;
                            SignalResultCountChanged(count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.StoredProcedureParameter:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (StoredProcedure procedure in db.StoredProcedures)
                            {
                                count += procedure.Parameters.Count;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.SymmetricKey:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int keys = db.SymmetricKeys.Count;
                            if (keys > 0)
                            {
                                count += keys;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.Synonym:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            count += db.Synonyms.Count;
                            SignalResultCountChanged(count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.Table:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            count += db.Tables.Count;
                            SignalResultCountChanged(count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.Trigger:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (Table table in db.Tables)
                            {
                                count += table.Triggers.Count;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.User:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (User user in db.Users)
                                SignalResultCountChanged(++count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedDataType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int dataTypes = db.UserDefinedDataTypes.Count;
                            if (dataTypes > 0)
                            {
                                count += dataTypes;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedTableType:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int tableTypes = db.UserDefinedTableTypes.Count;
                            if (tableTypes > 0)
                            {
                                count += tableTypes;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedFunction:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            count += db.UserDefinedFunctions.Count;
                            SignalResultCountChanged(count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.UserDefinedFunctionParameter:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (UserDefinedFunction function in db.UserDefinedFunctions)
                            {
                                count += function.Parameters.Count;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                    case SqlObjectTypeScope.View:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            foreach (View view in db.Views)
                                SignalResultCountChanged(++count, rule);
                        }
                        break;
                    case SqlObjectTypeScope.XmlSchemaCollection:
                        foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        {
                            if (State == EngineState.Idle) break;
                            int collections = db.XmlSchemaCollections.Count;
                            if (collections > 0)
                            {
                                count += collections;
                                SignalResultCountChanged(count, rule);
                            }
                        }
                        break;
                }
                // Uses = rather than +=: the server share replaces any earlier value, and
                // GetResultItemsCountOnSqlScript then adds the script share on top.
                rule.ObjectsCount = count - previousCount;
            }
            // Scripts are counted with the same active database that the run uses when it
            // evaluates them.
            srv.Databases.ActiveDatabase = srv.Databases.Selected[0];
            foreach (SQLScript script in srv.SqlScripts)
                count += GetResultItemsCountOnSqlScript(script, theRules);
            srv.Databases.ActiveDatabase = null;
            State = EngineState.Idle;
            return count;
        }

        /// <summary>
        /// Picks the prefix by language: any language other than C# gets the VB form.
        /// </summary>
        private string SafeDataManipulation(EnforceRulePrincipal aRule)
        {
            if (aRule.Language != ConditionLanguage.CSharp)
                return SafeDataManipulationVB;
            return SafeDataManipulationC;
        }

        /// <summary>
        /// Compiles the condition without running it. A MultiObject rule is compiled against its
        /// first listed object type. Any exception means not compilable, with its message as the error.
        /// Otherwise a native return value of 0 means success, and errors holds the compiler's full
        /// list.
        /// </summary>
        public bool CanCompile(EnforceRulePrincipal aRule, string aScript, ConditionLanguage aLanguage, SqlObjectTypeScope anObjTypeValue, out CompilerErrorCollection errors)
        {
            bool canCompile = true;
            errors = null;
            try
            {
                ScriptHost host = GetScriptHost(aLanguage);
                Type ruleType = EnforceApplicationObject.GetEnforceRuleTypeFor(anObjTypeValue == SqlObjectTypeScope.MultiObject ? aRule.MultiObjects[0] : anObjTypeValue);
                // Unlike RunRuleVsObject, this compiles the condition as given, without the
                // FMTONLY prefix in front.
                CompilerResults results = host.CompileExecutor("MyRule", ruleType, aScript, new object[] { aRule });
                canCompile = results.NativeCompilerReturnValue == 0;
                errors = results.Errors;
            }
            catch (Exception ex)
            {
                canCompile = false;
                errors = new CompilerErrorCollection { new CompilerError { ErrorText = ex.Message } };
            }
            return canCompile;
        }

        /// <summary>
        /// Produces the source text that opens the class a condition is compiled into: the host's
        /// imported namespaces, then a MyRule class deriving from GenericEnforceRule of the object
        /// type's metadata class and implementing IExecutor, with an ActiveObject field and the
        /// opening of Execute. Header, condition and GetScriptFooter together form a complete C# or
        /// VB class. The host comes from GetScriptHost, so it is created and cached if it does not
        /// exist yet.
        /// </summary>
        public string GetScriptHeader(SqlObjectType anObjectType, ConditionLanguage aLanguage)
        {
            StringBuilder sb = new StringBuilder();
            ScriptHost host = GetScriptHost(aLanguage);
            string objectTypeName = EnforceApplicationObject.GetMetaDataObjectType(anObjectType.ObjectTypeValue).FullName;
            // The cast compares the condition language with the script language enum; any language
            // other than C# gets VB syntax.
            if ((ScriptLanguage)aLanguage == ScriptLanguage.CSharp)
            {
                foreach (string ns in host.ImportedNamespaces)
                {
                    sb.Append("using ");
                    sb.Append(ns);
                    sb.AppendLine(";");
                }
                sb.AppendLine();
                string baseClass = "GenericEnforceRule<" + objectTypeName + ">";
                sb.AppendLine(string.Format("public class MyRule : {0}, {1}", baseClass, typeof(IExecutor).FullName));
                sb.AppendLine("{");
                sb.AppendLine("/// <summary>Active object. Rule's condition checked against this object.</summary>");
                sb.AppendLine("public readonly " + objectTypeName + " ActiveObject;");
                sb.AppendLine("/// <summary>For internal use only.</summary>");
                sb.AppendLine("void SelsaRen.Enforce.ScriptingHost.IExecutor.Execute() {");
            }
            else
            {
                foreach (string ns in host.ImportedNamespaces)
                {
                    sb.Append("Imports ");
                    sb.AppendLine(ns);
                }
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendLine("Public Class MyRule");
                string baseClass = "GenericEnforceRule (Of " + objectTypeName + ")";
                sb.AppendLine(" Inherits " + baseClass);
                sb.AppendLine(" Implements " + typeof(IExecutor).FullName);
                sb.AppendLine();
                sb.AppendLine("''' <summary>Active object. Rule's condition checked against this object.</summary>");
                sb.AppendLine("Public ReadOnly ActiveObject As " + objectTypeName);
                sb.AppendLine();
                sb.AppendLine("''' <summary>For internal use only.</summary>");
                // VB names the implementing method freely and binds it to IExecutor.Execute
                // through the Implements clause.
                sb.AppendLine("Sub SelsaRen_Common_ScriptHost_IExecutor_Execute() Implements SelsaRen.Enforce.ScriptingHost.IExecutor.Execute");
                sb.AppendLine();
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Closes Execute and the class in the matching language: two braces for C#, End Sub and
        /// End Class for VB.
        /// </summary>
        public string GetScriptFooter(ConditionLanguage aLanguage)
        {
            if ((ScriptLanguage)aLanguage != ScriptLanguage.CSharp)
                return "\n\nEnd Sub\nEnd Class";
            return "\n}\n}";
        }

        /// <summary>
        /// Sends the running total and the rule being counted to progress listeners.
        /// </summary>
        private void SignalResultCountChanged(int aResultCount, EnforceRulePrincipal aRule)
        {
            if (OnResultsetCountChanged != null)
                OnResultsetCountChanged(this, new ResultsetItemScanEventArgs(aResultCount, aRule));
        }

        /// <summary>
        /// Runs the given rules over the connected server and its scripts into CurrentResultset,
        /// which must already exist (AddNewResultset creates it). Counters are reset, State goes to
        /// Running so the property setters stop raising selection events, ignored-rule settings are
        /// loaded, the rules run, statistics are computed, the log footer is written and State
        /// returns to Idle. Clearing scriptHost before and after leaves the run loop to choose each
        /// rule's host.
        /// </summary>
        public void RunRules(ICollection<EnforceRulePrincipal> theRules)
        {
            curRunErrorCount = 0;
            curRunImpactScore = 0;
            curRunViolationsCount = 0;
            State = EngineState.Running;
            CurrentResultsetItem = null;
            scriptHost = null;
            InitContexts();
            CurrentResultset.ReadIgnoredRulesFromXml();
            RunRulesOnServer(Server, theRules);
            CurrentResultset.ComputeStatistics();
            EndLogging();
            State = EngineState.Idle;
            scriptHost = null;
        }

        /// <summary>
        /// Appends to the caller's list one clone per object type of each MultiObject rule, each
        /// clone set to that single type, and returns the same list; the original MultiObject rules
        /// stay in it. Clones are collected first and added after the loop, because adding to a
        /// List during its own foreach throws. A MultiObject rule listing Table and View adds two
        /// clones, so three entries then stand for that rule.
        /// </summary>
        public List<EnforceRulePrincipal> SeparateMulties(List<EnforceRulePrincipal> theRules)
        {
            List<EnforceRulePrincipal> separated = new List<EnforceRulePrincipal>();
            foreach (EnforceRulePrincipal rule in theRules)
            {
                if (rule.ObjectTypeValue != SqlObjectTypeScope.MultiObject) continue;
                foreach (SqlObjectTypeScope objectTypeValue in rule.MultiObjects)
                {
                    EnforceRulePrincipal clone = (EnforceRulePrincipal)rule.MultiClone();
                    clone.ObjectType = ObjectTypes[objectTypeValue];
                    separated.Add(clone);
                }
            }
            foreach (EnforceRulePrincipal rule in separated)
                theRules.Add(rule);
            return theRules;
        }

        /// <summary>
        /// Maps the connected server's major version to the rule's per-version flag: 7 to MSSQL7, 8
        /// to MSSQL2000, 9 to MSSQL2005, 10 to MSSQL2008 or, when the minor version is 50,
        /// MSSQL2008R2, and so on up to 14 for MSSQLvNext. Any other major version, such as 15,
        /// counts as supported.
        /// </summary>
        private bool IsServerVersionSupported(EnforceRulePrincipal aRule)
        {
            switch (Server.Information.Version.Major)
            {
                case 7:
                    return aRule.MSSQL7;
                case 8:
                    return aRule.MSSQL2000;
                case 9:
                    return aRule.MSSQL2005;
                case 10:
                    if (Server.Information.Version.Minor != 50)
                        return aRule.MSSQL2008;
                    return aRule.MSSQL2008R2;
                case 11:
                    return aRule.MSSQL2012;
                case 12:
                    return aRule.MSSQL2014;
                case 13:
                    return aRule.MSSQL2016;
                case 14:
                    return aRule.MSSQLvNext;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Counts against the connected server, with the state and logging side effects of
        /// GetResultItemsCountOnServer.
        /// </summary>
        public int GetResultItemsCount(List<EnforceRulePrincipal> theRules)
        {
            return GetResultItemsCountOnServer(Server, theRules);
        }

        private void InitContexts()
        {
        }

        /// <summary>
        /// Evaluates one rule against one object and records the outcome. It attaches OnPass and
        /// OnViolate to the rule so the condition can report per-sub-object results, creates a Pass
        /// item, compiles the condition once per rule with the FMTONLY prefix, executes it, and
        /// maps exceptions to results. If the condition reported sub-object results, those items
        /// are the record; otherwise the single item is finished, filtered by the display options,
        /// counted and logged. The handlers are detached again on each return path.
        /// </summary>
        private RunResult RunRuleVsObject(EnforceRulePrincipal aRule, IRuledObjectBase anObject)
        {
            Exception runException = null;
            RunResult result = RunResult.Pass;
            CurrentExceptionRule = aRule;
            // Attached before the early returns below, which is why each of those returns detaches
            // them too; a handler left attached would be called twice on the rule's next
            // evaluation.
            aRule.OnPass += OnPass;
            aRule.OnViolation += OnViolate;
            m_curRule = aRule;
            m_curObject = anObject;
            // Cleared for each evaluation so that only this object's sub-object results are seen
            // afterwards.
            m_localResultSet.Clear();
            RunInfoBase runInfo = null;
            string dbName = string.Empty;
            // A stopped run returns Pass at once without creating an item.
            if (State == EngineState.Idle)
            {
                aRule.OnPass -= OnPass;
                aRule.OnViolation -= OnViolate;
                return result;
            }
            // For database-scoped rules, a database whose run info is Suspended is skipped with
            // Ignore and no item. The caller must have set ActiveDatabase, which is read here.
            if (!aRule.IsServerRelated())
            {
                dbName = Server.Databases.ActiveDatabase.Name;
                if (CurrentResultset.RunInfoNamed.ContainsKey(dbName) && CurrentResultset.RunInfoNamed[dbName].Suspended)
                {
                    aRule.OnPass -= OnPass;
                    aRule.OnViolation -= OnViolate;
                    return RunResult.Ignore;
                }
            }

            // Timing uses DateTime ticks of 100 ns each.
            ulong start = (ulong)DateTime.Now.Ticks;
            m_curStart = start;
            ulong finish = start;
            string message = string.Empty;
            // While Running this setter raises no OnResultsetItem, and it also sets CurrentRule
            // from the new item's rule.
            CurrentResultsetItem = CurrentResultset.NewItem;
            StringCollection logEntries = new StringCollection();
            m_curLogEntries = logEntries;
            SignalSqlObjectChanged(anObject);
            SelsaRen.Enforce.SqlServer.Database database = null;
            if (!aRule.IsServerRelated())
                database = Server.Databases.ActiveDatabase;
            m_curItemDatabase = database;
            // The item starts as Pass with zero elapsed time, so OnBeforeRunRule listeners and the
            // condition itself, through aRule.Result, get a complete item to work with.
            CurrentResultsetItem.Put(aRule, database, anObject, RunResult.Pass, 0, null, string.Empty, aRule.Impact);
            if (OnBeforeRunRule != null)
                OnBeforeRunRule(this, new ResultsetItemEventArgs(CurrentResultsetItem));
            try
            {
                aRule.ActiveObject = anObject;
                aRule.Result = CurrentResultsetItem;
                // Init hands the object and rule to the rule scripts; the finally block resets it
                // to nulls.
                EnforceApplicationObject.Init(anObject, aRule);
                Type ruleType = EnforceApplicationObject.GetEnforceRuleTypeFor(anObject);
                // Unsupported server versions and items matched by the resultset's ignore settings
                // become Ignore without the condition being run.
                if (!IsServerVersionSupported(aRule) || CurrentResultset.IgnoreDataBind(CurrentResultsetItem))
                    result = RunResult.Ignore;
                else
                {
                    // Compiled only the first time; later objects reuse the cached executor, so a
                    // changed condition takes effect only once Executor is null again.
                    if (aRule.Executor == null)
                        aRule.Executor = scriptHost.CreateExecutor("MyRule", ruleType, SafeDataManipulation(aRule) + aRule.Condition, new object[] { aRule });
                    aRule.Executor.Execute();
                    result = RunResult.Pass;
                }
            }
            catch (CompilerErrorException ex)
            {
                // Only the first compiler error is kept, both as the exception and as the message.
                runException = new Exception(ex.Errors[0].ErrorText);
                message = ex.Errors[0].ErrorText;
                result = RunResult.CompilerError;
            }
            catch (ScriptRuntimeException ex)
            {
                // Exceptions thrown inside the condition arrive wrapped, and the inner type
                // decides the result: SMO's UnknownPropertyException gives Error with Unsupported
                // property, IgnoreException gives Ignore, ViolationException gives Fail with no
                // message, EnforceException gives EnforceError, and anything else stays
                // RuntimeError. A ViolationException thrown by OnViolate for a whole-object
                // violation can arrive this way.
                runException = ex;
                message = ex.InnerException.Message;
                result = RunResult.RuntimeError;
                if (ex.InnerException is Microsoft.SqlServer.Management.Smo.UnknownPropertyException)
                {
                    message = "Unsupported property";
                    result = RunResult.Error;
                }
                else if (ex.InnerException is IgnoreException)
                {
                    message = "Ignored";
                    result = RunResult.Ignore;
                }
                else if (ex.InnerException is ViolationException)
                {
                    result = RunResult.Fail;
                    message = string.Empty;
                }
                else if (ex.InnerException is EnforceException)
                    result = RunResult.EnforceError;
            }
            catch (ViolationException ex)
            {
                // An unwrapped ViolationException keeps its message, such as the one OnViolate
                // passes when no sub-object is given.
                result = RunResult.Fail;
                message = ex.Message;
            }
            catch (IgnoreException)
            {
                message = "Ignored";
                result = RunResult.Ignore;
            }
            catch (Exception ex)
            {
                // A ThreadAbortException would be raised again at the end of the catch block;
                // ResetAbort cancels the abort so the run can go on with this pair recorded as
                // Error.
                if (ex is System.Threading.ThreadAbortException)
                    System.Threading.Thread.ResetAbort();
                runException = ex;
                message = ex.Message;
                result = RunResult.Error;
            }
            finally
            {
                // Runs for each outcome, so the rule never keeps its object or item after this
                // evaluation.
                finish = (ulong)DateTime.Now.Ticks;
                aRule.ActiveObject = null;
                aRule.Result = null;
                EnforceApplicationObject.Init(null, null);
            }

            // A condition that returned normally still fails if any sub-object item was reported
            // as Fail.
            if (result == RunResult.Pass)
            {
                foreach (ResultsetItem item in m_localResultSet)
                {
                    if (item.EvalResult == RunResult.Fail)
                    {
                        result = RunResult.Fail;
                        break;
                    }
                }
            }

            // Only when no sub-object items were reported is the single item finished, counted and
            // logged; otherwise OnPass and OnViolate have already done that for each sub-object.
            if (m_localResultSet.Count == 0)
            {
                // Adding 1 keeps elapsed at one tick or more, so equal start and finish give 1.
                ulong elapsed = finish + 1 - start;
                string objectName, fullObjectName;
                // Objects that are not SqlServerSubObject, such as the server itself, are logged
                // as n/a.
                SqlServerSubObject subObject = anObject as SqlServerSubObject;
                if (subObject == null)
                    objectName = fullObjectName = "n/a";
                else
                {
                    objectName = subObject.Name;
                    fullObjectName = EnforceApplicationObject.GetDisplayName(anObject);
                }
                logEntries.Add(string.Format("RULE ID.........: {0}", aRule.ID));
                logEntries.Add(string.Format("RULE NAME.......: {0}", aRule.Name));
                logEntries.Add(string.Format("OBJECT NAME.....: {0}", objectName));
                logEntries.Add(string.Format("FULL OBJECT NAME: {0}", fullObjectName));
                logEntries.Add(string.Format("OBJECT TYPE.....: {0}", anObject.SqlObjectType));
                logEntries.Add(string.Format("RESULT..........: {0}", result));
                // The error text is logged only for Error and CompilerError; the messages of
                // RuntimeError and EnforceError go to the item but not to this log line.
                logEntries.Add(string.Format("ERROR...........: {0}", result == RunResult.Error || result == RunResult.CompilerError ? message : string.Empty));
                if (CurrentResultsetItem.LogInfo.Length > 0)
                    logEntries.Add(CurrentResultsetItem.LogInfo);
                // Put overwrites the starting values with the final result, time, exception and
                // message, and keeps the impact already on the item.
                CurrentResultsetItem.Put(aRule, database, anObject, result, elapsed, runException, message, currentResultsetItem.Impact);
                switch (result)
                {
                    // Passed items carry no impact or advice; the display option decides between
                    // the visible list and FilteredOutResults.
                    case RunResult.Pass:
                        CurrentResultsetItem.Impact = 0;
                        CurrentResultsetItem.Advice = string.Empty;
                        if (Options.DisplayResultPassed.RunningValue)
                            CurrentResultset.Add(CurrentResultsetItem);
                        else
                            CurrentResultset.FilteredOutResults.Add(CurrentResultsetItem);
                        break;
                    case RunResult.Fail:
                        // Failures count toward the run totals and, for database rules, toward
                        // that database's run info, which is created under its name on first use.
                        if (Options.DisplayResultFailed.RunningValue)
                            CurrentResultset.Add(CurrentResultsetItem);
                        else
                            CurrentResultset.FilteredOutResults.Add(CurrentResultsetItem);
                        curRunViolationsCount++;
                        curRunImpactScore += aRule.Impact;
                        if (!aRule.IsServerRelated() && database != null)
                        {
                            dbName = database.Name;
                            if (CurrentResultset.RunInfoNamed.ContainsKey(dbName))
                                runInfo = CurrentResultset.RunInfoNamed[dbName];
                            else
                            {
                                runInfo = new DatabaseRunInfo(dbName);
                                CurrentResultset.RunInfoNamed.Add(dbName, runInfo);
                            }
                            runInfo.Violations++;
                            runInfo.Impact += aRule.Impact;
                        }
                        // When the database is Suspended after this update, the log notes whether
                        // the violation count or the impact score limit was reached, and later
                        // evaluations in that database return Ignore at the top of this method.
                        if (runInfo != null && runInfo.Suspended)
                        {
                            if (runInfo.SuspendReason == RunInfoBase.SuspendReasonTypes.Violations)
                                logEntries.Add(string.Format(Resources.MaxDBViolationCount, dbName));
                            else
                                logEntries.Add(string.Format(Resources.MaxDBImpactScore, dbName));
                        }
                        break;
                    case RunResult.Ignore:
                        // Ignored items are shown only when the option is on and the resultset's
                        // ignore settings match the item; otherwise they go neither to the visible
                        // list nor to FilteredOutResults.
                        CurrentResultsetItem.Impact = 0;
                        if (Options.DisplayResultIgnored.RunningValue && CurrentResultset.IgnoreDataBind(CurrentResultsetItem))
                        {
                            CurrentResultset.Add(CurrentResultsetItem);
                            CurrentResultsetItem.Advice = string.Empty;
                            CurrentResultsetItem.Notes = CurrentResultset.SetMessage(CurrentResultsetItem);
                        }
                        break;
                    default:
                        // The remaining results (CompilerError, RuntimeError, EnforceError and
                        // Error) are stored as Error with no impact, and the message and exception
                        // carry the detail.
                        CurrentResultsetItem.EvalResult = RunResult.Error;
                        CurrentResultsetItem.Impact = 0;
                        CurrentResultsetItem.Advice = string.Empty;
                        if (Options.DisplayResultErrors.RunningValue)
                            CurrentResultset.Add(CurrentResultsetItem);
                        else
                            CurrentResultset.FilteredOutResults.Add(CurrentResultsetItem);
                        curRunErrorCount++;
                        if (!aRule.IsServerRelated() && database != null)
                        {
                            dbName = database.Name;
                            if (CurrentResultset.RunInfoNamed.ContainsKey(dbName))
                                runInfo = CurrentResultset.RunInfoNamed[dbName];
                            else
                            {
                                runInfo = new DatabaseRunInfo(dbName);
                                CurrentResultset.RunInfoNamed.Add(dbName, runInfo);
                            }
                            runInfo.Errors++;
                        }
                        if (runInfo != null && runInfo.Suspended)
                            logEntries.Add(string.Format(Resources.MaxDBErrorCount, dbName));
                        break;
                }
                // Log files are collected once each on the resultset; an empty name means nothing
                // was written.
                string logFile = LogResultItem(logEntries);
                if (!CurrentResultset.LogFiles.Contains(logFile) && logFile.Length > 0)
                    CurrentResultset.LogFiles.Add(logFile);
            }

            // Listeners get each sub-object item, or the single item when no sub-object results
            // were reported.
            if (OnAfterRunRule != null)
            {
                if (m_localResultSet.Count > 0)
                {
                    foreach (ResultsetItem item in m_localResultSet)
                        OnAfterRunRule(this, new ResultsetItemEventArgs(item));
                }
                else
                    OnAfterRunRule(this, new ResultsetItemEventArgs(CurrentResultsetItem));
            }
            aRule.OnPass -= OnPass;
            aRule.OnViolation -= OnViolate;
            return result;
        }

        /// <summary>
        /// Returns the ticks since the previous slice plus one and starts a new slice, so
        /// m_curStart 1,000 and now 1,500 give 501, and m_curStart becomes 1,500.
        /// </summary>
        private ulong GetElapsedTime()
        {
            ulong now = (ulong)DateTime.Now.Ticks;
            ulong elapsed = now + 1 - m_curStart;
            m_curStart = now;
            return elapsed;
        }

        /// <summary>
        /// Handles the rule's violation event. With no sub-object it throws ViolationException, so
        /// the whole evaluation ends as Fail. With a sub-object it completes the current item as a
        /// Fail for that sub-object, files it by the display option, opens a new Pass item and
        /// hands it to the rule as Result for the next report, and updates the run and per-database
        /// counters in the same way a whole-object failure does.
        /// </summary>
        private void OnViolate(object sender, ViolateEventArgs eventArgs)
        {
            if (eventArgs.SubObject == null)
                throw new ViolationException(eventArgs.Message);

            ResultsetItem item = CurrentResultsetItem;
            item.Put(m_curRule, m_curItemDatabase, m_curObject, RunResult.Fail, GetElapsedTime(), null, eventArgs.Message, m_curRule.Impact);
            item.SubObject = eventArgs.SubObject;
            item.Context = eventArgs.Context;
            item.ContextIndex = eventArgs.Index;
            // A version or ignore-setting match marks the filed item as Ignore and attaches the
            // resultset's note to it.
            if (!IsServerVersionSupported(m_curRule) || CurrentResultset.IgnoreDataBind(CurrentResultsetItem))
            {
                CurrentResultsetItem.EvalResult = RunResult.Ignore;
                CurrentResultsetItem.Notes = CurrentResultset.SetMessage(CurrentResultsetItem);
            }
            if (Options.DisplayResultFailed.RunningValue)
                CurrentResultset.Add(item);
            else
                CurrentResultset.FilteredOutResults.Add(item);
            // A fresh item replaces the filed one, so the next report does not overwrite it.
            CurrentResultsetItem = CurrentResultset.NewItem;
            CurrentResultsetItem.Put(m_curRule, m_curItemDatabase, m_curObject, RunResult.Pass, 0, null, string.Empty, m_curRule.Impact);
            m_curRule.Result = CurrentResultsetItem;
            m_localResultSet.Add(item);
            curRunViolationsCount++;
            curRunImpactScore += m_curRule.Impact;
            RunInfoBase runInfo = null;
            string dbName = string.Empty;
            if (!m_curRule.IsServerRelated() && m_curItemDatabase != null)
            {
                dbName = m_curItemDatabase.Name;
                if (CurrentResultset.RunInfoNamed.ContainsKey(dbName))
                    runInfo = CurrentResultset.RunInfoNamed[dbName];
                else
                {
                    runInfo = new DatabaseRunInfo(dbName);
                    CurrentResultset.RunInfoNamed.Add(dbName, runInfo);
                }
                runInfo.Violations++;
                runInfo.Impact += m_curRule.Impact;
            }
            if (runInfo != null && runInfo.Suspended)
            {
                if (runInfo.SuspendReason == RunInfoBase.SuspendReasonTypes.Violations)
                    m_curLogEntries.Add(string.Format(Resources.MaxDBViolationCount, dbName));
                else
                    m_curLogEntries.Add(string.Format(Resources.MaxDBImpactScore, dbName));
            }
        }

        /// <summary>
        /// Handles the rule's pass event: the sender is recorded as the sub-object, the item is
        /// completed as Pass with no impact or advice, filed by the display option, and replaced
        /// with a fresh item as in OnViolate. No counters change.
        /// </summary>
        private void OnPass(object sender, string message)
        {
            ResultsetItem item = CurrentResultsetItem;
            item.Put(m_curRule, m_curItemDatabase, m_curObject, RunResult.Pass, GetElapsedTime(), null, message, m_curRule.Impact);
            item.SubObject = sender;
            item.Impact = 0;
            item.Advice = string.Empty;
            if (!IsServerVersionSupported(m_curRule) || CurrentResultset.IgnoreDataBind(CurrentResultsetItem))
            {
                CurrentResultsetItem.EvalResult = RunResult.Ignore;
                CurrentResultsetItem.Notes = CurrentResultset.SetMessage(CurrentResultsetItem);
            }
            if (Options.DisplayResultPassed.RunningValue)
                CurrentResultset.Add(item);
            else
                CurrentResultset.FilteredOutResults.Add(item);
            CurrentResultsetItem = CurrentResultset.NewItem;
            CurrentResultsetItem.Put(m_curRule, m_curItemDatabase, m_curObject, RunResult.Pass, 0, null, string.Empty, m_curRule.Impact);
            m_curRule.Result = CurrentResultsetItem;
            m_localResultSet.Add(item);
        }

        /// <summary>
        /// Writes nothing and returns an empty name while logging is off. Under the ErrorsAndTraces
        /// filter passed items are skipped, and any other filter logs all results. Returns the file
        /// that AppendInfo wrote to.
        /// </summary>
        private string LogResultItem(StringCollection logEntries)
        {
            string logFile = string.Empty;
            if (!Logger.IsEnabled)
                return logFile;
            if (Options.LogFilterType.RunningValue != LoggerFilterType.ErrorsAndTraces || CurrentResultsetItem.EvalResult != RunResult.Pass)
            {
                logEntries.Add(LOG_SINGLE_LINE);
                logFile = Logger.AppendInfo(logEntries);
            }
            return logFile;
        }

        /// <summary>
        /// Returns the first index whose key type is a declared primary key, or null when the table
        /// has none. The count and the run both use it, so their totals agree.
        /// </summary>
        private static Index GetPrimaryKey(TableViewBase tvb)
        {
            foreach (Index index in tvb.Indexes)
            {
                if (index.IndexKeyType == IndexKeyType.DriPrimaryKey)
                    return index;
            }
            return null;
        }

        #endregion

        #region --- Rulebase editing ---

        /// <summary>
        /// Creates a severity (when severity is null) or edits one; it counts as new when its ID
        /// equals NEW_ID. Names must be non-empty and unique, and keeping an existing severity's
        /// own name is allowed because the lookup returns that same object. ChangeItemKey is called
        /// while Name still holds the old key. An ArgumentException from the collection or the save
        /// becomes a validation EnforceException, and on success the project is marked dirty and
        /// OnSeverityChanged fires.
        /// </summary>
        public SeverityModel Update(SeverityModel severity, string newName, int newImageIndex, string newDesc, uint newImpact)
        {
            if (newName.Length == 0)
                throw new EnforceException("Severity name cannot be empty.", RunResult.Validation);
            if (severity == null)
                severity = Severities.NewItem;
            bool isNew = severity.ID == NEW_ID;
            if (isNew && Severities.Contains(newName))
                throw new EnforceException("Severity name already exists.", RunResult.Validation);
            if (!isNew && Severities.Contains(newName) && Severities[newName] != severity)
                throw new EnforceException("Severity name already exists.", RunResult.Validation);
            try
            {
                if (!isNew)
                    Severities.ChangeItemKey(severity, newName);
                severity.Name = newName;
                severity.ImageIndex = newImageIndex;
                severity.Description = newDesc;
                severity.Impact = newImpact;
                // Saved into the rulebase dataset before a new item joins the collection, so a
                // failed save leaves the collection unchanged.
                severity.Save(Project.Rulebase);
                if (isNew)
                    Severities.Add(severity);
            }
            catch (ArgumentException ex)
            {
                throw new EnforceException(ex.Message, RunResult.Validation);
            }
            Project.IsDirty = true;
            if (OnSeverityChanged != null)
                OnSeverityChanged(this, null);
            return severity;
        }

        /// <summary>
        /// Same flow as the severity Update: validate the name, detect a new item by NEW_ID, re-key
        /// on rename, save, add if new, mark the project dirty and raise OnCategoryChanged.
        /// </summary>
        public Category Update(Category category, string newName, string newDesc)
        {
            if (newName.Length == 0)
                throw new EnforceException("Category name cannot be empty.", RunResult.Validation);
            if (category == null)
                category = Categories.NewItem;
            bool isNew = category.ID == NEW_ID;
            if (isNew && Categories.Contains(newName))
                throw new EnforceException("Category name already exists.", RunResult.Validation);
            if (!isNew && Categories.Contains(newName) && Categories[newName] != category)
                throw new EnforceException("Category name already exists.", RunResult.Validation);
            try
            {
                if (!isNew)
                    Categories.ChangeItemKey(category, newName);
                category.Name = newName;
                category.Description = newDesc;
                category.Save(Project.Rulebase);
                if (isNew)
                    Categories.Add(category);
            }
            catch (ArgumentException ex)
            {
                throw new EnforceException(ex.Message, RunResult.Validation);
            }
            Project.IsDirty = true;
            if (OnCategoryChanged != null)
                OnCategoryChanged(this, null);
            return category;
        }

        /// <summary>
        /// Toggles a rule's active flag, saves it, refreshes its object type's rule list, and
        /// raises OnEnforceRule unless batchMode is set.
        /// </summary>
        public void Update(EnforceRulePrincipal aRule, bool newIsActive, bool batchMode)
        {
            aRule.IsActive = newIsActive;
            Project.IsDirty = true;
            aRule.Save(Project.Rulebase, false);
            aRule.ObjectType.UpdateRules();
            if (!batchMode)
                SignalRuleChanged(aRule);
        }

        public void SignalRuleChanged(EnforceRulePrincipal aRule)
        {
            if (OnEnforceRule != null)
                OnEnforceRule(this, new EnforceRuleEventArgs(aRule, true));
        }

        /// <summary>
        /// Validates and applies the editable rule fields, then saves the rule to the rulebase. The
        /// name is trimmed first, so surrounding spaces do not count toward the 64-character limit.
        /// A rule not yet in Rules is new and must have a unique name; an existing rule is not
        /// checked for name clashes here. newMultis replaces MultiObjects only when it is given.
        /// </summary>
        public void Update(EnforceRulePrincipal aRule, string newName, SqlObjectType newObjectType, Category newCategory, SeverityModel newSeverity, uint newImpact, bool newIsActive, string newDesc, string newAdvice, string newCondition, ConditionLanguage newLanguage, bool v7, bool v2000, bool v2005, bool v2008, bool v2008R2, bool v2012, bool v2014, bool v2016, bool vvNext, List<SqlObjectTypeScope> newMultis = null)
        {
            newName = newName.Trim();
            if (newName.Length > MAX_RULE_NAME_LENGTH)
                throw new EnforceException("Rule name must be less then " + MAX_RULE_NAME_LENGTH.ToString() + " characters long.", RunResult.Validation);
            if (newName.Length == 0)
                throw new EnforceException("Rule name must be known.", RunResult.Validation);
            bool isNew = !Rules.Contains(aRule);
            if (isNew && Rules.Contains(newName))
                throw new EnforceException("Rule with the same name already exists.", RunResult.Validation);
            if (newObjectType == null)
                throw new EnforceException("Object type cannot be empty.", RunResult.Validation);
            if (newCategory == null)
                throw new EnforceException("Category cannot be empty.", RunResult.Validation);
            if (newSeverity == null)
                throw new EnforceException("Severity cannot be empty.", RunResult.Validation);
            try
            {
                aRule.Name = newName;
                aRule.ObjectType = newObjectType;
                if (newMultis != null)
                    aRule.MultiObjects = newMultis;
                aRule.Category = newCategory;
                aRule.SeverityValue = newSeverity;
                aRule.Impact = newImpact;
                aRule.IsActive = newIsActive;
                aRule.Description = newDesc;
                aRule.Advice = newAdvice;
                // The condition is cleared before Language changes and set again afterwards, so
                // the new text is applied with the new language already in place.
                aRule.SetCondition(string.Empty, false);
                aRule.Language = newLanguage;
                aRule.SetCondition(newCondition, false);
                aRule.MSSQL7 = v7;
                aRule.MSSQL2000 = v2000;
                aRule.MSSQL2005 = v2005;
                aRule.MSSQL2008 = v2008;
                aRule.MSSQL2008R2 = v2008R2;
                aRule.MSSQL2012 = v2012;
                aRule.MSSQL2014 = v2014;
                aRule.MSSQL2016 = v2016;
                aRule.MSSQLvNext = vvNext;
                aRule.Save(Project.Rulebase);
                if (isNew)
                    Rules.Add(aRule);
                // The active and inactive rule lists are rebuilt after the save.
                Rules.UpdateActiveRules();
            }
            catch (ArgumentException ex)
            {
                throw new EnforceException(ex.Message, RunResult.Validation);
            }
            Project.IsDirty = true;
            currentRule = aRule;
            if (OnEnforceRule != null)
                OnEnforceRule(this, new EnforceRuleEventArgs(aRule, true));
        }

        /// <summary>
        /// Detaches the category's rules (their Category becomes null), removes it from the
        /// collection, deletes its dataset row when one exists, marks the project dirty and raises
        /// OnCategoryChanged.
        /// </summary>
        public void Delete(Category category)
        {
            foreach (EnforceRulePrincipal rule in category.Rules)
                rule.Category = null;
            Categories.Remove(category);
            DsRulebase.CategoryRow row = Rulebase.Category.FindBycategory_id(category.ID);
            if (row != null)
                row.Delete();
            Project.IsDirty = true;
            if (OnCategoryChanged != null)
                OnCategoryChanged(this, null);
        }

        /// <summary>
        /// Same steps as deleting a category, applied to a severity and its rules.
        /// </summary>
        public void Delete(SeverityModel severity)
        {
            foreach (EnforceRulePrincipal rule in severity.Rules)
                rule.SeverityValue = null;
            Severities.Remove(severity);
            DsRulebase.SeverityRow row = Rulebase.Severity.FindByseverity_id(severity.ID);
            if (row != null)
                row.Delete();
            Project.IsDirty = true;
            if (OnSeverityChanged != null)
                OnSeverityChanged(this, null);
        }

        /// <summary>
        /// Removes the rule and its dataset row, then refreshes the rule lists of its object type,
        /// severity and category (each when set) and the active and inactive lists before
        /// signalling the change.
        /// </summary>
        public void Delete(EnforceRulePrincipal aRule)
        {
            Rules.Remove(aRule);
            DsRulebase.RuleRow row = Rulebase.Rule.FindByrule_id(aRule.ID);
            if (row != null)
                row.Delete();
            if (aRule.ObjectType != null)
                aRule.ObjectType.UpdateRules();
            if (aRule.SeverityValue != null)
                aRule.SeverityValue.UpdateRules();
            if (aRule.Category != null)
                aRule.Category.UpdateRules();
            Rules.UpdateActiveRules();
            Project.IsDirty = true;
            SignalRuleChanged(aRule);
        }

        #endregion

        #region --- Properties ---

        public string LoggerFile
        {
            get { return loggerFile; }
            internal set { loggerFile = value; }
        }

        /// <summary>
        /// Created on first access with this controller as its owner.
        /// </summary>
        public Logger Logger
        {
            get
            {
                if (logger == null)
                    logger = new Logger(this);
                return logger;
            }
        }

        /// <summary>
        /// Loaded on first access from the last saved options and initialized once; later accesses
        /// return that same object.
        /// </summary>
        public Options Options
        {
            get
            {
                if (options == null)
                {
                    options = OptionsBase.GetLastOptions();
                    options.Initialize();
                }
                return options;
            }
        }

        /// <summary>
        /// Setting it also sets CurrentExceptionRule. OnEnforceRule fires only while Idle, and with
        /// false as the second argument, while the rule edits pass true.
        /// </summary>
        public EnforceRulePrincipal CurrentRule
        {
            get { return currentRule; }
            set
            {
                currentRule = value;
                currentExceptionRule = value;
                if (OnEnforceRule != null && State == EngineState.Idle)
                    OnEnforceRule(this, new EnforceRuleEventArgs(currentRule, false));
            }
        }

        public EnforceRulePrincipal CurrentExceptionRule
        {
            get { return currentExceptionRule; }
            set { currentExceptionRule = value; }
        }

        /// <summary>
        /// OnResultsetItem fires only on an actual change and only while Idle, but CurrentRule is
        /// updated on every assignment, to the item's rule or to null.
        /// </summary>
        public ResultsetItem CurrentResultsetItem
        {
            get { return currentResultsetItem; }
            set
            {
                if (currentResultsetItem != value)
                {
                    currentResultsetItem = value;
                    if (OnResultsetItem != null && State == EngineState.Idle)
                        OnResultsetItem(this, new ResultsetItemEventArgs(currentResultsetItem));
                }
                CurrentRule = currentResultsetItem != null ? currentResultsetItem.Rule : null;
            }
        }

        /// <summary>
        /// Created on first access; later accesses return the same object.
        /// </summary>
        public static Controller Instance
        {
            get
            {
                if (instance == null)
                    instance = new Controller();
                return instance;
            }
        }

        public void StartNewProject()
        {
            Project = new EnforceProject();
        }

        /// <summary>
        /// A blank project is created on first access. Assigning one clears the current rule and
        /// the run's script host, while the cached per-language hosts stay, and raises
        /// OnProjectChanged.
        /// </summary>
        public EnforceProject Project
        {
            get
            {
                if (project == null)
                    StartNewProject();
                return project;
            }
            private set
            {
                currentRule = null;
                project = value;
                scriptHost = null;
                SignalProjectChanged();
            }
        }

        public void SignalProjectChanged()
        {
            if (OnProjectChanged != null)
                OnProjectChanged(this, null);
        }

        public DsRulebase Rulebase
        {
            get { return Project.Rulebase; }
        }

        public SelsaRen.Enforce.SqlServer.Server Server
        {
            get { return server; }
        }

        public EnforceRulePrincipals ActiveRules
        {
            get { return Rules.ActiveRules; }
        }

        public EnforceRulePrincipals InactiveRules
        {
            get { return Rules.InactiveRules; }
        }

        public EnforceRulePrincipals Rules
        {
            get { return Project.Rules; }
        }

        public Categories Categories
        {
            get { return Project.Categories; }
        }

        public SqlObjectTypes ObjectTypes
        {
            get { return Project.ObjectTypes; }
        }

        public Severities Severities
        {
            get { return Project.Severities; }
        }

        /// <summary>
        /// A sorted read-only copy using SeverityModel's default comparison, not the
        /// descending-Impact order of the report helpers.
        /// </summary>
        public ICollection<SeverityModel> SortedSeverities
        {
            get
            {
                List<SeverityModel> sorted = new List<SeverityModel>(Project.Severities);
                sorted.Sort();
                return sorted.AsReadOnly();
            }
        }

        /// <summary>
        /// OnControllerStateChanged fires only when the value actually changes, and after it is
        /// stored, so handlers read the new State.
        /// </summary>
        public EngineState State
        {
            get { return state; }
            set
            {
                bool changed = state != value;
                state = value;
                if (changed && OnControllerStateChanged != null)
                    OnControllerStateChanged(this, new ControllerStateEventArgs(State));
            }
        }

        public Dictionary<int, Resultset> Resultsets
        {
            get { return resultsets; }
        }

        /// <summary>
        /// Null whenever CurrentResultsetID names no stored resultset.
        /// </summary>
        public Resultset CurrentResultset
        {
            get
            {
                if (Resultsets.ContainsKey(CurrentResultsetID))
                    return Resultsets[CurrentResultsetID];
                return null;
            }
        }

        /// <summary>
        /// Empty while no server is connected, even if a connection string was stored earlier.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (server == null)
                    return string.Empty;
                return connectionString;
            }
        }

        #endregion

        #region --- Project and connection ---

        /// <summary>
        /// A SystemException from saving is shown to the user in a message box instead of being
        /// thrown, and OnOptionsChanged is raised either way.
        /// </summary>
        public void SaveOptions()
        {
            try
            {
                Options.Save();
            }
            catch (SystemException ex)
            {
                MetroMessage.Exception((System.Windows.Forms.IWin32Window)null, ex);
            }
            InvokeOptionsChanged();
        }

        public void InvokeOptionsChanged()
        {
            if (OnOptionsChanged != null)
                OnOptionsChanged(this, null);
        }

        /// <summary>
        /// Saves each rule and raises OnEnforceRule for each one, then rebuilds the active and
        /// inactive lists once. The project is not marked dirty here.
        /// </summary>
        public void SetAllRulesActive(bool newIsActive)
        {
            foreach (EnforceRulePrincipal rule in Rules)
            {
                rule.IsActive = newIsActive;
                rule.Save(Project.Rulebase);
                SignalRuleChanged(rule);
            }
            Rules.UpdateActiveRules();
        }

        /// <summary>
        /// Writes a rulebase file holding only the given rules plus the categories, severities and
        /// object types they use. The live rulebase is untouched: a copy is made, AcceptChanges
        /// marks its rows unchanged so that Delete only flags them, and the second AcceptChanges
        /// removes the flagged rows before the XML is written without schema. Duplicate rule IDs in
        /// theRules make Dictionary.Add throw. Returns the number of rules written.
        /// </summary>
        public int ExportRules(List<EnforceRulePrincipal> theRules, string aFileName)
        {
            Dictionary<int, EnforceRulePrincipal> exportedRules = new Dictionary<int, EnforceRulePrincipal>();
            foreach (EnforceRulePrincipal rule in theRules)
                exportedRules.Add(rule.ID, rule);
            DsRulebase rulebase = (DsRulebase)Rulebase.Copy();
            rulebase.AcceptChanges();
            // Walks backwards so that removals from the collection never skip a row.
            for (int i = rulebase.Rule.Count - 1; i >= 0; i--)
            {
                DsRulebase.RuleRow row = rulebase.Rule[i];
                if (!exportedRules.ContainsKey(row.rule_id))
                    row.Delete();
            }
            // Runs after the rule deletions, so categories used only by dropped rules have no rule
            // rows left and are dropped too.
            for (int i = rulebase.Category.Count - 1; i >= 0; i--)
            {
                DsRulebase.CategoryRow row = rulebase.Category[i];
                if (row.GetRuleRows().Length == 0)
                    row.Delete();
            }
            for (int i = rulebase.Severity.Count - 1; i >= 0; i--)
            {
                DsRulebase.SeverityRow row = rulebase.Severity[i];
                if (row.GetRuleRows().Length == 0)
                    row.Delete();
            }
            for (int i = rulebase.ObjectType.Count - 1; i >= 0; i--)
            {
                DsRulebase.ObjectTypeRow row = rulebase.ObjectType[i];
                if (row.GetRuleRows().Length == 0)
                    row.Delete();
            }
            rulebase.AcceptChanges();
            rulebase.WriteXml(aFileName, XmlWriteMode.IgnoreSchema);
            return rulebase.Rule.Count;
        }

        public void Initialize()
        {
            // Forgets the server without raising OnServerChanged.
            server = null;
        }

        /// <summary>
        /// Falls back to the default folder when the name is empty; CreateDirectory also creates
        /// any missing parent folders.
        /// </summary>
        public void CreateFolder(string aFolderName, string aDefaultFolder)
        {
            string folder = aFolderName.Length == 0 ? aDefaultFolder : aFolderName;
            if (Directory.Exists(folder))
                return;
            Directory.CreateDirectory(folder);
        }

        public bool LoadProject(string filename)
        {
            return LoadProject(filename, true);
        }

        /// <summary>
        /// Both flags are ignored: this overload always loads the file as an add-in project.
        /// </summary>
        public bool LoadProject(string filename, bool Addin, bool AddinProject)
        {
            return LoadAddinProject(filename);
        }

        /// <summary>
        /// handleException is not used. The current project is replaced only when the file loads,
        /// and a full garbage collection is then forced.
        /// </summary>
        public bool LoadProject(string filename, bool handleException)
        {
            EnforceProject newProject = new EnforceProject();
            bool loaded = newProject.LoadFromFile(filename);
            if (loaded)
            {
                Project = newProject;
                GC.Collect();
            }
            return loaded;
        }

        public bool LoadAddinProject(string filename)
        {
            EnforceProject newProject = new EnforceProject(true);
            bool loaded = newProject.LoadFromFile(filename);
            if (loaded)
            {
                Project = newProject;
                GC.Collect();
            }
            return loaded;
        }

        /// <summary>
        /// Constructing an SMO Server makes its assembly load, so a missing SMO installation shows
        /// up here as a load exception.
        /// </summary>
        public static void CheckSmoInstalled()
        {
            new Microsoft.SqlServer.Management.Smo.Server();
        }

        private void PreConnectToServer()
        {
            server = null;
        }

        /// <summary>
        /// Wraps the chosen database name in brackets before it is looked up, so Sales becomes
        /// [Sales]; an empty name keeps the server's existing database selection.
        /// </summary>
        public void ConnectToServer(IDatabaseInfo dbInfo)
        {
            string selectedDatabase = null;
            if (!string.IsNullOrEmpty(dbInfo.DatabaseName))
                selectedDatabase = "[" + dbInfo.DatabaseName + "]";
            PreConnectToServer();
            connectionString = dbInfo.ConnectionString;
            PostConnectToServer(selectedDatabase);
        }

        /// <summary>
        /// On cancel, FileName stays empty and no script is opened; with no server the chosen
        /// script is not opened either. The name is returned either way.
        /// </summary>
        public string OpenSqlScript()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "SQL script files (*.sql)|*.sql|All files (*.*)|*.*";
            dialog.FilterIndex = 1;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && Server != null)
                Server.OpenSqlScript(dialog.FileName);
            return dialog.FileName;
        }

        /// <summary>
        /// Gets the server for the stored connection string. Without a chosen database, the names
        /// currently in Selected are collected and each database's Selected flag is set from that
        /// list. A chosen database found on the server is selected unless it is a system database.
        /// On any failure the connection is forgotten and the exception rethrown; OnServerChanged
        /// fires in both cases, with null after a failure.
        /// </summary>
        private void PostConnectToServer(string selectedDatabase)
        {
            try
            {
                server = SelsaRen.Enforce.SqlServer.Server.GetServer(connectionString);
                SelsaRen.Enforce.SqlServer.Server srv = server;
                scriptHost = null;
                if (string.IsNullOrEmpty(selectedDatabase))
                {
                    StringCollection selectedNames = new StringCollection();
                    foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases.Selected)
                        selectedNames.Add(db.Name);
                    foreach (SelsaRen.Enforce.SqlServer.Database db in srv.Databases)
                        db.Selected = selectedNames.Contains(db.Name);
                }
                if (!string.IsNullOrEmpty(selectedDatabase) && srv.Databases.Contains(selectedDatabase))
                {
                    SelsaRen.Enforce.SqlServer.Database db = srv.Databases[selectedDatabase];
                    db.Selected = !db.IsSystemObject;
                }
            }
            catch (Exception)
            {
                connectionString = string.Empty;
                server = null;
                throw;
            }
            finally
            {
                if (OnServerChanged != null)
                    OnServerChanged(this, new ServerEventArgs(server));
            }
        }

        /// <summary>
        /// Creates a resultset for the connected server, stores it under its ID and makes it
        /// current for the next run; an ID already present would make Dictionary.Add throw.
        /// </summary>
        public int AddNewResultset(int capacity)
        {
            Resultset rs = new Resultset(Server, capacity, DateTime.Now);
            resultsets.Add(rs.ID, rs);
            CurrentResultsetID = rs.ID;
            return rs.ID;
        }

        private void SignalSqlObjectChanged(IRuledObjectBase aContext)
        {
            if (OnCurrentContext != null)
                OnCurrentContext(this, new SqlDbObjectEventArgs(aContext));
        }

        /// <summary>
        /// Only sets State to Idle. The running loops see it at their next check, so the evaluation
        /// in progress finishes first.
        /// </summary>
        public void Stop()
        {
            State = EngineState.Idle;
        }

        internal void SignalEditCondition(EnforceRuleEventArgs args)
        {
            if (OnEnforceRuleConditionEdit != null)
                OnEnforceRuleConditionEdit(this, args);
        }

        #endregion

        #region --- Script hosts ---

        public ScriptHost GetScriptHost(EnforceRulePrincipal aRule)
        {
            return GetScriptHost(aRule.Language);
        }

        /// <summary>
        /// Any language other than C# is served by the VB host.
        /// </summary>
        public ScriptHost GetScriptHost(ConditionLanguage aLanguage)
        {
            if ((ScriptLanguage)aLanguage == ScriptLanguage.CSharp)
            {
                if (scriptHostCSharp == null)
                    scriptHostCSharp = CreateScriptHost(aLanguage);
                return scriptHostCSharp;
            }
            if (scriptHostVB == null)
                scriptHostVB = CreateScriptHost(aLanguage);
            return scriptHostVB;
        }

        /// <summary>
        /// Sets the namespaces that conditions can use without qualification and references
        /// System.Core for LINQ and System.Xml; VB hosts also import Microsoft.VisualBasic.
        /// </summary>
        private static ScriptHost CreateScriptHost(ConditionLanguage language)
        {
            ScriptHost host = new ScriptHost((ScriptLanguage)language);
            host.ImportedNamespaces.Add("System");
            host.ImportedNamespaces.Add("System.Linq");
            host.ImportedNamespaces.Add("System.Collections");
            host.ImportedNamespaces.Add("System.Collections.Specialized");
            host.ImportedNamespaces.Add("System.Collections.Generic");
            host.ImportedNamespaces.Add("System.Xml");
            host.ImportedNamespaces.Add("System.Text");
            host.ImportedNamespaces.Add("System.Text.RegularExpressions");
            host.ImportedNamespaces.Add("System.IO");
            host.ImportedNamespaces.Add("SelsaRen.Enforce.SqlMetaData");
            host.ImportedNamespaces.Add("SelsaRen.Enforce.SqlServer");
            host.ImportedNamespaces.Add("SelsaRen.Enforce.SqlScript");
            host.ImportedNamespaces.Add("SelsaRen.Enforce.SqlServer.Broker");
            if (language == ConditionLanguage.VbNet)
                host.ImportedNamespaces.Add("Microsoft.VisualBasic");
            host.ReferencedAssemblies.Add("System.Core.dll");
            host.ReferencedAssemblies.Add("System.Xml.dll");
            return host;
        }

        /// <summary>
        /// Makes a new host that is not cached, exposes the object as ActiveObject, and stores it
        /// in scriptHost, replacing the host chosen by the run loop.
        /// </summary>
        public ScriptHost GetScriptHost(EnforceRulePrincipal aRule, IRuledObjectBase anObject, ConditionLanguage aLanguage)
        {
            scriptHost = new ScriptHost((ScriptLanguage)aLanguage);
            scriptHost.AddCodeObject("ActiveObject", anObject);
            return scriptHost;
        }

        #endregion

        #endregion

        #region --- Report statistics ---

        /// <summary>
        /// Report statistics for one scope, the server or one database. Compute first fills the
        /// dictionaries and lists with zeros for each severity, category and object type, then
        /// counts the failed results among all items in scope, builds detail rows only from the
        /// caller's filtered items, and finally drops blank rows. ImpactTotal adds the severity
        /// Impact per violation, while ViolationsSeverityTotalsTotal adds the rule Impact.
        /// </summary>
        private abstract class DatabaseObjectStatisticsBase
        {
            protected IList<ResultsetItem> _filteredItems;
            protected IList<ResultsetItem> _allItems;
            protected string _name;
            public int ViolationsNumberTotal;
            public long ImpactTotal;
            public long ViolationsSeverityTotalsTotal;
            public long DetailsTotalImpact;
            public Dictionary<SeverityModel, int> ViolationsBySeverity = new Dictionary<SeverityModel, int>();
            public List<ViolationStatisticsByCategory> ViolationStatsByCategoryList = new List<ViolationStatisticsByCategory>();
            public Dictionary<SeverityModel, ViolationCountImpactPair> TotalViolsByCat = new Dictionary<SeverityModel, ViolationCountImpactPair>();
            public List<ViolationStatisticsByObjectType> ViolationStatsByObjectTypeList = new List<ViolationStatisticsByObjectType>();
            public Dictionary<SqlObjectType, int> TotalViolationsByObjectType = new Dictionary<SqlObjectType, int>();
            public Dictionary<SqlObjectType, uint> TotalImpactByObjectType = new Dictionary<SqlObjectType, uint>();
            public List<DatabaseObjectDetailsRow> DetailRowList = new List<DatabaseObjectDetailsRow>();

            public abstract void Compute();

            public DatabaseObjectStatisticsBase(IList<ResultsetItem> filteredItems, IList<ResultsetItem> allItems, string name)
            {
                _filteredItems = filteredItems;
                _allItems = allItems;
                _name = name;
            }

            /// <summary>
            /// Must run before any Populate method, because those index the dictionaries directly
            /// and would throw KeyNotFoundException for a missing key.
            /// </summary>
            protected void BuildDataStructures()
            {
                BuildViolationsBySeverityStructure();
                BuildViolationStatisticsByCategoryStructure();
                BuildTotalViolsByCatStructure();
                BuildViolationStatisticsByObjectTypeStructure();
                BuildTotalViolationsByObjectTypeStructure();
                BuildTotalImpactByObjectTypeStructure();
            }

            private void BuildViolationsBySeverityStructure()
            {
                foreach (SeverityModel sev in Controller.Instance.Severities)
                {
                    ViolationsBySeverity.Add(sev, 0);
                }
            }

            private void BuildViolationStatisticsByCategoryStructure()
            {
                Categories categories = Controller.Instance.Categories;
                Severities severities = Controller.Instance.Severities;
                foreach (Category category in categories)
                {
                    ViolationStatisticsByCategory stats = new ViolationStatisticsByCategory();
                    stats.Category = category;
                    foreach (SeverityModel sev in severities)
                        stats.ViolationStats.Add(sev, new ViolationCountImpactPair(0, 0));
                    ViolationStatsByCategoryList.Add(stats);
                }
            }

            private void BuildTotalViolsByCatStructure()
            {
                foreach (SeverityModel sev in Controller.Instance.Severities)
                    TotalViolsByCat.Add(sev, new ViolationCountImpactPair(0, 0));
            }

            private void BuildViolationStatisticsByObjectTypeStructure()
            {
                SqlObjectTypes objectTypes = Controller.Instance.ObjectTypes;
                Severities severities = Controller.Instance.Severities;
                foreach (SqlObjectType objectType in objectTypes)
                {
                    ViolationStatisticsByObjectType stats = new ViolationStatisticsByObjectType();
                    stats.ObjectType = objectType;
                    foreach (SeverityModel sev in severities)
                        stats.ViolationStats.Add(sev, 0);
                    ViolationStatsByObjectTypeList.Add(stats);
                }
            }

            private void BuildTotalViolationsByObjectTypeStructure()
            {
                foreach (SqlObjectType objectType in Controller.Instance.ObjectTypes)
                    TotalViolationsByObjectType.Add(objectType, 0);
            }

            private void BuildTotalImpactByObjectTypeStructure()
            {
                foreach (SqlObjectType objectType in Controller.Instance.ObjectTypes)
                    TotalImpactByObjectType.Add(objectType, 0);
            }

            /// <summary>
            /// Removes severities with zero violations from ViolationsBySeverity, and category or
            /// object-type rows in which every severity count is zero. The per-row severity
            /// dictionaries keep their zero entries, so each remaining row still has a cell per
            /// severity. The lists are walked from the end so that RemoveAt does not shift rows
            /// still to be checked.
            /// </summary>
            protected void RemoveBlankRows()
            {
                List<SeverityModel> blankSeverities = new List<SeverityModel>();
                foreach (SeverityModel sev in ViolationsBySeverity.Keys)
                {
                    if (ViolationsBySeverity[sev] == 0)
                        blankSeverities.Add(sev);
                }
                foreach (SeverityModel sev in blankSeverities)
                    ViolationsBySeverity.Remove(sev);

                for (int i = ViolationStatsByCategoryList.Count; i > 0; i--)
                {
                    bool isBlank = true;
                    foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in ViolationStatsByCategoryList[i - 1].ViolationStats)
                    {
                        if (pair.Value.ViolationCount > 0)
                        {
                            isBlank = false;
                            break;
                        }
                    }
                    if (isBlank)
                        ViolationStatsByCategoryList.RemoveAt(i - 1);
                }

                for (int i = ViolationStatsByObjectTypeList.Count; i > 0; i--)
                {
                    bool isBlank = true;
                    foreach (KeyValuePair<SeverityModel, int> pair in ViolationStatsByObjectTypeList[i - 1].ViolationStats)
                    {
                        if (pair.Value > 0)
                        {
                            isBlank = false;
                            break;
                        }
                    }
                    if (isBlank)
                        ViolationStatsByObjectTypeList.RemoveAt(i - 1);
                }
            }
        }

        /// <summary>
        /// Counts only items whose rule is server-related. Fail items feed the tallies, and each
        /// filtered server item becomes a detail row with its impact added to DetailsTotalImpact.
        /// </summary>
        private class ServerStatistics : DatabaseObjectStatisticsBase
        {
            public ServerStatistics(IList<ResultsetItem> filteredItems, IList<ResultsetItem> allItems, string serverName)
                : base(filteredItems, allItems, serverName)
            {
            }

            public override void Compute()
            {
                BuildDataStructures();
                foreach (ResultsetItem item in _allItems)
                {
                    if (item.Rule.IsServerRelated())
                    {
                        PopulateViolationsBySeverityOutputData(item);
                        PopulateViolationStatisticsByCategoryOutputData(item);
                        PopulateViolationStatisticsByObjectTypeOutputData(item);
                    }
                }
                foreach (ResultsetItem item in _filteredItems)
                {
                    if (item.Rule.IsServerRelated())
                    {
                        AddServerDetailsRow(item);
                        DetailsTotalImpact += item.Impact;
                    }
                }
                RemoveBlankRows();
            }

            private void PopulateViolationsBySeverityOutputData(ResultsetItem anItem)
            {
                if (anItem.EvalResult == RunResult.Fail)
                {
                    ViolationsBySeverity[anItem.Severity] = ViolationsBySeverity[anItem.Severity] + 1;
                    ViolationsNumberTotal++;
                    ImpactTotal += anItem.Severity.Impact;
                    ViolationsSeverityTotalsTotal += anItem.Rule.Impact;
                }
            }

            private void AddServerDetailsRow(ResultsetItem anItem)
            {
                ServerDetailsRow row = new ServerDetailsRow();
                row.ID = anItem.Rule.ID;
                row.Status = anItem.EvalResult.ToString();
                row.Category = anItem.Rule.CategoryName;
                row.Severity = anItem.Rule.Severity.Name;
                row.RuleName = anItem.Rule.Name;
                row.ObjectType = anItem.SqlObject.SqlObjectType.ToString();
                row.ObjectName = EnforceApplicationObject.GetDisplayName(anItem.SqlObject);
                row.Impact = anItem.Impact;
                DetailRowList.Add(row);
            }

            private void PopulateViolationStatisticsByCategoryOutputData(ResultsetItem anItem)
            {
                if (anItem.EvalResult != RunResult.Fail) return;
                foreach (ViolationStatisticsByCategory stats in ViolationStatsByCategoryList)
                {
                    // Categories are matched by name, so each failure is counted under the row
                    // whose name equals the rule's category name.
                    if (stats.Category.Name == anItem.Rule.CategoryName)
                    {
                        stats.ViolationStats[anItem.Severity].ViolationCount++;
                        stats.ViolationStats[anItem.Severity].Impact += anItem.Impact;
                        TotalViolsByCat[anItem.Severity].ViolationCount++;
                        TotalViolsByCat[anItem.Severity].Impact += anItem.Impact;
                    }
                }
            }

            private void PopulateViolationStatisticsByObjectTypeOutputData(ResultsetItem anItem)
            {
                if (anItem.EvalResult != RunResult.Fail) return;
                foreach (ViolationStatisticsByObjectType stats in ViolationStatsByObjectTypeList)
                {
                    if (stats.ObjectType.Name == anItem.Rule.ObjectType.Name)
                    {
                        stats.ViolationStats[anItem.Severity] = stats.ViolationStats[anItem.Severity] + 1;
                        TotalViolationsByObjectType[anItem.Rule.ObjectType]++;
                        TotalImpactByObjectType[anItem.Rule.ObjectType] += anItem.Impact;
                    }
                }
            }
        }

        /// <summary>
        /// Counts only items of database-scoped rules for the named database. Items with no
        /// database pass the outer filter and can become detail rows, but IsViolationInDatabase
        /// requires a matching database, so they add nothing to the tallies.
        /// </summary>
        private class DatabaseStatistics : DatabaseObjectStatisticsBase
        {
            public DatabaseStatistics(IList<ResultsetItem> filteredItems, IList<ResultsetItem> allItems, string databaseName)
                : base(filteredItems, allItems, databaseName)
            {
            }

            public override void Compute()
            {
                BuildDataStructures();
                foreach (ResultsetItem item in _allItems)
                {
                    if (item.Rule.IsServerRelated()) continue;
                    if (item.Database == null || item.Database.Name == _name)
                    {
                        PopulateViolationsBySeverityOutputData(item);
                        PopulateViolationStatisticsByCategoryOutputData(item);
                        PopulateViolationStatisticsByObjectTypeOutputData(item);
                    }
                }
                foreach (ResultsetItem item in _filteredItems)
                {
                    if (item.Rule.IsServerRelated()) continue;
                    if (item.Database == null || item.Database.Name == _name)
                    {
                        AddDatabaseDetailsRow(item);
                        DetailsTotalImpact += item.Impact;
                    }
                }
                RemoveBlankRows();
            }

            private void AddDatabaseDetailsRow(ResultsetItem anItem)
            {
                DatabaseDetailsRow row = new DatabaseDetailsRow();
                row.ID = anItem.Rule.ID;
                row.Status = anItem.EvalResult.ToString();
                row.Category = anItem.Rule.CategoryName;
                row.Severity = anItem.Rule.Severity.Name;
                row.RuleName = anItem.Rule.Name;
                row.ObjectType = anItem.SqlObject.SqlObjectType.ToString();
                row.ObjectName = anItem.GridDisplayName;
                // A script statement is reported as its own parent; other objects use the parent
                // that EnforceApplicationObject resolves.
                IRuledObjectBase parent = anItem.SqlObject.SqlObjectType == SqlObjectTypeScope.SQLScript ? anItem.SqlObject : EnforceApplicationObject.GetParentFor(anItem.SqlObject);
                row.ParentType = parent.SqlObjectType.ToString();
                row.ParentName = EnforceApplicationObject.GetDisplayName(parent, false);
                row.Schema = anItem.Owner;
                row.Impact = anItem.Impact;
                DetailRowList.Add(row);
            }

            private bool IsViolationInDatabase(ResultsetItem anItem)
            {
                return anItem.Database != null && anItem.Database.Name == _name && anItem.EvalResult == RunResult.Fail;
            }

            private void PopulateViolationsBySeverityOutputData(ResultsetItem anItem)
            {
                if (IsViolationInDatabase(anItem))
                {
                    ViolationsBySeverity[anItem.Severity] = ViolationsBySeverity[anItem.Severity] + 1;
                    ViolationsNumberTotal++;
                    ImpactTotal += anItem.Severity.Impact;
                    ViolationsSeverityTotalsTotal += anItem.Rule.Impact;
                }
            }

            private void PopulateViolationStatisticsByCategoryOutputData(ResultsetItem anItem)
            {
                if (!IsViolationInDatabase(anItem)) return;
                foreach (ViolationStatisticsByCategory stats in ViolationStatsByCategoryList)
                {
                    if (stats.Category.Name == anItem.Rule.CategoryName)
                    {
                        stats.ViolationStats[anItem.Severity].ViolationCount++;
                        stats.ViolationStats[anItem.Severity].Impact += anItem.Impact;
                        TotalViolsByCat[anItem.Severity].ViolationCount++;
                        TotalViolsByCat[anItem.Severity].Impact += anItem.Impact;
                    }
                }
            }

            private void PopulateViolationStatisticsByObjectTypeOutputData(ResultsetItem anItem)
            {
                if (!IsViolationInDatabase(anItem)) return;
                foreach (ViolationStatisticsByObjectType stats in ViolationStatsByObjectTypeList)
                {
                    if (stats.ObjectType.Name == anItem.Rule.ObjectType.Name)
                    {
                        stats.ViolationStats[anItem.Severity] = stats.ViolationStats[anItem.Severity] + 1;
                        TotalViolationsByObjectType[anItem.Rule.ObjectType]++;
                        TotalImpactByObjectType[anItem.Rule.ObjectType] += anItem.Impact;
                    }
                }
            }
        }

        private class ViolationStatisticsByCategory
        {
            public Category Category = new Category();
            public Dictionary<SeverityModel, ViolationCountImpactPair> ViolationStats = new Dictionary<SeverityModel, ViolationCountImpactPair>();

            public override string ToString()
            {
                string text = "Violations/Impact for category '" + Category.Name + "':";
                foreach (KeyValuePair<SeverityModel, ViolationCountImpactPair> pair in ViolationStats)
                    text = text + pair.Key.Name + " " + pair.Value.ViolationCount.ToString() + "/" + pair.Value.Impact.ToString() + ",";
                return text;
            }
        }

        /// <summary>
        /// A class rather than a struct, so code can change ViolationCount and Impact in place
        /// through a dictionary indexer; with a struct that update would not compile.
        /// </summary>
        private class ViolationCountImpactPair
        {
            public int ViolationCount;
            public uint Impact;

            public ViolationCountImpactPair(int violationCount, uint impact)
            {
                ViolationCount = violationCount;
                Impact = impact;
            }
        }

        /// <summary>
        /// Holds plain ints, so updates go through reassigning the dictionary value.
        /// </summary>
        private class ViolationStatisticsByObjectType
        {
            public SqlObjectType ObjectType;
            public Dictionary<SeverityModel, int> ViolationStats = new Dictionary<SeverityModel, int>();

            public override string ToString()
            {
                int total = 0;
                foreach (KeyValuePair<SeverityModel, int> pair in ViolationStats)
                    total += pair.Value;
                return "Violations for object type '" + ObjectType.Name + "':" + total.ToString();
            }
        }

        /// <summary>
        /// Shared base so that server and database detail rows fit one list type; the iteration
        /// methods cast each row back to its concrete type.
        /// </summary>
        private abstract class DatabaseObjectDetailsRow
        {
        }

        private class ServerDetailsRow : DatabaseObjectDetailsRow
        {
            public int ID;
            public string Status;
            public string Category;
            public string Severity;
            public string RuleName;
            public string ObjectType;
            public string ObjectName;
            public double Impact;
        }

        private class DatabaseDetailsRow : DatabaseObjectDetailsRow
        {
            public int ID;
            public string Status;
            public string Category;
            public string Severity;
            public string RuleName;
            public string ObjectType;
            public string ObjectName;
            public string ParentName;
            public string ParentType;
            public string Schema;
            public uint Impact;
        }

        /// <summary>
        /// Handles the optional sections of the HTML templates, marked [[[NAME]]] and [[[/NAME]]].
        /// ContainsNode needs both markers, with the first end marker after the first start marker.
        /// Each method handles the first pair and calls itself again while another pair remains.
        /// </summary>
        private static class CustomTagParser
        {
            /// <summary>
            /// Keeps the section's content and removes only its markers, for every pair with this
            /// name.
            /// </summary>
            public static string RemoveNodeStartEndTags(string input, string nodeName)
            {
                if (!ContainsNode(input, nodeName))
                    return input;
                string startTag = "[[[" + nodeName + "]]]";
                string endTag = "[[[/" + nodeName + "]]]";
                int startIndex = input.IndexOf(startTag, 0);
                int endIndex = input.IndexOf(endTag, 0);
                StringBuilder sb = new StringBuilder();
                sb.Append(input.Substring(0, startIndex));
                // Equals endIndex minus startIndex minus the start marker's length, because the
                // end marker is one character longer. In ab[[[X]]]cd[[[/X]]]e, startIndex 2,
                // endIndex 11 and end marker length 8 give 11 + 1 - 2 - 8 = 2, the length of cd,
                // and the result is abcde.
                int innerLength = endIndex + 1 - startIndex - endTag.Length;
                sb.Append(input.Substring(startIndex + startTag.Length, innerLength));
                sb.Append(input.Substring(endIndex + endTag.Length));
                if (ContainsNode(sb.ToString(), nodeName))
                    sb.Replace(sb.ToString(), RemoveNodeStartEndTags(sb.ToString(), nodeName));
                return sb.ToString();
            }

            /// <summary>
            /// Cuts everything from the start marker through the end of the end marker, so
            /// ab[[[X]]]cd[[[/X]]]e becomes abe.
            /// </summary>
            public static string RemoveNode(string input, string nodeName)
            {
                if (!ContainsNode(input, nodeName))
                    return input;
                string endTag = "[[[/" + nodeName + "]]]";
                StringBuilder sb = new StringBuilder();
                int startIndex = input.IndexOf("[[[" + nodeName + "]]]", 0);
                int endIndex = input.IndexOf(endTag, 0);
                sb.Append(input.Substring(0, startIndex));
                sb.Append(input.Substring(endIndex + endTag.Length));
                if (ContainsNode(sb.ToString(), nodeName))
                    sb.Replace(sb.ToString(), RemoveNode(sb.ToString(), nodeName));
                return sb.ToString();
            }

            public static bool ContainsNode(string input, string nodeName)
            {
                int startIndex = input.IndexOf("[[[" + nodeName + "]]]", 0);
                int endIndex = input.IndexOf("[[[/" + nodeName + "]]]", 0);
                return startIndex >= 0 && endIndex >= 0 && endIndex > startIndex;
            }
        }

        #endregion
	}
}

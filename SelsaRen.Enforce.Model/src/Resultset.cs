/*
 * Collects the results of one rule run against a server and derives totals, per-database and
 * per-script verdicts, counts and XML exports from them. Kept items live in the base collection
 * and filtered-out items in a separate list; GetAllResults joins the two, and most parameterless
 * queries pass that combined list to an overload that takes an explicit item list.
 * ComputeStatistics must run before the impact, error, violation, object and rule properties hold
 * values. ReadIgnoredRulesFromXml fills the ignore lists that IgnoreDataBind and SetMessage match
 * items against, so it (or the two list setters) must run before either of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.Model
{
    public class Resultset : ModelCollection<string, ResultsetItem>
    {
        /// <summary>
        /// Set only by the constructor and returned by TimeStarted; it stays default(DateTime) when
        /// the caller passes no start time.
        /// </summary>
        public DateTime timeStarted;
        /// <summary>
        /// Items held apart from the main collection; they are still counted by GetAllResults and
        /// so by every query built on it.
        /// </summary>
        readonly List<ResultsetItem> filteredOutResults = new List<ResultsetItem>();
        /// <summary>
        /// Keyed by database name, or by SQLScript.BRIEF for script runs; a Suspended entry here
        /// makes the matching verdict method return Fail before any item is examined.
        /// </summary>
        readonly Dictionary<string, RunInfoBase> runInfo = new Dictionary<string, RunInfoBase>();
        /// <summary>
        /// Shared by every instance, so IDs count up across the whole process rather than per
        /// server.
        /// </summary>
        static int nextResultsetId = 1;
        public readonly Server Server;
        /// <summary>
        /// Rebuilt from scratch by ComputeStatistics; until then both lists are empty.
        /// </summary>
        List<IRuledObjectBase> distinctObjects = new List<IRuledObjectBase>();
        List<EnforceRulePrincipal> distinctRules = new List<EnforceRulePrincipal>();
        List<IgnoreResultItem> ignoredResults;
        List<string> ignoredObjectNames;

        /// <summary>
        /// These totals stay zero until ComputeStatistics fills them.
        /// </summary>
        uint impactScore;

        uint errorCount;

        uint violationCount;

        uint ruleCount;

        uint objectCount;

        public StringCollection LogFiles = new StringCollection();

        /// <summary>
        /// Stored from the constructor's capacity argument and only exposed through
        /// ExpectedResultsCount.
        /// </summary>
        internal int expectedResultsCount;

        public readonly int ID;

        /// <summary>
        /// Takes the next ID from the shared counter, so creating an instance always consumes an
        /// ID.
        /// </summary>
        internal Resultset(Server server, int capacity, DateTime TimeStarted = default)
        {
            ID = GetResultsetId();
            expectedResultsCount = capacity;
            Server = server;
            timeStarted = TimeStarted;
        }

        public IList<ResultsetItem> FilteredOutResults
        {
            get { return filteredOutResults; }
        }

        public DateTime TimeStarted
        {
            get { return timeStarted; }
        }



        /// <summary>
        /// Returns a new list with the kept items first and the filtered-out items after them, so
        /// callers can change it without touching this collection.
        /// </summary>
        public IList<ResultsetItem> GetAllResults()
        {
            var result = new List<ResultsetItem>(this);
            foreach (var item in FilteredOutResults)
            {
                result.Add(item);
            }

            return result;
        }


        public Dictionary<string, RunInfoBase> RunInfoNamed
        {
            get { return runInfo; }
        }

        /// <summary>
        /// Resets and recomputes the totals and distinct lists over all results, including
        /// filtered-out ones. Example: one Fail with impact 5 and one Error with impact 3 give
        /// ImpactScore 8, ViolationCount 1, ErrorCount 1.
        /// </summary>
        public void ComputeStatistics()
        {
            impactScore = 0;
            errorCount = 0;
            violationCount = 0;
            distinctObjects = new List<IRuledObjectBase>();
            distinctRules = new List<EnforceRulePrincipal>();
            foreach (var item in GetAllResults())
            {
                // Only Fail and Error add impact; Skipped and CurrentlySuspended items, and any
                // other outcome, add none but still count toward the distinct objects and rules
                // below.
                switch (item.EvalResult)
                {
                    case RunResultScope.Fail:

                        impactScore += item.Severity.Impact;
                        violationCount++;
                        break;
                    case RunResultScope.Error:
                        impactScore += item.Severity.Impact;
                        errorCount++;
                        break;
                    case RunResultScope.Skipped:
                        break;
                    case RunResultScope.CurrentlySuspended:
                        break;
                }

                // Contains uses equality on the object, so the same object met by several rules is
                // listed once.
                if (!distinctObjects.Contains(item.SqlObject))
                {
                    distinctObjects.Add(item.SqlObject);
                }

                if (!distinctRules.Contains(item.Rule))
                {
                    distinctRules.Add(item.Rule);
                }
            }
        }

        public List<IRuledObjectBase> SqlObjects
        {
            get { return distinctObjects; }
        }

        public List<EnforceRulePrincipal> Rules
        {
            get { return distinctRules; }
        }

        public uint ImpactScore
        {
            get { return impactScore; }
        }

        public uint ErrorCount
        {
            get { return errorCount; }
        }

        public uint ViolationCount
        {
            get { return violationCount; }
        }


        public uint RuleCount
        {
            get { return ruleCount; }
        }

        public uint ObjectCount
        {
            get { return objectCount; }
        }

        public int ExpectedResultsCount
        {
            get { return expectedResultsCount; }
        }




        public override string ToString()
        {
            return "Results " + ID;
        }

        #region protected
        internal override void Load(DataSet ds)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        internal override void Save(DataSet ds)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        public override ResultsetItem NewItem
        {
            // Creates an item bound to this resultset without adding it to the collection.
            get { return new ResultsetItem(this); }
        }


        /// <summary>
        /// Sums only the kept items; filtered-out results are not included in the elapsed time.
        /// </summary>
        public ulong GetTimeElapsed()
        {
            ulong result = 0;
            foreach (var item in this)
            {
                result += item.TimeElapsed;
            }

            return result;
        }

        public ICollection<Database> GetDatabases()
        {
            return GetDatabases(GetAllResults());
        }

        /// <summary>
        /// Returns each non-null database once, in the order it is first seen among the items.
        /// </summary>
        public ICollection<Database> GetDatabases(ICollection<ResultsetItem> theItems)
        {
            List<Database> result = new List<Database>();

            foreach (var item in theItems)
            {
                if (!result.Contains(item.Database) && item.Database != null)
                {
                    result.Add(item.Database);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a document with a resultset root holding title, datetime and server elements, the
        /// optional totals, then one child element per item produced by the item itself.
        /// </summary>
        internal XmlDocument ExportToXML(ICollection<ResultsetItem> theItems, ResultsetExportFlags exportFlags)
        {
            XmlDocument result = new XmlDocument();
            XmlElement newElement = result.CreateElement("resultset");

            result.AppendChild(newElement);

            newElement = result.DocumentElement;

            //TITLE
            XmlElement ResultsetTitle = result.CreateElement("title");
            ResultsetTitle.InnerText = "SelsaRen Enforce Report";
            newElement.AppendChild(ResultsetTitle);
            //DATE TIME
            XmlElement ResultsetDateTime = result.CreateElement("datetime");
            // Uses the time of export, not TimeStarted.
            ResultsetDateTime.InnerText = (DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            newElement.AppendChild(ResultsetDateTime);
            //SERVER
            XmlElement ResultsetServer = result.CreateElement("server");
            ResultsetServer.InnerText = Server.Name;
            newElement.AppendChild(ResultsetServer);
            //COMPUTE TIME & IMPACT
            ulong totalTime = 0;
            ulong totalImpact = 0;
            // Totals cover every passed item whatever its outcome, so the exported impact can
            // exceed ImpactScore, which counts only Fail and Error items.
            foreach (var item in theItems)
            {
                totalTime += item.TimeElapsed;
                totalImpact += item.Severity.Impact;
            }

            // Each total is written only when its flag bit is set in exportFlags.
            if ((exportFlags & ResultsetExportFlags.TotalTimeElapsed) == ResultsetExportFlags.TotalTimeElapsed)
            {
                XmlElement ResultsetElapsedTime = result.CreateElement("totalTimeElapsed");
                ResultsetElapsedTime.InnerText = totalTime.ToString();
                newElement.AppendChild(ResultsetElapsedTime);
            }
            if ((exportFlags & ResultsetExportFlags.TotalSeverityImpact) == ResultsetExportFlags.TotalSeverityImpact)
            {
                XmlElement ResultsetImpact = result.CreateElement("totalImpact");
                ResultsetImpact.InnerText = totalImpact.ToString();
                newElement.AppendChild(ResultsetImpact);
            }
            //ADD ALL ITEMS
            foreach (var item in theItems)
            {
                newElement.AppendChild(item.ToXmlElement(result, exportFlags));
            }

            return result;
        }

        /// <summary>
        /// Returns a sorted copy of the kept items ordered by database; filtered-out results are
        /// not included and the collection itself is not reordered.
        /// </summary>
        public List<ResultsetItem> GetFixSQL()
        {
            var sorted = new List<ResultsetItem>(this.Items);
            sorted.Sort(CompareItemsByDatabase);
            return sorted;
        }

        /// <summary>
        /// Items without a database sort before all others; otherwise the databases' ToString texts
        /// decide, using culture-sensitive string comparison.
        /// </summary>
        public static int CompareItemsByDatabase(ResultsetItem i0, ResultsetItem i1)
        {
            if (i0.Database == null && i1.Database == null)
            {
                return 0;
            }
            else if (i0.Database == null)
            {
                return -1;
            }
            else if (i1.Database == null)
            {
                return 1;
            }
            else
            {
                return i0.Database.ToString().CompareTo(i1.Database.ToString());
            }
        }

        /// <summary>
        /// Post-increment: the first call returns 1 and leaves the counter at 2.
        /// </summary>
        internal static int GetResultsetId()
        {
            return nextResultsetId++;
        }

        /// <summary>
        /// Steps the shared counter back by one, so the next resultset created reuses the most
        /// recent ID.
        /// </summary>
        public static void ReduceResultsetId()
        {
            nextResultsetId--;
        }

        /// <summary>
        /// Sums the impact of Fail items only; a null object type matches items of every type.
        /// </summary>
        public uint GetImpactFor(SqlObjectType anObjType, IList<ResultsetItem> items)
        {
            uint impactCount = 0;
            foreach (var item in items)
            {
                if (anObjType == null || anObjType.ObjectTypeValue == item.SqlObject.SqlObjectType)
                {
                    if (item.EvalResult == RunResultScope.Fail)
                        impactCount += item.Impact;
                }
            }

            return impactCount;
        }

        public uint GetServerImpact()
        {
            return GetServerImpact(GetAllResults());
        }

        /// <summary>
        /// Counts impact only for Fail items whose rule reports itself as server related.
        /// </summary>
        public uint GetServerImpact(IList<ResultsetItem> items)
        {
            uint impactCount = 0;
            foreach (var item in items)
            {
                if (item.EvalResult == RunResultScope.Fail && item.Rule.IsServerRelated())
                {
                    impactCount += item.Impact;
                }
            }

            return impactCount;
        }

        /// <summary>
        /// Counts items with the given outcome, limited to one object type unless anObjType is
        /// null.
        /// </summary>
        [Obsolete]
        public int GetResultCountFor(SqlObjectType anObjType, IList<ResultsetItem> items, RunResultScope aResult)
        {
            int numbRes = 0;
            foreach (var item in items)
            {
                if (anObjType == null || anObjType.ObjectTypeValue == item.SqlObject.SqlObjectType)
                {
                    if (item.EvalResult == aResult)
                        ++numbRes;
                }
            }

            return numbRes;
        }

        [Obsolete]
        public int GetObjectCountFor(SqlObjectType anObjType, IList<ResultsetItem> items)
        {
            int numbRes = 0;
            foreach (var item in items)
            {
                if (anObjType == null || anObjType.ObjectTypeValue == item.SqlObject.SqlObjectType)
                {
                    ++numbRes;
                }
            }

            return numbRes;
        }

        /// <summary>
        /// The dictionary acts as a set, so each object touched by a server-related rule counts
        /// once.
        /// </summary>
        public int GetServerObjectCount()
        {
            Dictionary<IRuledObjectBase, IRuledObjectBase> objectsList = new Dictionary<IRuledObjectBase, IRuledObjectBase>();
            foreach (var item in GetAllResults())
            {
                if (item.Rule.IsServerRelated() && !objectsList.ContainsKey(item.SqlObject))
                {
                    objectsList.Add(item.SqlObject, item.SqlObject);
                }
            }

            return objectsList.Count;
        }

        /// <summary>
        /// Counts each rule once, and only if its first item seen matches the object type; a null
        /// type counts every rule.
        /// </summary>
        [Obsolete]
        public int GetRuleCountFor(SqlObjectType anObjType, IList<ResultsetItem> items)
        {
            List<EnforceRulePrincipal> rulesList = new List<EnforceRulePrincipal>();
            foreach (var item in items)
            {
                if (!rulesList.Contains(item.Rule))
                {
                    if (anObjType == null || anObjType.ObjectTypeValue == item.SqlObject.SqlObjectType)
                    {
                        rulesList.Add(item.Rule);
                    }
                }
            }

            return rulesList.Count;
        }

        /// <summary>
        /// Counts distinct server-related rules across all results, filtered-out ones included.
        /// </summary>
        public int GetServerRuleCount()
        {
            List<EnforceRulePrincipal> rulesList = new List<EnforceRulePrincipal>();
            foreach (var item in GetAllResults())
            {
                if (!rulesList.Contains(item.Rule) && item.Rule.IsServerRelated())
                {
                    rulesList.Add(item.Rule);
                }
            }

            return rulesList.Count;
        }

        public RunResultScope GetDatabaseVerdict(string databaseName)
        {
            return GetDatabaseVerdict(databaseName, GetAllResults());
        }

        /// <summary>
        /// A database fails if it is suspended, if its summed Fail impact exceeds the rulebase
        /// threshold, or if too many of its failures carry the active stop severity.
        /// </summary>
        public RunResultScope GetDatabaseVerdict(string databaseName, IList<ResultsetItem> items)
        {
            if (RunInfoNamed.ContainsKey(databaseName))
            {
                if (RunInfoNamed[databaseName].Suspended)
                {
                    return RunResultScope.Fail;
                }
            }
            uint impactCount = 0;
            uint sevCount = 0;
            uint maxStopViolations = 0;
            // Null when GetActiveFailureSeverity finds no severity with the stop count enabled;
            // then sevCount stays 0 and only the impact threshold can fail the database.
            var stopFailOnSeverity = dc.Severities.GetActiveFailureSeverity();
            foreach (var item in items)
            {
                // Only failed, non-server items whose database has this exact name count toward
                // the verdict.
                if (item.EvalResult == RunResultScope.Fail && !item.Rule.IsServerRelated() && item.Database != null && item.Database.Name == databaseName)
                {
                    impactCount += item.Impact;
                    if (stopFailOnSeverity != null && item.Severity == stopFailOnSeverity)
                    {
                        sevCount += 1;
                        // The limit is taken only once a matching failure is seen; with none,
                        // sevCount and maxStopViolations both stay 0 and that test passes.
                        maxStopViolations = stopFailOnSeverity.StopViolationsCount;
                    }
                }
            }

            // Strictly greater: with FailThreshold 10, impacts 4 and 6 total 10 and pass, while 4
            // and 7 total 11 and fail.
            if (impactCount > dc.Project.Rulebase.FailThreshold)
                return RunResultScope.Fail;

            // With StopViolationsCount 2, two stop-severity failures pass and a third makes 3 > 2,
            // which fails.
            if (sevCount > maxStopViolations)
                return RunResultScope.Fail;

            return RunResultScope.Success;
        }

        /// <summary>
        /// Same rules as the database verdict, but every failed item counts, with no filter on
        /// database or server relation, and suspension is read from the SQLScript.BRIEF entry.
        /// </summary>
        public RunResultScope GetSqlScriptVerdict(IList<ResultsetItem> items)
        {
            if (RunInfoNamed.ContainsKey(SQLScript.BRIEF))
            {
                if (RunInfoNamed[SQLScript.BRIEF].Suspended)
                {
                    return RunResultScope.Fail;
                }
            }
            uint impactCount = 0;
            uint sevCount = 0;
            uint maxStopViolations = 0;
            var stopFailOnSeverity = dc.Severities.GetActiveFailureSeverity();
            foreach (var item in items)
            {
                if (item.EvalResult == RunResultScope.Fail)
                {
                    impactCount += item.Impact;
                    if (stopFailOnSeverity != null && item.Severity == stopFailOnSeverity)
                    {
                        sevCount += 1;
                        maxStopViolations = stopFailOnSeverity.StopViolationsCount;
                    }
                }
            }

            if (impactCount > dc.Project.Rulebase.FailThreshold)
                return RunResultScope.Fail;

            if (sevCount > maxStopViolations)
                return RunResultScope.Fail;

            return RunResultScope.Success;
        }

        public int GetNumberOfViolationsByDatabase(string databaseName)
        {
            return GetNumberOfViolationsByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// A null or empty name returns 0 before any item is read.
        /// </summary>
        public int GetNumberOfViolationsByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            if (String.IsNullOrEmpty(databaseName))
                return 0;
            int aCount = 0;
            foreach (var item in items)
            {
                if (item.EvalResult == RunResultScope.Fail && !item.Rule.IsServerRelated() && item.Database != null && item.Database.Name == databaseName)
                {
                    aCount++;
                }
            }

            return aCount;
        }

        public int GetNumberOfViolationsBySqlScript(IList<ResultsetItem> items)
        {
            int aCount = 0;
            foreach (var item in items)
            {
                if (item.EvalResult == RunResultScope.Fail)
                {
                    aCount++;
                }
            }

            return aCount;
        }

        public uint GetImpactScoreByDatabase(string databaseName)
        {
            return GetImpactScoreByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// Unlike GetImpactFor, this sums the impact of every matching item whatever its outcome.
        /// </summary>
        public uint GetImpactScoreByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            if (String.IsNullOrEmpty(databaseName))
                return 0;
            uint aCount = 0;
            foreach (var item in items)
            {
                if (!item.Rule.IsServerRelated() && item.Database != null && item.Database.Name == databaseName)
                {
                    aCount += item.Impact;
                }
            }

            return aCount;
        }

        /// <summary>
        /// Adds the impact of every passed item, regardless of outcome.
        /// </summary>
        public uint GetImpactScoreBySqlScript(IList<ResultsetItem> items)
        {
            uint aCount = 0;
            foreach (var item in items)
            {
                aCount += item.Impact;
            }

            return aCount;
        }

        public string GetRunResultByDatabase(string databaseName)
        {
            return GetRunResultByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// Maps the verdict to the text "Pass" for Success and "Fail" for any other result.
        /// </summary>
        public string GetRunResultByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            return GetDatabaseVerdict(databaseName, items) == RunResultScope.Success ? "Pass" : "Fail";
        }

        public string GetRunResultBySqlScript(IList<ResultsetItem> items)
        {
            return GetSqlScriptVerdict(items) == RunResultScope.Success ? "Pass" : "Fail";
        }

        public int GetNumberOfViolationsForServer()
        {
            return GetNumberOfViolationsForServer(GetAllResults());

        }

        public int GetNumberOfViolationsForServer(IList<ResultsetItem> items)
        {
            int aCount = 0;
            foreach (var item in items)
            {
                if (item.EvalResult == RunResultScope.Fail && item.Rule.IsServerRelated())
                {
                    aCount++;
                }
            }

            return aCount;

        }

        public int GetNumberOfErrorsForServer()
        {
            return GetNumberOfErrorsForServer(GetAllResults());

        }

        /// <summary>
        /// Counts items carrying an Error object, not items whose EvalResult is Error.
        /// </summary>
        public int GetNumberOfErrorsForServer(IList<ResultsetItem> items)
        {
            int aCount = 0;
            foreach (var item in items)
            {
                if (item.Error != null && item.Rule.IsServerRelated())
                {
                    aCount++;
                }
            }
            return aCount;
        }


        /**
         * Returns the number of distinct rules run on a certain database
         * 
         **************************************************************************/
        public int GetNumberOfProcessedRulesByDatabase(string databaseName)
        {
            return GetNumberOfProcessedRulesByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// Counts each non-server rule once among items whose database has the given name.
        /// </summary>
        public int GetNumberOfProcessedRulesByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            List<EnforceRulePrincipal> processedRules = new List<EnforceRulePrincipal>();
            foreach (var item in items)
            {
                if (!item.Rule.IsServerRelated() && item.Database != null && item.Database.Name == databaseName)
                {
                    if (!processedRules.Contains(item.Rule))
                    {
                        processedRules.Add(item.Rule);
                    }
                }
            }
            return processedRules.Count;
        }


        public int GetNumberOfReviewedObjectsByDatabase(string databaseName)
        {
            return GetNumberOfReviewedObjectsByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// Counts each object once among non-server items on the named database.
        /// </summary>
        public int GetNumberOfReviewedObjectsByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            Dictionary<IRuledObjectBase, IRuledObjectBase> reviewedObjects = new Dictionary<IRuledObjectBase, IRuledObjectBase>();
            foreach (var item in items)
            {
                if (!item.Rule.IsServerRelated() && item.Database != null && item.Database.Name == databaseName && !reviewedObjects.ContainsKey(item.SqlObject))
                {
                    reviewedObjects.Add(item.SqlObject, item.SqlObject);
                }
            }
            return reviewedObjects.Count;
        }


        /**
         * Returns the number of erroneous rules on a certain database
         * 
         ***************************************************************************/

        public int GetNumberOfErrorsByDatabase(string databaseName)
        {
            return GetNumberOfErrorsByDatabase(databaseName, GetAllResults());
        }

        /// <summary>
        /// Counts non-server items on the named database that carry an Error object.
        /// </summary>
        public int GetNumberOfErrorsByDatabase(string databaseName, IList<ResultsetItem> items)
        {
            int aCount = 0;
            foreach (var item in items)
            {
                if (!item.Rule.IsServerRelated() && item.Error != null && item.Database != null && item.Database.Name == databaseName)
                {
                    aCount++;
                }
            }
            return aCount;
        }

        public int GetNumberOfErrorsBySqlScript(IList<ResultsetItem> items)
        {
            int aCount = 0;
            foreach (var item in items)
            {
                if (item.Error != null)
                {
                    aCount++;
                }
            }
            return aCount;
        }

        public List<string> ObjectForIgnore
        {
            get{ return ignoredObjectNames; }
            set{ ignoredObjectNames = value;}
        }

        public List<IgnoreResultItem> KeyValueIgnoredRows
        {
             get{ return ignoredResults; }
             set { ignoredResults = value; }
        }

        /// <summary>
        /// Replaces both ignore lists with new empty ones first, so a missing file leaves nothing
        /// ignored rather than keeping earlier entries.
        /// </summary>
        public void ReadIgnoredRulesFromXml()
        {
            ignoredResults = new List<IgnoreResultItem>();
            ignoredObjectNames = new List<string>();
            // The file name is the first selected database's name with .xml, inside the configured
            // ignore folder.
            string ignoreFile = dc.Options.IgnoredRulesFolder.RunningValue + "\\" + dc.Server.Databases.Selected[0].Name +
                          ".xml";
            if (File.Exists(ignoreFile))
            {
                try
                {


                    var ignoreXmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external DTDs or entities
                    // referenced by the file.
                    ignoreXmlDoc.XmlResolver = null;
                    ignoreXmlDoc.Load(ignoreFile);
                    XmlNodeList ResultItemList = ignoreXmlDoc.SelectNodes("/IgnoredResultset/IgnoredResult");
                    XmlNodeList ObjectItemList = ignoreXmlDoc.SelectNodes("/IgnoredResultset/IgnoredObject");
                    foreach (XmlNode node in ResultItemList)
                    {
                        var ignoreResult = new IgnoreResultItem();
                        // RuleGuid and ObjectName are required; a missing node or a malformed GUID
                        // throws, and the catch below rewraps it as an EnforceException carrying
                        // only the message.
                        ignoreResult.RuleGuid = Guid.Parse(node.SelectSingleNode("RuleGuid").InnerText);
                        ignoreResult.ObjectName = node.SelectSingleNode("ObjectName").InnerText;
                        // Reason is optional and becomes an empty string when absent; Position is
                        // set only when its node exists.
                        ignoreResult.Reason = node.SelectSingleNode("Reason")?.InnerText ?? string.Empty;
                        if (node.SelectSingleNode("Position") != null)
                        {
                            ignoreResult.Position = node.SelectSingleNode("Position").InnerText;
                        }
                       KeyValueIgnoredRows.Add(ignoreResult);
                    }
                    foreach (XmlNode objectNode in ObjectItemList)
                    {
                         ObjectForIgnore.Add(objectNode.SelectSingleNode("ObjectName").InnerText);
                    }
                }
                catch (Exception e)
                {
                    throw new EnforceException("Ignore rules file error: " + e.Message);
                }

                // Runs only when the file exists, dropping repeated object names after parsing.
                ObjectForIgnore = ObjectForIgnore.Distinct().ToList();
            }
          
        }


        /// <summary>
        /// An item is ignored when an entry matches its rule GUID and object name and either has no
        /// position or the same position, or when its object name is in the object-wide list. Both
        /// lists must be non-null.
        /// </summary>
        public bool IgnoreDataBind(ResultsetItem rule)
        {
            foreach (var item in KeyValueIgnoredRows)
            {
                if (item.RuleGuid == rule.Rule.GUID && item.ObjectName == rule.SqlObjectName )
                {
                    // A position-specific entry that does not match skips on, so a later entry for
                    // the same rule and object can still match.
                    if (!String.IsNullOrEmpty(item.Position))
                    {
                        if (item.Position == rule.GetPositionForItem)
                        {
                            return true;
                        }
                        continue;
                    }
                    return true;
                }
            }
            // Object-wide entries ignore every rule on that object.
            foreach (var objName in ObjectForIgnore)
            {
                if (objName == rule.SqlObjectName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the reason of the first matching entry, using the same rule, object and position
        /// matching as IgnoreDataBind but without the object-wide list.
        /// </summary>
        public string SetMessage(ResultsetItem rule)
        {
            foreach (var item in KeyValueIgnoredRows)
            {
                if (item.RuleGuid == rule.Rule.GUID && item.ObjectName == rule.SqlObjectName)
                {
                    if (!String.IsNullOrEmpty(item.Position))
                    {
                        if (item.Position == rule.GetPositionForItem)
                        {
                            return item.Reason;
                        }
                        continue;
                    }
                    return item.Reason;
                }
            }
            // With no match, the item's Notes is cleared as a side effect and the empty string is
            // returned.
            return rule.Notes = "";
        }
    }
}

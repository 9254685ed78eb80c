/*
 * Holds the rule base as a collection of rule principals, loads it from and saves it to a
 * DsRulebase data set, and answers filtered views of it: checked, active, inactive, by category,
 * by severity or by GUID. The active and inactive views are built lazily and cached until
 * LoadFromProject clears them through UpdateActiveRules, while the other filters build a fresh
 * collection on every call. EnforceVersion exposes the version numbers held by the DsRulebase it
 * wraps. ResultsetItem records one outcome of evaluating a rule against a SQL object: Put fills it
 * in, and the grid and the XML export then read names and "line:char" positions derived from its
 * SubObject, Context and ContextIndex.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SelsaRen.Enforce.Model.Properties;
using SelsaRen.Enforce.ScriptingHost;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlScript;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// The key of each rule is its Name (see GetKeyForItem); filtered views are new
    /// EnforceRulePrincipals instances filled from this one.
    /// </summary>
    public class EnforceRulePrincipals : ModelCollection<string, EnforceRulePrincipal>
    {
        #region inner declarations
        //---------------------------------------------------------------------
        private EnforceRulePrincipals activeRules;
        /// <summary>
        /// Caches for ActiveRules and InactiveRules, where null means not built yet; a changed
        /// IsActive shows in these views only after UpdateActiveRules has cleared them.
        /// </summary>
        private EnforceRulePrincipals inactiveRules;
        /// <summary>
        /// Version wrapper created on the first read of Version and reused afterwards.
        /// </summary>
        private EnforceVersion version;

        #endregion

        #region constructors
        //---------------------------------------------------------------------
        internal EnforceRulePrincipals()
        {
        }
        #endregion

        #region methods
        //---------------------------------------------------------------------
        public ScriptLanguage ActiveScriptLanguage
        {
            get
            {
                // Reads the configured script language on every access; nothing is cached here.
                return dc.Options.ScriptLanguage.ConfigValue;
            }
        }
        //----------------------------------------------
        public ICollection<EnforceRulePrincipal> GetCheckedRules()
        {
            // Builds a new list on each call, in collection order; an empty collection, or one
            // with no checked rule, yields an empty list, never null.
            List<EnforceRulePrincipal> checkedRules = new List<EnforceRulePrincipal>();
            foreach (EnforceRulePrincipal rulePrincipal in this)
                if (rulePrincipal.IsChecked) checkedRules.Add(rulePrincipal);
            return checkedRules;
        }
        //----------------------------------------------
        public override EnforceRulePrincipal NewItem
        {
            get
            {
                // New rules take the current script language as their condition language through a
                // plain enum cast, which maps by underlying numeric value, so the two enums must
                // keep matching values. The new item is not added to the collection.
                return new EnforceRulePrincipal() { Language = (ConditionLanguage)ActiveScriptLanguage };
            }
        }
        //----------------------------------------------
        internal void UpdateActiveRules()
        {
            // Drops both cached views so the next read of ActiveRules or InactiveRules rebuilds
            // them from the current contents.
            activeRules = null;
            inactiveRules = null;
        }
        //----------------------------------------------
        public EnforceRulePrincipals ActiveRules
        {
            get
            {
                // Built once on the first read by walking the collection in order; later reads
                // return the same instance until UpdateActiveRules resets it.
                if (activeRules == null)
                {
                    activeRules = new EnforceRulePrincipals();
                    foreach (EnforceRulePrincipal rulePrincipal in this)
                        if (rulePrincipal.IsActive)
                            activeRules.Add(rulePrincipal);
                }
                return activeRules;
            }
        }
        //----------------------------------------------
        public EnforceRulePrincipals InactiveRules
        {
            get
            {
                // Mirror of ActiveRules for rules whose IsActive is false; if both views were
                // built from the same contents, together they hold every rule exactly once.
                if (inactiveRules == null)
                {
                    inactiveRules = new EnforceRulePrincipals();
                    foreach (EnforceRulePrincipal rulePrincipal in this)
                        if (!rulePrincipal.IsActive)
                            inactiveRules.Add(rulePrincipal);
                }
                return inactiveRules;
            }
        }
        //----------------------------------------------
        public EnforceRulePrincipals GetByCategory(Category category)
        {
            // Unlike the active views, this filter is not cached: each call walks the whole
            // collection and returns a new collection, which is empty when nothing matches.
            EnforceRulePrincipals categoryRules = new EnforceRulePrincipals();
            foreach (EnforceRulePrincipal rulePrincipal in this)
                if (rulePrincipal.Category == category)
                    categoryRules.Add(rulePrincipal);
            return categoryRules;
        }
        //----------------------------------------------
        public EnforceRulePrincipal GetByGuid(Guid aGuid)
        {
            // Linear search that returns the first rule whose GUID matches, or null when none
            // does.
            EnforceRulePrincipal rulePrincipal = null;
            foreach (EnforceRulePrincipal rule in this)
                if (rule.GUID == aGuid)
                {
                    rulePrincipal = rule;
                    break;
                }
            return rulePrincipal;
        }
        //----------------------------------------------
        public EnforceRulePrincipals GetBySeverity(SeverityModel severity)
        {
            // Same pattern as GetByCategory, matching on the rule's severity model with ==.
            EnforceRulePrincipals severityRules = new EnforceRulePrincipals();
            foreach (EnforceRulePrincipal rulePrincipal in this)
                if (rulePrincipal.SeverityValue == severity)
                    severityRules.Add(rulePrincipal);
            return severityRules;
        }
        //----------------------------------------------
        protected override string GetKeyForItem(EnforceRulePrincipal item)
        {
            // The rule name serves as the collection key for every item.
            return item.Name;
        }
        //----------------------------------------------
        internal override void Load(DataSet ds)
        {
        }
        //---------------------------------------------
        internal void LoadFromProject(DataSet ds,EnforceProject project)
        {
            // Tracks the row being processed so that a failure can name the rule it happened on;
            // it stays null if the failure comes before the first row.
            DsRulebase.RuleRow ruleRow = null;
            try
            {
                DsRulebase dsr = ds as DsRulebase;

                // Existing rules are discarded first, so afterwards the collection reflects only
                // the rows of this data set.
                this.Clear();
                foreach (DsRulebase.RuleRow ruleR in dsr.Rule)
                {
                    ruleRow = ruleR;
                    // NewItem presets the condition language from the active script language; the
                    // rule is then filled from the row and the project.
                    EnforceRulePrincipal rule = this.NewItem;
                    rule.LoadFromProject(ruleR,project);
                    this.Add(rule);
                    // The rule's object type, category and severity are each told to update their
                    // rules once per loaded row, and only after the rule has been added.
                    rule.ObjectType.UpdateRules();
                    rule.Category.UpdateRules();
                    rule.SeverityValue.UpdateRules();
                }

                // Clears the cached active and inactive views so they are rebuilt from the freshly
                // loaded rules.
                UpdateActiveRules();
            }
            catch (Exception x)
            {
                string msg;

                // Any failure is rethrown as an ApplicationException with the original exception
                // as inner. The message comes from the LoadFromProjectErrorMessage resource with
                // the rule name and the original message when a row was reached; otherwise it is
                // the original message alone. Rules added before the failure remain in the
                // collection.
                if (ruleRow != null)
                    msg = (string.Format(Resources.LoadFromProjectErrorMessage, ruleRow.rule_name, x.Message));
                else
                    msg = x.Message;
                throw new ApplicationException(msg, x);
            }
        }
        //----------------------------------------------
        internal override void Save(DataSet ds)
        {
            DsRulebase dsr = ds as DsRulebase;
            {
                // Each rule writes itself into the DsRulebase in collection order; an empty
                // collection writes nothing.
                foreach (EnforceRulePrincipal rp in this)
                    rp.Save(dsr);
            }
        }

        public IVersionProvider Version
        {
            get 
            {
                // Created once and reused; its numbers are read from the data set on every access,
                // so later changes there show through.
                if (this.version == null)
                    this.version = new EnforceVersion(dc.Rulebase);
                return version; 
            }
        }
        //--------------------------------------------------
        #endregion
    }

    #region public classes

    /// <summary>
    /// Read-only view of the version numbers stored on a DsRulebase; the constructor only keeps the
    /// data set reference.
    /// </summary>
    public class EnforceVersion : IVersionProvider
    {
        private DsRulebase dataSet;

        internal EnforceVersion(DsRulebase aDataSet)
        {
            this.dataSet = aDataSet;
        }

        public uint Major
        {
            get { return this.dataSet.VersionMajor; }
        }

        public uint Minor
        {
            get { return this.dataSet.VersionMinor; }
        }

        public uint Revision
        {
            get { return this.dataSet.VersionRevision; }
        }

        public override string ToString()
        {
            // Dotted form; for example, Major 2, Minor 1 and Revision 0 give "2.1.0".
            return string.Format("{0}.{1}.{2}", Major, Minor, Revision);
        }
    }

    /// <summary>
    /// Used in grid (ResultsetControl)
    /// </summary>
    public class ResultsetItem : ModelObject, IResultsetItemProvider
    {
        //---------------------------------------------
        private string gridDisplayName;
        private EnforceRulePrincipal rule;
        private SelsaRen.Enforce.SqlServer.Database database;
        private string owner;
        /// <summary>
        /// The Resultset this item was created for; its Count at construction becomes the item's
        /// id.
        /// </summary>
        public readonly Resultset OwnerCollection;
        private IRuledObjectBase sqlObject;
        /// <summary>
        /// Stays empty until Put sets it to the display name of the SQL object.
        /// </summary>
        private string sqlObjectName = string.Empty;
        private RunResultScope evalResult;
        private ulong timeElapsed;
        private Exception error;
        private readonly RunResultScope errorType;
        private string errorMessage = String.Empty;
        private string logInfo = String.Empty;
        /// <summary>
        /// Set by Put or by the Impact setter; the XML export writes the impact of the rule's
        /// severity instead.
        /// </summary>
        private uint impact;
        /// <summary>
        /// Items start out checked.
        /// </summary>
        private bool isSelected = true;
        private string notes = String.Empty;
        private string advice = String.Empty;
        private string fixSql = String.Empty;
        private bool matched = true;

        //---------------------------------------------
        internal ResultsetItem(Resultset ownerColl)
        {
            this.OwnerCollection = ownerColl;
            // The id is the owner's Count at construction, so if each item is added right after it
            // is created, the ids run 0, 1, 2 and so on.
            this.id = ownerColl.Count;
            // The name is the id padded to nine digits; for example, id 42 gives "000000042".
            this.Name = ID.ToString("000000000");
        }
        //---------------------------------------------
        internal void Put(EnforceRulePrincipal aRule, Database db, IRuledObjectBase anSqlObject,
            RunResultScope aResult, ulong aTimeElapsed, Exception anException, string anErrorMessage, uint anImpact)
        {
            // Fills the item after an evaluation. It stores the arguments as given, derives the
            // display and schema names from the SQL object, and keeps any advice already set.
            this.rule = aRule;
            this.database = db;
            this.sqlObject = anSqlObject;
            this.sqlObjectName = EnforceApplicationObject.GetDisplayName(anSqlObject);
            // If GetSchemaName yields null, the Owner property later works the owner out from the
            // statement's first identifier.
            this.owner = EnforceApplicationObject.GetSchemaName(sqlObject);
            this.evalResult = aResult;
            this.timeElapsed = aTimeElapsed;
            this.error = anException;
            this.errorMessage = anErrorMessage;
            this.impact = anImpact;

            // Advice starts empty, so the first Put copies the rule's advice, while advice set
            // earlier through the Advice setter is kept.
            if (advice.Length == 0)
                this.advice = Rule.Advice;

            // A passing result needs no corrective SQL, so any stored text is cleared; other
            // results keep whatever FixSQL already holds.
            if (this.evalResult == RunResultScope.Pass)
                this.fixSql = string.Empty;
        }

        /// <summary>
        /// Property added for better context display instead of only using severity name
        /// </summary>
        public SeverityModel Severity
        {
            // Follows the rule, so it reports the rule's severity rather than anything stored on
            // this item.
            get { return Rule.SeverityValue; }
        }

        public uint Impact
        {
            get { return impact; }
            set { this.impact = value; }
        }
        //---------------------------------------------
        public bool IsChecked
        {
            get { return this.isSelected; }
            set { this.isSelected = value; }
        }

        public EnforceRulePrincipal Rule
        {
            get { return rule; }
        }
        //---------------------------------------------
        public SelsaRen.Enforce.SqlServer.Database Database
        {
            get { return database; }
        }
        //----------------------------------------------
        public Object SubObject
        {
            get;
            set;
        }
        //----------------------------------------------
        public string SqlSubObjectName
        {
            get
            {
                // The type checks come before the null check; is yields false for null, so a null
                // SubObject still reaches the text "null". A ParamVariable gives its name, a
                // ScriptPart its definition, and anything else its ToString.
                if (SubObject is ParamVariable)
                    return (SubObject as ParamVariable).Name;

                if (SubObject is ScriptPart)
                    return (SubObject as ScriptPart).Definition;

                if (this.SubObject==null)
                    return "null";

                return SubObject.ToString();
            }

        }

        //----------------------------------------------
        public Object Context
        {
            get;
            set;
        }

        //----------------------------------------------
        public string ContextName
        {
            get
            {
                // Same order as SqlSubObjectName: a string context is returned as is, a Statement
                // gives its definition, null gives the text "null", and anything else gives its
                // ToString.
                if (Context is string)
                    return Context as string;

                if (Context is Statement)
                    return (Context as Statement).Definition;

                if (this.Context==null)
                    return "null";

                return Context.ToString();
            }               
        }
        //----------------------------------------------
        public Int32 ContextIndex
        {
            get;
            set;
        }
        //----------------------------------------------
        public string Owner
        {
            get
            {
                // Computed only when Put left the owner null, and then cached, so later changes to
                // the SQL object are not reflected. It reads the object as a Statement and gives
                // "n/a" when that statement has no identifiers.
                if (owner == null)
                {
                    string own = string.Empty;
                    var statement = this.sqlObject as Statement;

                    // Called with false, ObjectOrOwner returns the owner piece, for example "dbo"
                    // from "[dbo].[Orders]". It returns "n/a" when the identifier splits into
                    // fewer than three pieces.
                    if (statement.Identifiers.Length != 0)
                        own = this.ObjectOrOwner(false, statement.Identifiers[0]);
                    else if (statement.Identifiers.Length == 0)
                        own = "n/a";
                    owner = own;
                }
                return owner;
            }

        }
        //--------------
        public IRuledObjectBase SqlObject
        {
            get { return sqlObject; }
        }
        //----------------------------------------------
        public string SqlObjectName
        {
            get { return sqlObjectName; }
        }
        //----------------------------------------------
        public RunResultScope EvalResult
        {
            get { return evalResult; }
            set { evalResult = value; }
        }
        //----------------------------------------------
        public string Notes 
        {
            get { return notes; }
            set { notes = value; }
        }

        public string Advice
        {
            get { return advice; }
            set { advice = value; }
        }

        public string FixSQL
        {
            get { return fixSql; }
            set { fixSql = value; }
        }

        //----------------------------------------------
        public ulong TimeElapsed
        {
            get { return timeElapsed; }
        }
        //----------------------------------------------
        public RunResultScope ErrorType
        {
            get { return errorType; }
        }
        //----------------------------------------------
        public Exception Error
        {
            get { return error; }
        }
        //----------------------------------------------
        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        //----------------------------------------------
        public string LogInfo
        {
            get { return logInfo; }
        }

        public void LogTrace(string anInfo)
        {
            // Each line of the text, split on Environment.NewLine, is indented by 18 spaces and
            // ended with a new line. For example, "a" + NewLine + "b" adds two indented lines, and
            // a trailing new line in the input adds one extra indented empty line.
            var stringSeparators = new string[] { Environment.NewLine };
            var lines = anInfo.Split(stringSeparators, StringSplitOptions.None);

            var sb = new System.Text.StringBuilder(anInfo.Length);
            foreach (var l in lines)
            {
                sb.Append("                  ");
                sb.AppendLine(l);
            }

            // Appends rather than replaces; within this class, only ClearLogInfo empties the log
            // again.
            logInfo += sb.ToString();
        }

        public void ClearLogInfo()
        {logInfo = string.Empty;}

        internal System.Xml.XmlElement ToXmlElement(System.Xml.XmlDocument anXmlDoc, ResultsetExportFlags exportFlags)
        {
            // Builds one resultsetItem element and adds a child element for each flag present in
            // exportFlags, in the fixed order below. An absent flag simply omits its element, so
            // no flags give an empty element. The texts come from the live properties at export
            // time.
            System.Xml.XmlElement rootElem = anXmlDoc.CreateElement("resultsetItem");
            if ((exportFlags & ResultsetExportFlags.Id) == ResultsetExportFlags.Id)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("id");
                elem.InnerText = this.ID.ToString();
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.EvalResult) == ResultsetExportFlags.EvalResult)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("evalResult");
                elem.InnerText = this.EvalResult.ToString();
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.ObjectType) == ResultsetExportFlags.ObjectType)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("objectType");
                elem.InnerText = this.Rule.ObjectType.ToString();
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.ObjectName) == ResultsetExportFlags.ObjectName)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("objectName");
                // The second argument is true only when ParentName is not exported, so the form of
                // the object name depends on whether the parent gets its own element.
                elem.InnerText = EnforceApplicationObject.GetDisplayName(this.SqlObject,
                    !((exportFlags & ResultsetExportFlags.ParentName) == ResultsetExportFlags.ParentName));
                rootElem.AppendChild(elem);
            }
            // The parent is looked up even when neither parent flag is set.
            IRuledObjectBase parent = EnforceApplicationObject.GetParentFor(this.SqlObject);
            if ((exportFlags & ResultsetExportFlags.ParentType) == ResultsetExportFlags.ParentType)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("parentType");
                // Because parent is declared as IRuledObjectBase, this check is true exactly when
                // parent is not null; a null parent exports an empty type.
                elem.InnerText = parent is IRuledObjectBase ? parent.GetType().Name : string.Empty;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.ParentName) == ResultsetExportFlags.ParentName)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("parentName");
                elem.InnerText = EnforceApplicationObject.GetDisplayName(parent, false);
                rootElem.AppendChild(elem);
            }
            // ResultsetItem Database
            if ((exportFlags & ResultsetExportFlags.Database) == ResultsetExportFlags.Database)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("database");
                elem.InnerText = this.Database != null ? this.Database.ToString() : string.Empty;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.Owner) == ResultsetExportFlags.Owner)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("ownerOrSchema");
                // A null Owner is written as empty text; reading Owner here may compute and cache
                // it.
                elem.InnerText = this.Owner != null ? this.Owner : string.Empty;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.RuleGuid) == ResultsetExportFlags.RuleGuid)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("ruleGuid");
                elem.InnerText = this.Rule.GUID.ToString();
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.RuleName) == ResultsetExportFlags.RuleName)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("ruleName");
                elem.InnerText = this.Rule.Name;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.CategoryName) == ResultsetExportFlags.CategoryName)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("categoryName");
                elem.InnerText = this.Rule.Category.Name;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.SeverityName) == ResultsetExportFlags.SeverityName)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("severityName");
                elem.InnerText = this.Rule.SeverityValue.Name;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.SeverityImpact) == ResultsetExportFlags.SeverityImpact)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("severityImpact");
                // Uses the impact of the rule's severity, not this item's Impact field.
                elem.InnerText = this.Severity.Impact.ToString();
                rootElem.AppendChild(elem);
            }


            if ((exportFlags & ResultsetExportFlags.Note) == ResultsetExportFlags.Note)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("note");
                elem.InnerText =  this.Notes;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.FixSql) == ResultsetExportFlags.FixSql)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("fixSql");
                elem.InnerText = this.FixSQL;
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.Path) == ResultsetExportFlags.Path)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("path");
                elem.InnerText = EnforceApplicationObject.GetPathForObject(this.SqlObject);
                rootElem.AppendChild(elem);
            }
            if ((exportFlags & ResultsetExportFlags.TimeElapsed) == ResultsetExportFlags.TimeElapsed)
            {
                System.Xml.XmlElement elem = anXmlDoc.CreateElement("timeElapsed");
                // Written as the raw unsigned number stored by Put.
                elem.InnerText = this.TimeElapsed.ToString();
                rootElem.AppendChild(elem);
            }
            return rootElem;
        }

        internal override void Load(DataRow row)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        internal override void Save(DataSet ds)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int RuleID
        {
            get { return this.rule.ID; }
        }

        public bool Matched
        {
            get { return matched; }
            set { matched = value; }
        }

        public Category Category
        {
            get { return this.rule.Category; }
        }

        public SqlObjectType ObjectType
        {
            get { return this.rule.ObjectType; }
        }

        public string DatabaseName
        {
            // An item with no database gives an empty name rather than null.
            get { return this.database == null ? string.Empty : this.database.Name; }
        }        

        public string GridDisplayName
        {
            get
            {

                // Computed once and cached, so later changes to SubObject, Context or ContextIndex
                // do not alter it. The checks run in priority order: parameter variable,
                // index-style context, script part, statement, and then the generic name from the
                // application object.
                if (gridDisplayName == null)
                {
                    _ = this.sqlObject.SqlObjectType;
                    SqlServerSubObject appObj = this.sqlObject as SqlServerSubObject;
                    var statement = this.sqlObject as Statement;

                    // A parameter variable sub-object takes precedence over every other case and
                    // shows its own name.
                    if (this.SubObject is ParamVariable)
                    {
                        gridDisplayName = (this.SubObject as ParamVariable).Name;
                        return gridDisplayName;
                    }

                    // An index-style context shows a few words of text around ContextIndex instead
                    // of an object name.
                    if (this.Context is String &&
                        (this.Context as String).ContainsIgnoreCase("substring", "indexof", "subindexof"))
                    {
                        string res;
                        int maxWordCount = 3;

                        // Only a context equal to "subindexof" under a case-sensitive comparison
                        // reads the sub-object's text from ContextIndex onward and keeps one word.
                        // Other matching contexts take the SQL object's text before ContextIndex
                        // and keep up to three words. ContextIndex must not exceed the text
                        // length, or Substring throws ArgumentOutOfRangeException.
                        if ((this.Context as String).CompareTo("subindexof") == 0)
                        {
                            string subObj = this.SubObject.ToString();
                            maxWordCount = 1;
                            res = subObj.Substring(this.ContextIndex);
                        }
                        else
                            res = this.sqlObject.ToString().Substring(0, ContextIndex);

                        var words = res.SplitWords();

                        // Caps the count at the words available; for example, with a limit of
                        // three, two words show both and five words show the first three.
                        maxWordCount = Math.Min(maxWordCount, words.Length);

                        var sb = new System.Text.StringBuilder(); 

                        // Words are joined with single spaces; with no words the name is empty.
                        for (int i = 0; i < maxWordCount; i++)
                        {
                            if (sb.Length > 0)
                                sb.Append(' ');
                            sb.Append(words[i]);
                        }

                        gridDisplayName =  sb.ToString();
                        return gridDisplayName;
                    }

                    // A script part sub-object is shown by its full definition.
                    if (this.SubObject is ScriptPart)
                    {
                        gridDisplayName = (this.SubObject as ScriptPart).Definition;
                        return gridDisplayName;
                    }
                    // A statement is named by its first identifier; other objects, the server
                    // included, through the application object.
                    if ((statement != null) && statement.Identifiers.Length != 0)
                        gridDisplayName = this.ObjectOrOwner(true, statement.Identifiers[0]);
                    else if ((statement != null) && statement.Identifiers.Length == 0)
                        gridDisplayName = "n/a";                    
                    else
                        gridDisplayName =
                            EnforceApplicationObject.GetNameForGrid(appObj);
                }
                return gridDisplayName;
            }

        }

        /// <returns>line:char</returns>
        public string GetPositionForItem
        {
            get
            {
                // Returns a "line:char" text whose char part Math.Max keeps at zero or above; null
                // is returned when none of the cases below applies.
                if (this.SubObject is ParamVariable)
                {
                    if (this.Context != null)
                    {
                        // With a Statement context, the position is that of a chosen occurrence of
                        // the variable name inside the statement text.
                        var statement = this.Context as Statement;
                        if (statement!=null)
                        {
                            var wholeStatement = statement.ToString();
                            var objVar = (SubObject as ParamVariable).Name;
                            // ContextIndex sets how many occurrences to skip after the first, with
                            // negative values counting as zero; a missing occurrence gives -1,
                            // which is clamped to 0.
                            int index = Math.Max (0,GetNOccurence(wholeStatement, objVar, Math.Max(0,this.ContextIndex)));
                            // The column is the statement's CharNumber plus the offset, less one;
                            // for example, CharNumber 5 and offset 7 give column 11 on the
                            // statement's line.
                            return statement.Line + ":" + Math.Max(0,(statement.CharNumber + index - 1));
                        }
                    }

                    // Without a Statement context, the variable's own line is used, with one less
                    // than its CharNumber.
                    return (SubObject as ParamVariable).Line.ToString() +
                        ":" + Math.Max (0,((SubObject as ParamVariable).CharNumber - 1));
                }

                if (this.Context is String)
                {
                    var contextStr = this.Context as String;
                    if (contextStr.ContainsIgnoreCase("substring", "indexof", "subindexof"))
                    {
                        string subObject;

                        // For "subindexof" or "subindexdirect" contexts the offset is measured in
                        // the sub-object's text; otherwise it is measured in the SQL object's
                        // text.
                        if (contextStr.ContainsIgnoreCase("subindexof", "subindexdirect"))
                            subObject = this.SubObject.ToString();
                        else
                            subObject = this.sqlObject.ToString();

                        var linesArr = subObject.Substring(0, this.ContextIndex).ToLines();

                        int line = linesArr.Length - 1;
                        int col = linesArr[linesArr.Length - 1].Length;

                        if (contextStr.ContainsIgnoreCase("subindexof"))
                        {
                            if (this.SubObject is ScriptPart)
                            {
                                var soScriptPart = this.SubObject as ScriptPart;
                                if (line == 0)
                                    col += soScriptPart.CharNumber;

                                // try-catch statements shift the line counters
                                if (this.SubObject is TryCatchStatement)
                                {
                                    line++;
                                    col ++;
                                }//if the offending keyword is the first keyword of the statement, don't add an extra ++
                                else if (line > 0)
                                    col++;

                                line += (soScriptPart.Line);
                            }
                        }
                        else
                        {
                            // use approach used above for this.SubObject
                            if (this.sqlObject is ScriptPart)
                            {
                                var soScriptPart = this.sqlObject as ScriptPart;
                                // Here only the first-line CharNumber shift and the Line offset
                                // apply, with no extra increments.
                                if (line == 0)
                                    col+=soScriptPart.CharNumber;

                                line += soScriptPart.Line;
                            }
                        }
                        // The column is reported as one less than computed, never below zero.
                        return (line.ToString() + ":" +  Math.Max (0,(col - 1)).ToString());
                    }//if
                }//if

                // Any other script part, except a whole SQLScript, reports its own line and one
                // less than its CharNumber.
                if (this.SubObject is ScriptPart && !(this.SubObject is SQLScript) )
                        return (this.SubObject as ScriptPart).Line.ToString()+ 
                            ":" + Math.Max(0, ((this.SubObject as ScriptPart).CharNumber - 1));
                return null;

            }
        }

        // Function to get the N'th occurence of a string in other...
        static int GetNOccurence(string str, string val, int cnt = 1)
        {
            // Starts at the first occurrence and moves to the next one cnt times, so cnt 0 gives
            // the first occurrence and cnt 1 the second. Each search starts one character after
            // the last hit, so overlapping matches count. For example, "@a+@a" with "@a" and cnt 1
            // gives 3; -1 is returned as soon as an occurrence is missing.
            var k = str.IndexOf(val);
            for (int i = 0; i < cnt; i++)
            {
                if (k == -1)
                    return -1;
                k = str.IndexOf(val, k + 1);
            }
            return k;
        }

        //[owner].[tableName].[someField]
        private string ObjectOrOwner(bool wantObjectName, String identifier)
        {
            // Brackets are split away and empty pieces dropped; the dots stay. Example:
            // "[dbo].[Orders].[Id]" gives dbo . Orders . Id, so index 0 is the owner and index 2
            // the table.
            var objNameOwner = identifier.Split(new Char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);

            // An unbracketed "dbo.Orders" is a single piece and comes back whole as the object
            // name. Two pieces, or a single piece when the owner is asked for, give "n/a", as in
            // "[Orders]." split into Orders and a dot.
            if (wantObjectName && objNameOwner.Length == 1)
                identifier = objNameOwner[0];
            else if (wantObjectName && objNameOwner.Length > 2)
                identifier = objNameOwner[2];
            else if (!wantObjectName && objNameOwner.Length > 2)
                identifier = objNameOwner[0];
            else identifier = "n/a";

            return identifier;
        }
        //-------------------------------------------------------

    }
    #endregion
}

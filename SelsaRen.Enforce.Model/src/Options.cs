using SelsaRen.Common.Shared;
using SelsaRen.Common.UI;
using SelsaRen.Enforce.ScriptingHost;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// This class will be serialized by .NET to hold configuration options for the application
    /// </summary>
    [Serializable]
    public class Options : OptionsBase, IUpdaterOptions
    {
        /// <summary>
        /// Author legal
        /// </summary>
        public static readonly string AUTHOR_LEGAL = "© 2018 [Insert company name]";
        /// <summary>
        /// Author name
        /// </summary>
        public const string AUTHOR_NAME = "[Insert author name]";
        /// <summary>
        /// Author Company
        /// </summary>
        public const string AUTHOR_COMPANY = "[Insert company name]";
        /// <summary>
        /// Log file extension
        /// </summary>
        public const string LOG_FILE_EXTENSION = ".log";
        /// <summary>
        ///  Log file template filename
        /// </summary>
        public const string LOG_FILENAME_TEMPLATE = ".log";
        /// <summary>
        /// Default ID prefix.
        /// </summary>
        public const string IDPREFIX = "APX";
        /// <summary>
        /// Indicates if it should check for patches at startup.
        /// </summary>
        public const bool CHECKONSTARTUP = true;
        /// <summary>
        /// Indicates if it should show patches.
        /// </summary>
        public const bool SHOWPATCHES = true;
        /// <summary>
        /// Backing store for the explicit IUpdaterOptions.DontShowRenewal property. Unlike the
        /// option fields, it has no XmlElement attribute.
        /// </summary>
        private bool dontshow;

        /// <summary>
        /// Version format for XML output
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase VersionFormat = new IntOptionBase(1);

        /// <summary>
        /// Show tips on startup
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        private BoolOptionBase ShowTipsOnStartup = new BoolOptionBase(true);

        /// <summary>
        /// Document storage base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase DocumentFolder = new StringOptionBase(DefaultBaseDocumentFolder);

        /// <summary>
        /// Rulebases storage base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase RulebasesFolder = new StringOptionBase(DefaultBaseDocumentFolder);

        /// <summary>
        /// Ignored rules storage base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase IgnoredRulesFolder = new StringOptionBase(DefaultBaseDocumentFolder);

        /// <summary>
        /// Default export base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase ExportFolder = new StringOptionBase(DefaultBaseDocumentFolder);

        /// <summary>
        /// Check for patches.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase CheckForPatches = new BoolOptionBase(CHECKONSTARTUP);

        /// <summary>
        /// Check for updates at startup.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase CheckAtStartup = new BoolOptionBase(CHECKONSTARTUP);

        /// <summary>
        /// Default base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase ImportFolder = new StringOptionBase(DefaultBaseDocumentFolder);

        /// <summary>
        /// Script language to use when testing rules
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public ScriptLanguageOption ScriptLanguage = new ScriptLanguageOption(SelsaRen.Enforce.ScriptingHost.ScriptLanguage.CSharp);

        /// <summary>
        /// value for the author name
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public AuthorNameOption AuthorName = new AuthorNameOption(GetFullUserName());

        /// <summary>
        /// value for the Authon company
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public AuthorCompanyOption AuthorCompany = new AuthorCompanyOption(GetCompanyName());

        /// <summary>
        /// value for the author legal notice
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase AuthorLegal = new StringOptionBase(AUTHOR_LEGAL);

        /// <summary>
        /// Default log base path
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase LogFolder = new StringOptionBase(FileSystem.Instance.TraceLogsFolderName);

        /// <summary>
        /// The logger operation type (Append or Overwrite)
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public LoggerOperationTypeOption LogOperationType = new LoggerOperationTypeOption(LoggerOperationType.AppendToLogFile);

        /// <summary>
        /// Log file extension
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase LogFileExtension = new StringOptionBase(LOG_FILE_EXTENSION);

        /// <summary>
        /// The log filename template
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase LogFilenameTemplate = new StringOptionBase("%server%_%database%_%rulebase%");

        /// <summary>
        /// Should delete log files before run
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase LogDeleteLogsBeforeRun = new BoolOptionBase(false);

        /// <summary>
        /// The type of data that gets logged (Errors only, messages only, or errors and messages)
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public LoggerFilterTypeOption LogFilterType = new LoggerFilterTypeOption(LoggerFilterType.ErrorsAndTraces);

        /// <summary>
        /// Low impact range with default value 1
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase LowImpact = new IntOptionBase(1);

        /// <summary>
        /// Medium impact range with default value 3.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase MediumImpact = new IntOptionBase(3);

        /// <summary>
        /// High imapct range with default value 10.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase HighImpact = new IntOptionBase(10);

        /// <summary>
        /// Recent projects count, default value 7.
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase RecentProjectCount = new IntOptionBase(7);

        /// <summary>
        /// Default rule ID
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public StringOptionBase RulePrefix = new StringOptionBase(IDPREFIX);

        /// <summary>
        /// Defines if the main window should be maximized after startup. Defaulted to true
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase MaximizeMainWindow = new BoolOptionBase(true);

        /// <summary>
        /// Color of the tab with color coded error count of open Rulebase
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public ColorOptionBase RulebaseTabBackColor = new ColorOptionBase(Color.Empty);

        /// <summary>
        /// Color of the open Rulebase tab text for the active tab
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public ColorOptionBase RulebaseTabTextColor = new ColorOptionBase(Color.Empty);

        /// <summary>
        /// Color of the tab with color coded error count of open Resultset
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public ColorOptionBase ResultsetTabBackColor = new ColorOptionBase(Color.Empty);

        /// <summary>
        /// Color of the open Resultset tab text for the active tab
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public ColorOptionBase ResultsetTabTextColor = new ColorOptionBase(Color.Empty);

        /// <summary>
        /// Indicates if the user wants to see violated rules logged into the result window
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase DisplayResultFailed = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see a summary listing after testing completed
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ShowSummaryResult = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see valid rules logged into the result window
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase DisplayResultPassed = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see rules that errored out logged into the result window
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase DisplayResultErrors = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see ignored rules logged into the result window
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase DisplayResultIgnored = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see the reason for a rule to have been ignored
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase DisplayIgnoreReason = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see selected rules export xml report to a file
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ResultExportSelectedXml = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see selected rules export FIX SQl to a file
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ResultExportSelectedFixSql = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to export selected rules Fix wrapp in transaction
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ResultExportTransactionFixSql = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see create html report to a file
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public HtmlReportOptions HtmlReport = new HtmlReportOptions();

        /// <summary>
        /// Indicates if the user wants to see result after run
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ShowResultSummary = new BoolOptionBase(true);

        /// <summary>
        /// Indicates if the user wants to see default rule qulification to be used
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ShowDefaultQualification = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see inherit rules
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase InheritRules = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see free threshold rate setting
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase FailThreshold = new IntOptionBase(10);

        /// <summary>
        /// Indicates if the user wants to see fail on count setting
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase FailureOnMoreThenIndicator = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see fail on count setting
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase FailViolation = new IntOptionBase(10);

        /// <summary>
        /// Indicates if the user wants to see fail severity index setting
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase SeverityIndex = new IntOptionBase(2);

        /// <summary>
        /// Indicates if the user wants to see violations counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ViolationCounterIndicators = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see violations counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase ViolationCount = new IntOptionBase(10);

        /// <summary>
        /// Indicates if the user wants to see severities by impact counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ImpactCounterIndicators = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see severities by impact counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase ImpactCount = new IntOptionBase(10);

        /// <summary>
        /// Indicates if the user wants to see severities by error counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public BoolOptionBase ErrorCounterIndicators = new BoolOptionBase(false);

        /// <summary>
        /// Indicates if the user wants to see severities by error counter indicators on result form
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        public IntOptionBase ErrorCount = new IntOptionBase(10);

        /// <summary>
        /// Recent servers list
        /// </summary>
        [System.Xml.Serialization.XmlElement]
        private StringCollection recentServers = new StringCollection();

        /// <summary>
        /// List of projects to be saved in the registry
        /// </summary>
        [System.Xml.Serialization.XmlElement(Type = typeof(System.String))]
        private ArrayList recentProjectList = new ArrayList();

        /// <summary>
        /// Holds last selected databases for a server.
        /// </summary>
        private DatabaseSelection lastUsedDatabases = new DatabaseSelection();

        /// <summary>
        /// the empty constructor
        /// </summary>
        public Options()
        {
        }

        /// <summary>
        /// Checks for updates at startup
        /// </summary>
        public bool CheckForUpdatesAtStartup
        {
            get
            {
                // This property is a thin view over the CheckAtStartup option. Reading or writing
                // it touches the same stored value that the options dialog edits.
                return CheckAtStartup.ConfigValue;
            }

            set
            {
                // The write goes through the option's ConfigValue, so the option's dirty tracking
                // sees it the same way as an edit made in the dialog.
                CheckAtStartup.ConfigValue = value;
            }
        }

        /// <summary>
        /// Get or sets indicator if it should show patches.
        /// </summary>
        public bool ShowPatches
        {
            get
            {
                // ShowPatches and CheckForPatches are one stored value under two names. Changing
                // either name's meaning changes both.
                return CheckForPatches.ConfigValue;
            }

            set
            {
                CheckForPatches.ConfigValue = value;
            }
        }

        /// <summary>
        /// Initialize the options container to default values
        /// </summary>
        public override void Initialize()
        {
            // Document, Import, export base folders
            DocumentFolder.Initialize(DefaultBaseDocumentFolder);
            // Rulebases and ignored rules start in the same default document folder as documents,
            // exports and imports. Each folder can later point elsewhere on its own.
            RulebasesFolder.Initialize(DefaultBaseDocumentFolder);
            IgnoredRulesFolder.Initialize(DefaultBaseDocumentFolder);
            ShowTipsOnStartup.Initialize(true);
            ExportFolder.Initialize(DefaultBaseDocumentFolder);
            ImportFolder.Initialize(DefaultBaseDocumentFolder);

            // Script Language
            ScriptLanguage.Initialize(SelsaRen.Enforce.ScriptingHost.ScriptLanguage.CSharp);

            // Author name and company name. and Legal name
            AuthorName.Initialize(GetFullUserName());
            // Author name and company are read again from the environment on every Initialize. The
            // defaults therefore follow the current user rather than the values captured when the
            // object was constructed.
            AuthorCompany.Initialize(GetCompanyName());
            AuthorLegal.Initialize(AUTHOR_LEGAL);

            // Log folder and logger options
            LogFolder.Initialize(FileSystem.Instance.TraceLogsFolderName);

            // Rule ID prefix default
            RulePrefix.Initialize(Options.IDPREFIX);

            LogOperationType.Initialize(LoggerOperationType.AppendToLogFile);
            LogFileExtension.Initialize(LOG_FILE_EXTENSION);
            // The field initializer spells the template as a literal, while this call takes it
            // from FileNameTemplate. Changing the default template means changing both places so a
            // new object and an initialized one agree.
            LogFilenameTemplate.Initialize(new FileNameTemplate().Value);
            LogDeleteLogsBeforeRun.Initialize(false);
            LogFilterType.Initialize(SelsaRen.Common.Shared.LoggerFilterType.ErrorsAndTraces);

            // Recent projects list
            RecentProjectCount.Initialize(7);

            // Impact factors
            LowImpact.Initialize(1);
            // The defaults keep the weights ordered low < medium < high (1, 3, 10).
            MediumImpact.Initialize(3);
            HighImpact.Initialize(10);

            // UI options
            MaximizeMainWindow.Initialize(true);
            RulebaseTabBackColor.Initialize(Color.Empty);
            RulebaseTabTextColor.Initialize(Color.Empty);
            ResultsetTabBackColor.Initialize(Color.Empty);
            ResultsetTabTextColor.Initialize(Color.Empty);

            DisplayResultFailed.Initialize(true);
            ShowResultSummary.Initialize(true);
            DisplayResultPassed.Initialize(true);
            DisplayResultErrors.Initialize(true);
            DisplayResultIgnored.Initialize(true);
            DisplayIgnoreReason.Initialize(true);

            // Fix SQL export defaults to off, but transaction wrapping defaults to on. Turning on
            // export alone therefore produces a transaction-wrapped script.
            ResultExportSelectedXml.Initialize(false);
            ResultExportSelectedFixSql.Initialize(false);
            ResultExportTransactionFixSql.Initialize(true);

            ShowDefaultQualification.Initialize(false);
            InheritRules.Initialize(false);
        }

        /// <summary>
        /// Reset selected option to config values
        /// </summary>
        public void ResetToConfigValues()
        {
            // Only options held in items are reset. Plain fields such as the recent servers,
            // recent projects and last used databases are left as they are.
            foreach (OptionBase option in items.Values)
            {
                option.ResetToConfigValue();
            }
        }

        /// <summary>
        /// Is dirty
        /// </summary>
        /// <returns>If any property has been modified</returns>
        public bool GetIsDirty()
        {
            // Stops at the first dirty option. An empty items collection yields false.
            bool hasChanges = false;

            foreach (OptionBase item in items.Values)
            {
                if (item.IsDirty)
                {
                    hasChanges = true;
                    break;
                }
            }

            return hasChanges;
        }

        /// <summary>
        /// Is Default
        /// </summary>
        /// <returns>if any the properties are default</returns>
        public bool GetIsDefault()
        {
            // Starts true and stops at the first option that differs from its default. The result
            // is therefore true only when every option is at its default, and true for an empty
            // collection.
            bool isDefault = true;

            foreach (OptionBase item in items.Values)
            {
                if (!item.IsDefault)
                {
                    isDefault = false;
                    break;
                }
            }

            return isDefault;
        }

        /// <summary>
        /// Save updater options
        /// </summary>
        public void SaveUpdaterOptions()
        {
            // The updater saves through the same Save as the rest of the options. Any unsaved
            // edits to other options are persisted along with it.
            Save();
        }

        /// <summary>
        /// Reset To Default Values
        /// </summary>
        public void ResetToDefaultValues()
        {
            foreach (OptionBase item in items.Values)
            {
                item.ResetToDefaultValue();
            }
        }

        /// <summary>
        /// Recent servers list
        /// </summary>
        public StringCollection RecentServersList
        {
            get
            {
                return recentServers;
            }

            set
            {
                // The setter replaces the collection reference. Code still holding the old
                // collection no longer changes what this object stores.
                recentServers = value;
            }
        }

        /// <summary>
        /// List of projects to be saved in the registry
        /// </summary>
        public ArrayList RecentProjectList
        {
            get
            {
                return recentProjectList;
            }

            set
            {
                // The XmlElement attribute on the field declares its items as strings, so only
                // strings should be added to this list.
                recentProjectList = value;
            }
        }

        /// <summary>
        /// Holds last selected databases for a server.
        /// </summary>
        public DatabaseSelection LastUsedDatabases
        {
            get
            {
                return lastUsedDatabases;
            }

            set
            {
                // The field behind this property carries no XmlElement attribute, unlike the other
                // stored lists.
                lastUsedDatabases = value;
            }
        }

        /// <summary>
        /// Dont show option.
        /// </summary>
        bool IUpdaterOptions.DontShowRenewal { get => dontshow; set => dontshow = value; }

        /// <summary>
        /// Holds current project name
        /// </summary>
        public string ProjectName { get; set; }
    }
}

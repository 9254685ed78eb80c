using SelsaRen.Activation;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.Misc;
using SelsaRen.Common.Shared;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// The main form of SelsaRen Enforce application.
    /// </summary>
    public partial class MainFormDevX : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Display new project or open one dialog
        /// </summary>
        /// <param name="newProject">true -> new,  false -> open</param>
        private void ShowProjectOpen(bool newProject)
        {
            if (newProject)
            {
                // The Community and Trial editions both stop here, so only an open, never a new
                // project, reaches the code below.
                if (Enforce2019ActivationManager.Instance.Version == ActivationVersion.Community)
                {
                    CommunityForm form = new CommunityForm();
                    form.NoticeEdition("SelsaRen Enforce", Enforce2019ActivationManager.Instance.Version.ToString());
                    form.ShowDialog();
                    return;
                }
                else if (Enforce2019ActivationManager.Instance.Version == ActivationVersion.Trial)
                {
                    CommunityForm form = new CommunityForm();
                    form.NoticeEdition("SelsaRen Enforce", Enforce2019ActivationManager.Instance.Version.ToString());
                    form.ShowDialog();
                    return;
                }
            }

            // Open resultsets have to be closed, or the user has to agree to close them, before
            // the project can change. A refusal aborts the whole operation.
            if (dc.Resultsets.Count > 0 && !AskToCloseResultsets())
                return;

            if (dc.Project.IsDirty)
            {
                DialogResult dlgres = AskToSaveProject();

                // Choosing No goes on without saving. Cancel aborts the whole operation.
                if (dlgres == DialogResult.Cancel) return;
                if (dlgres == DialogResult.Yes)
                {
                    ShowProjectSave(false);
                    HideMainControls(false);
                }
            }

            using (NewProjectForm frm = new NewProjectForm(newProject ? NewProjectForm.FileMode.New : NewProjectForm.FileMode.Open))
            {
                frm.setInitialDirectory(initialDirectory);
                if (newProject)
                    frm.ShowDialog();
                else if (string.IsNullOrEmpty(frm.ReturnOpenFilePath()) == false)
                    HideMainControls(false);
                else if (dc.Project == null)
                    HideMainControls(true);

                if (frm.DialogResult == DialogResult.OK)
                    HideMainControls(false);

                //Sets a new name to Rules and SQL Scripting tab
                usrRules.SetNameForTab(dc.Project.Name);
                initialDirectory = frm.getInitialDirectory();
                // The current directory is put back to the application folder, because
                // ShowProjectSave changes it.
                Environment.CurrentDirectory = Application.StartupPath;
                // Clearing the script path means the next connect dialog starts without a script
                // from the previous project.
                scriptPath = string.Empty;

                if (usrRules.GetCurrentGrid() != null)
                {
                    usrRules.GetCurrentGrid().Focus();
                }
                UpdateLastOpenedProjectsInMenu();
                dc.SaveOptions();
            }
            SwitchControls();
        }

        /// <summary>
        /// Open project edit dialog
        /// </summary>
        private void ShowProjectEdit(EnforceProject aProject)
        {
            using (ProjectPropertiesForm frm = new ProjectPropertiesForm())
            {
                frm.Project = aProject;
                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Refresh menu, options and status bar after the project has been saved
        /// </summary>
        private void Project_FileSave(string filename)
        {
            UpdateLastOpenedProjectsInMenu();
            dc.SaveOptions();
            FillStatusBarPanels();
            SwitchControls();
        }

        #region Menu Control

        private void Project_FileOpen(string filename)
        {
            UpdateLastOpenedProjectsInMenu();
            FillStatusBarPanels();
            SwitchControls();
        }

        /// <summary>
        /// Open save project dialog
        /// </summary>
        /// <param name="saveAs">true -> save as,  false -> save</param>
        private void ShowProjectSave(bool saveAs)
        {
            // Change current directory so filename can be correctly parsed.
            if (Directory.Exists(dc.Options.RulebasesFolder.ConfigValue))
                Environment.CurrentDirectory = dc.Options.RulebasesFolder.ConfigValue;
            else
                Environment.CurrentDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            try
            {
                // The handler is attached only for the length of this save and is always removed
                // in the finally block, so repeated saves do not stack handlers.
                dc.Project.FileSave += new Project.FileActionEvent(Project_FileSave);

                // A Save As, or a project that has never been saved, shows the dialog. A default
                // name is built from the project name and its extension.
                if (saveAs || dc.Project.FileName == null)
                {
                    if (String.IsNullOrEmpty((dc.Project.FileName)))
                    {
                        dc.Project.FileName = dc.Project.Name + "." + dc.Project.CurrentExt;
                    }
                    string saveFileName = DialogHelper.ShowSaveFileDialog(
                        this, "Save rulebase", "Rulebase (*.axrb)|*.axrb|All files (*.*)|*.*",
                        Path.GetFileName(dc.Project.FileName), initialDirectory);
                    if (!String.IsNullOrEmpty(saveFileName))
                    {
                        dc.Project.FileName = saveFileName;
                        dc.Project.Save();
                        initialDirectory = Path.GetDirectoryName(saveFileName);
                    }
                }
                else
                {
                    dc.Project.Save();
                }
            }
            catch (Exception e)
            {
                Logger.Exception(e);
                MetroMessage.Warning(this, e.Message, MessageBoxButtons.OK);
            }
            finally
            {
                dc.Project.FileSave -= new Project.FileActionEvent(Project_FileSave);
            }
        }
        #endregion Menu Control

        #region Running Rules, processing results
        /// <summary>
        /// Runs RULE from context menu
        /// </summary>
        private void RunRules(EnforceRulePrincipal aRule)
        {
            if (aRule == null)
            {
                Logger.Warning(GuiStrings.NoActiveRules);
                MetroMessage.Warning(this, GuiStrings.NoActiveRules, MessageBoxButtons.OK);
                return;
            }

            List<EnforceRulePrincipal> aRuleList = new List<EnforceRulePrincipal>(1);
            aRuleList.Add(aRule);
            try
            {
                // When only one rule is run from the context menu, the result summary is
                // suppressed. The finally block restores the configured value even if the run
                // throws.
                dc.Options.ShowResultSummary.RunningValue = false;
                RunRules(aRuleList);
            }
            finally
            {
                dc.Options.ShowResultSummary.RunningValue = dc.Options.ShowResultSummary.ConfigValue;
            }
        }

        /// <summary>
        /// Get cmnuDesigner which contain items to collapse or expand all designer groups from devX
        /// </summary>
        internal DevExpress.XtraBars.PopupMenu GetcmnuDesigner
        {
            get { return cmnuDesigner; }
        }

        /// <summary>
        /// Get cmnuRun which contain items for selected Rule and Results
        /// </summary>
        internal DevExpress.XtraBars.PopupMenu GetcmnuRun
        {
            get { return cmnuRun; }
        }
        /// <summary>
        /// Get cmnuRules which contains items for Rule folders
        /// </summary>
        internal DevExpress.XtraBars.PopupMenu GetcmnuRules
        {
            get { return cmnuRules; }
        }

        /// <summary>
        /// Display progress for selected rules, and check return values
        /// </summary>
        /// <param name="theRules"> Selected active rules</param>
        private void ShowProgress(List<EnforceRulePrincipal> theRules)
        {
            RuleExecutor executor = new RuleExecutor(theRules);
            int res = executor.ShowProgress(this);
            if (string.IsNullOrEmpty(executor.ErrorMessage) == false)
            {
                Logger.Info(executor.ErrorMessage);
                MetroMessage.Info(this, executor.ErrorMessage);
            }
            switch (res)
            {
                case (int)DialogResult.OK:
                    //Success
                    if (dc.CurrentResultset.Count == 0)
                    {
                        if (dc.Options.ShowResultSummary.RunningValue)
                        {
                            using (ResultSummaryFormDevX frm = new ResultSummaryFormDevX(dc.CurrentResultset))
                                frm.ShowDialog(this);
                        }
                        // The summary flag is reset here because the single-rule RunRules overload
                        // sets RunningValue to false only for the duration of one run.
                        dc.Options.ShowResultSummary.RunningValue = dc.Options.ShowResultSummary.ConfigValue;
                        Logger.Warning(GuiStrings.NoResults);
                        MetroMessage.Info(this, GuiStrings.NoResults);
                        // An OK run with no findings leaves an empty resultset behind. Here it is
                        // dropped, the shared ID counter is stepped back, and the previous
                        // resultset becomes current again. If this runs in a different order, the
                        // next run can reuse a stale ID.
                        dc.Resultsets.Remove(dc.CurrentResultsetID);
                        Resultset.ReduceResultsetId();
                        dc.CurrentResultsetID = executor.OldResultsetID;
                        dc.CurrentRule = usrRules.GetCurrentRule();
                    }
                    else
                    {
                        currentResultsetId = dc.CurrentResultsetID;
                        usrRules.DisplayResultset();
                        usrResult.DataBind(dc.CurrentResultsetItem);
                    }
                    break;

                case (int)DialogResult.Abort:
                case (int)DialogResult.Cancel:
                    // An unchanged ID means no resultset was created for this run. In that case there
                    // is nothing to remove and the ID counter must not be reduced.
                    if (dc.CurrentResultsetID != executor.OldResultsetID)
                    {
                        dc.Resultsets.Remove(dc.CurrentResultsetID);
                        dc.CurrentResultsetID = executor.OldResultsetID;
                        Resultset.ReduceResultsetId();
                    }
                    dc.CurrentRule = usrRules.GetCurrentRule();
                    break;
            }
        }

        /// <summary>
        /// Check existing of log files, or directory with logs. Depending on selected option
        /// may set message to user - in some cases to confirm if everything should be removed
        /// </summary>
        /// <returns></returns>
        private bool CheckLogFiles()
        {
            bool result = true;
            //Nothing to do
            if (dc.Options.LogOperationType.RunningValue == LoggerOperationType.Disable)
                return result;
            String filename = dc.Logger.GetFilename();

            //Delete all logs
            if (dc.Options.LogDeleteLogsBeforeRun.RunningValue)
            {
                //Directory does not exist no need to validate anything
                if (!Directory.Exists(dc.Options.LogFolder.RunningValue))
                {
                    result = false;
                    Logger.Warning(GuiStrings.TraceFolderDoesNotExist);
                    MetroMessage.Warning(this, GuiStrings.TraceFolderDoesNotExist, MessageBoxButtons.OK);
                    return result;
                }
                //Try delete log which would be used
                string[] logs;
                try
                {
                    logs = Directory.GetFiles(dc.Options.LogFolder.RunningValue, "*" + dc.Options.LogFileExtension.RunningValue);
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.Exception(ex);
                    MetroMessage.Exception(this, ex);
                    return result;
                }

                foreach (string logFile in logs)
                {
                    try
                    {
                        // A failed delete is reported, and the loop goes on with the remaining
                        // files. The overall result becomes false, so the run is cancelled.
                        File.Delete(logFile);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        Logger.Exception(ex);
                        MetroMessage.Exception(this, ex);
                    }
                }
            }

            //Single file operation - check if it could be opened, to catch errors before running of rules
            try
            {
                // In single-file mode the log file is created and deleted once before the run, so
                // that path or permission errors show up now and not in the middle of the run.
                if (dc.Options.LogOperationType.RunningValue == LoggerOperationType.OverrideLogFile)
                {
                    using (StreamWriter sw = File.CreateText(filename))
                    {
                        sw.Close();
                    }
                    File.Delete(filename);
                }
            }
            catch (Exception ex)
            {
                result = false;
                Logger.Exception(ex);
                MetroMessage.Exception(this, ex);
            }

            return result;
        }

        /// <summary>
        /// Check for is run in progress - progress bar would inform the user
        /// and previous run is still in progress - return is true
        /// </summary>
        private bool CheckIsRunning()
        {
            if (isRunning)
            {
                Logger.Warning(GuiStrings.RunProcessInProgress);
                MetroMessage.Warning(this, GuiStrings.RunProcessInProgress, MessageBoxButtons.OK);
            }
            return isRunning;
        }

        /// <summary>
        /// Open sql script
        /// </summary>
        private void OpenSqlScript()
        {
            // Opening a script with no server connects first. If the dialog is cancelled,
            // dc.OpenSqlScript is still called. The chosen file presets the next run's connect
            // dialog, so that run checks it.
            if (dc.Server == null)
                ConnectToSqlServer();

            scriptPath = dc.OpenSqlScript();
        }

        /// <summary>
        /// Connect to the SQL server, in order to run rules
        /// </summary>
        private void ConnectToSqlServer(List<EnforceRulePrincipal> theRules = null)
        {
            //Open connect
            using (RunRulesDevX frm = new RunRulesDevX(theRules))
            {
                if (!string.IsNullOrEmpty(scriptPath))
                {
                    frm.buttonLoadScript.Text = scriptPath;
                }
                //Close before move to next point
                if (DialogResult.OK != frm.ShowDialog(this))
                {
                    // This flag tells RunRules(list) that the dialog was cancelled, so a server
                    // that is still connected from an earlier session is not used to run the
                    // rules. RunRules resets the flag afterwards, and a confirmed dialog clears it.
                    connectDialogCancelled = true;
                    return;
                }
                connectDialogCancelled = false;

                if (dc.Server != null)
                {
                    // An empty path in the dialog means no script was chosen, so the first
                    // selected database is scripted instead. Selected[0] throws if no database is
                    // selected.
                    scriptPath = frm.buttonLoadScript.Text;
                    if (scriptPath != string.Empty)
                    {
                        OverlayProgressInfo.Instance.ProgressSteps = new List<string>() { "Loading SQL script..." };
                        OverlayProgressBar.ShowProgress(false);
                        dc.Server.OpenSqlScript(scriptPath);
                    }
                    else
                    {
                        OverlayProgressInfo.Instance.ProgressSteps = new List<string>() { "Scripting database..." };
                        OverlayProgressBar.ShowProgress(false);
                        dc.Server.OpenQueryText(dc.Server.Databases.Selected[0].rawScript);
                    }
                    OverlayProgressBar.StopProgress();
                }
            }
            if (dc.Server == null){
                Logger.Warning(GuiStrings.NotConnectedToServer);
            }
        }

        /// <summary>
        /// Run active Rules
        /// </summary>
        private void RunRules()
        {
            var theRules = usrRules.GetRules(RulesListView.RuleState.Active);

            if (theRules.Count == 0)
            {
                Logger.Warning(GuiStrings.NoActiveRules);
                MetroMessage.Warning(this, GuiStrings.NoActiveRules, MessageBoxButtons.OK);
                return;
            }

            // Multi-rules are split into separate entries before running. The other overloads pass
            // their lists on without splitting them.
            RunRules(dc.SeparateMulties(theRules));
        }

        /// <summary>
        /// Runs the rules given.
        /// </summary>
        /// <param name="theRules">The rules.</param>
        public void RunRules(List<EnforceRulePrincipal> theRules)
        {

            ConnectToSqlServer(theRules);

            // The log checks run only after a connection has been made and the dialog was
            // confirmed. If they fail, the run is abandoned, and the flag is not reset on that
            // path.
            if (dc.Server != null && connectDialogCancelled == false)
            {
                if (CheckLogFiles() == false)
                    return;

                if (dc.Server.Databases.Selected.Count != 0)
                {
                    ShowProgress(theRules);
                }
            }
            // The flag is cleared on every path except an early return after a failed log check,
            // so a cancel only affects the run that caused it.
            connectDialogCancelled = false;
        }

        /// <summary>
        /// Runs all rules or active rules for selected SQLObjecttype
        /// </summary>
        private void RunRules(SqlObjectType objType, bool runAll)
        {
            var theRuleList = usrRules.GetRules(runAll ? RulesListView.RuleState.All : RulesListView.RuleState.Active);

            if (theRuleList.Count == 0)
            {
                Logger.Warning(GuiStrings.NoRulesToRun);
                MetroMessage.Warning(this, GuiStrings.NoRulesToRun, MessageBoxButtons.OK);
                return;
            }

            List<EnforceRulePrincipal> theRules = new List<EnforceRulePrincipal>();

            foreach (var item in theRuleList)
            {
                // Only rules whose ObjectType matches are kept. Having no match is reported the
                // same way as having no rules at all.
                if (item.ObjectType.Equals(objType))
                    theRules.Add(item);
            }

            if (theRules.Count == 0)
            {
                Logger.Warning(GuiStrings.NoRulesToRun);
                MetroMessage.Warning(this, GuiStrings.NoRulesToRun, MessageBoxButtons.OK);
                return;
            }

            RunRules(theRules);
        }

        /// <summary>
        /// Stop running rules
        /// </summary>
        private void StopRunningRules()
        {
            dc.Stop();
        }

        /// <summary>
        /// Displays the DDL for the selected rule on the left panel
        /// </summary>
        private void ShowDdlScript()
        {
            usrRules.ViewDDL();
        }

        /// <summary>
        /// Opens the trace log of the current run when it exists in the log folder
        /// </summary>
        private void ReportTraceLog()
        {
            bool logOpened = false;

            if (dc.CurrentResultset == null)
            {
                Logger.Warning(GuiStrings.ResultsetNotSelected);
                MetroMessage.Warning(this, GuiStrings.ResultsetNotSelected, MessageBoxButtons.OK);
                return;
            }

            if (!Directory.Exists(dc.Options.LogFolder.RunningValue))
            {
                Logger.Warning(GuiStrings.TraceLogNothingRecorded);
                MetroMessage.Warning(this, GuiStrings.TraceLogNothingRecorded, MessageBoxButtons.OK);
                return;
            }

            string[] fileNames = Directory.GetFiles(dc.Options.LogFolder.RunningValue);
            // ReplaceArgs is called with ConfigValue, not RunningValue, so the template in the
            // saved options decides which file is looked for.
            string logName = ReplaceArgs(dc.Options.LogFilenameTemplate.ConfigValue);

            foreach (var fileName in fileNames)
            {
                // The expected log name is built from the configured template, with backslashes
                // turned into dashes and ".log" added. For example, a template that expands to
                // "Db\\Rule" matches the file "Db-Rule.log". Only an exact name match is opened.
                if (Path.GetFileName(fileName) == logName.Replace("\\", "-") + ".log")
                {
                    try
                    {
                        if (File.Exists(fileName))
                        {
                            Process.Start(fileName);
                            logOpened = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                        MetroMessage.Exception(this, ex);
                    }
                }
            }

            if (!logOpened)
            {
                Logger.Warning(GuiStrings.TraceLogNothingRecorded);
                MetroMessage.Warning(this, GuiStrings.TraceLogNothingRecorded, MessageBoxButtons.OK);
                return;
            }
        }

        #region Ignore results section

        /// <summary>
        /// For gridview which contains results for selected rule.
        /// </summary>
        public GridView RefreshGrid
        {
            get { return gridView; }
            set { gridView = value; }
        }

        /// <summary>
        /// List of sql objects which should be ignored.
        /// </summary>
        public List<String> ObjectForIgnore
        {
            get { return ignoredObjectNames; }
            set { ignoredObjectNames = value; }
        }

        /// <summary>
        /// For refreshing only selected rows, after ignored.
        /// </summary>
        public List<int> RowsForIgnoreUnignore
        {
            get { return ignoreSelectedRows; }
            set { ignoreSelectedRows = value; }
        }
        /// <summary>
        /// For unignore selected rows from popup menu.
        /// </summary>
        public BarButtonItem UnignoredRows
        {
            get { return unignore; }
        }
        /// <summary>
        /// For edit ignored rules and Notes entries.
        /// </summary>
        public BarButtonItem EditIgnoredRule
        {
            get { return ignoreResult; }
        }

        /// <summary>
        /// For export xml file of ignored rules
        /// </summary>
        public BarButtonItem ExportIgnoredRules
        {
            get { return exportIgnored; }
        }

        /// <summary>
        /// For keep memory of unique gui that represent ignored rules, plus description.
        /// </summary>
        public List<IgnoreResultItem> KeyValueIgnoredRows
        {
            get { return ignoredResults; }
            set { ignoredResults = value; }
        }

        /// <summary>
        /// For keep memory of resultset list with all results for all rules.
        /// </summary>
        public Resultset IgnoreRuleFromResultset
        {
            get { return currentResultset; }
            set { currentResultset = value; }
        }

        public void RefreshIcons()
        {
            SetIcons();
        }

        /// <summary>
        /// This returns the notes of the first selected row only, or an empty string when nothing
        /// is selected.
        /// </summary>
        private string FindIgnoreMessage()
        {
            foreach (int rowIndex in RowsForIgnoreUnignore)
            {
                // The loop always returns on its first pass.
                return IgnoreRuleFromResultset[rowIndex].Notes.ToString();
            }
            return "";
        }

        /// <summary>
        /// Collect only items that has ignored status.
        /// </summary>
        public IList<ResultsetItem> GetIgnoredItems()
        {
            var ignoredItems = new List<ResultsetItem>();
            // The resultset is scanned in full on every call. The owner lookups call this once for
            // each exported entry.
            foreach (ResultsetItem result in IgnoreRuleFromResultset)
            {
                if (result.EvalResult == RunResultScope.Ignore)
                {
                    ignoredItems.Add(result);
                } 
            }
            return ignoredItems;
        }

        /// <summary>
        /// From collected ignored result set items is made new xml file, with some detail from result set,
        /// server, and ignore reason included. 
        /// </summary>
        private XmlDocument ExportIgnoredResultToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlElement xmlRoot = xmlDoc.CreateElement("IgnoredResultset");
            xmlDoc.AppendChild(xmlRoot);

            xmlRoot = xmlDoc.DocumentElement;

            XmlElement xmlTitle = xmlDoc.CreateElement("Title");
            xmlTitle.InnerText = "SelsaRen Enforce Ignored Rules File";
            xmlRoot.AppendChild(xmlTitle);

            XmlElement xmlTimestamp = xmlDoc.CreateElement("Datetime");
            xmlTimestamp.InnerText = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();
            xmlRoot.AppendChild(xmlTimestamp);

            XmlElement xmlDatabase = xmlDoc.CreateElement("Database");
            // The database name always comes from the first selected database, so this requires a
            // connected server with at least one database selected.
            xmlDatabase.InnerText = dc.Server.Databases.Selected[0].Name;
            xmlRoot.AppendChild(xmlDatabase);

            // Per-result entries are written first, followed by whole-object ignores. Each list
            // keeps its own insertion order.
            foreach (IgnoreResultItem key in KeyValueIgnoredRows)
            {
                xmlRoot.AppendChild(XmlIgnoredResultElements(xmlDoc, key));
            }
            foreach (string objectName in ObjectForIgnore)
            {
                xmlRoot.AppendChild(XmlIgnoredObjectElements(xmlDoc, objectName));
            }
            return xmlDoc;
        }

        /// <summary>
        /// From KeyValueIgnoredRows make xml element that show single record for each ignored object from resultset
        /// </summary>
        private XmlElement XmlIgnoredResultElements(XmlDocument xmlDoc, IgnoreResultItem key)
        {
            XmlElement xmlIgnored = xmlDoc.CreateElement("IgnoredResult");

            XmlElement xmlRuleGuid = xmlDoc.CreateElement("RuleGuid");
            xmlRuleGuid.InnerText = key.RuleGuid.ToString();
            xmlIgnored.AppendChild(xmlRuleGuid);

            XmlElement xmlObjectName= xmlDoc.CreateElement("ObjectName");
            xmlObjectName.InnerText = key.ObjectName;
            xmlIgnored.AppendChild(xmlObjectName);
            
            XmlElement xmlOwnerOrSchema = xmlDoc.CreateElement("OwnerOrSchema");
            xmlOwnerOrSchema.InnerText = ReturnOwnerSchemaForKeyVal(key);
            xmlIgnored.AppendChild(xmlOwnerOrSchema);

            // The Position element is left out when it is empty. Such an entry applies to every
            // position of the rule on that object.
            if (!string.IsNullOrEmpty(key.Position))
            {
                XmlElement xmlPosition = xmlDoc.CreateElement("Position");
                xmlPosition.InnerText = key.Position;
                xmlIgnored.AppendChild(xmlPosition);
            }

            XmlElement xmlReason = xmlDoc.CreateElement("Reason");
            xmlReason.InnerText = key.Reason;
            xmlIgnored.AppendChild(xmlReason);

            return xmlIgnored;
        }

        /// <summary>
        /// From ObjectForIgnore list for each object make xml element to show it
        /// </summary>
        private XmlElement XmlIgnoredObjectElements(XmlDocument xmlDoc, string objectName)
        {
            XmlElement xmlIgnoredObject = xmlDoc.CreateElement("IgnoredObject");

            XmlElement xmlObjectName = xmlDoc.CreateElement("ObjectName");
            xmlObjectName.InnerText = objectName;
            xmlIgnoredObject.AppendChild(xmlObjectName);

            XmlElement xmlOwnerOrSchema = xmlDoc.CreateElement("OwnerOrSchema");
            xmlOwnerOrSchema.InnerText = ReturnOwnerSchemaForObjectVal(objectName);
            xmlIgnoredObject.AppendChild(xmlOwnerOrSchema);
            return xmlIgnoredObject;
        }

        /// <summary>
        /// Return from resultset Ignored items, schema name or owner for selected item
        /// </summary>
        private string ReturnOwnerSchemaForKeyVal(IgnoreResultItem key)
        {
            string owner = "";
            IList<ResultsetItem> ignoredResultsetItems = GetIgnoredItems();
            foreach (var item in ignoredResultsetItems)
            {
                // When several ignored items match, the last one wins. There is no break here,
                // unlike in ReturnOwnerSchemaForObjectVal, and the Position is not compared.
                if(key.RuleGuid == item.Rule.GUID && key.ObjectName == item.SqlObjectName)
                {
                    owner = item.Owner;
                }
            }
            return owner;
        }

        /// <summary>
        /// For given sqlobject string return string of owner or Schema name.
        /// </summary>
        private string ReturnOwnerSchemaForObjectVal(string objectName)
        {
            string owner = "";
            IList<ResultsetItem> ignoredResultsetItems = GetIgnoredItems();
            foreach (var item in ignoredResultsetItems)
            {
                // This uses the first ignored item with that object name. An empty string is
                // returned when no ignored item matches.
                if (objectName == item.SqlObjectName)
                {
                    owner = item.Owner;
                    break;
                }
            }
            return owner;
        }

        /// <summary>
        /// Unignore results from resultset. It calls from ResultItem control Unignore rows,
        /// from EditIgnored - but re-ignored with changed memoEdit text, or before ignoring selected
        /// rows from resultset, for preventing duplicate entries.
        /// </summary>
        private void UnignoreSelectedRows(bool saveXml = true)
        {
            // A row that is not currently Ignored still has its object-level and per-result
            // entries removed. That removal is what lets IgnoreSelectedRows re-add the entry with
            // a new reason.
            foreach (int index in RowsForIgnoreUnignore)
            {
                if (index >= 0)
                {
                    if(IgnoreRuleFromResultset[index].EvalResult == RunResultScope.Ignore)
                    {
                        // Unignored rows always go back to Failed, whatever state they held before
                        // being ignored.
                        IgnoreRuleFromResultset[index].EvalResult = RunResultScope.Fail;
                        RefreshGrid.RefreshData();
                    }
                    ResultsetItem ignoredResultsetItem = IgnoreRuleFromResultset[index];
                    string objectName = ignoredResultsetItem.SqlObjectName;
                    if (ObjectForIgnore.Contains(objectName))
                    {
                        ObjectForIgnore.Remove(objectName);
                        foreach (var item in IgnoreRuleFromResultset)
                        {
                            if (item.SqlObjectName == objectName)
                            {
                                if (!RowsForIgnoreUnignore.Contains(item.ID))
                                {
                                    IgnoreResultItem checkedForInsert = KeyValueIgnoredRows.
                                                    FirstOrDefault(r => r.RuleGuid == item.Rule.GUID
                                                    && r.ObjectName == item.SqlObjectName
                                                    && (string.IsNullOrEmpty(r.Position) || r.Position == item.GetPositionForItem));
                                    if(checkedForInsert == null)
                                    {
                                        IgnoreResultItem ignoreItem = new IgnoreResultItem();
                                        ignoreItem.RuleGuid = item.Rule.GUID;
                                        ignoreItem.ObjectName = item.SqlObjectName;
                                        ignoreItem.Position = item.GetPositionForItem;
                                        KeyValueIgnoredRows.Add(ignoreItem);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        IgnoreResultItem checkedForNotes = KeyValueIgnoredRows.
                                                    FirstOrDefault(r => r.RuleGuid == ignoredResultsetItem.Rule.GUID
                                                    && r.ObjectName == ignoredResultsetItem.SqlObjectName
                                                    && (string.IsNullOrEmpty(r.Position) || r.Position == ignoredResultsetItem.GetPositionForItem));
                        if(checkedForNotes != null)
                        {
                            KeyValueIgnoredRows.Remove(checkedForNotes);
                        }
                    }
                }
            }

            if (saveXml)
            {
                SaveXmlIgnoredRules();
            }
        }

        /// <summary>
        /// Ignore results from resultset. It calls from ResultItem control, Ignore
        /// </summary>
        private void IgnoreSelectedRows(string memoText = "")
        {
            // Unignoring first, without saving, drops any earlier entry for these rows. The
            // FirstOrDefault check below then finds nothing, and the entry is added again with the
            // new memo text. Without this step an edited reason would be lost to the old entry.
            UnignoreSelectedRows(false);
            // Negative indexes are skipped here, as in UnignoreSelectedRows. The ignore list is
            // not written to disk here, unlike on unignore.
            foreach (int index in RowsForIgnoreUnignore)
            {
                if (index >= 0)
                {
                    ResultsetItem ignoredResultsetItem = IgnoreRuleFromResultset[index];
                    IgnoreRuleFromResultset[index].EvalResult = RunResultScope.Ignore;
                    RefreshGrid.RefreshData();
                    IgnoreResultItem checkedForInsert = KeyValueIgnoredRows.
                                                    FirstOrDefault(r => r.RuleGuid == ignoredResultsetItem.Rule.GUID
                                                    && r.ObjectName == ignoredResultsetItem.SqlObjectName
                                                    && (string.IsNullOrEmpty(r.Position) || r.Position == ignoredResultsetItem.GetPositionForItem));
                    if (checkedForInsert == null)
                    {
                        IgnoreResultItem ignoreItem = new IgnoreResultItem();
                        ignoreItem.RuleGuid = ignoredResultsetItem.Rule.GUID;
                        ignoreItem.ObjectName = ignoredResultsetItem.SqlObjectName;
                        ignoreItem.Position = ignoredResultsetItem.GetPositionForItem;
                        ignoreItem.Reason = memoText;
                        KeyValueIgnoredRows.Add(ignoreItem);
                    }
                }
            }
        }
        #endregion
        #endregion Running Rules, processing results
    }
}

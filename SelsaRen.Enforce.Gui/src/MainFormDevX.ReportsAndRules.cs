/*
 * Marks result rows as ignored, saves that ignore state to a per-database XML file, builds XML,
 * HTML and fix-SQL reports from the current resultset, closes resultsets, and gates rule editing
 * by activation edition. Ignoring starts in IgnoreResult, which applies either a row-level ignore
 * (IgnoreSelectedRows) or an object-level ignore (IgnoreSelectedObject). It then calls
 * IgnoreDataBind to reapply the stored ignore state to the grid items, and finally
 * SaveXmlIgnoredRules. These methods share the form's IgnoreRuleFromResultset,
 * KeyValueIgnoredRows, ObjectForIgnore and RowsForIgnoreUnignore lists. Report, GetXmlExportItems,
 * GetHtmlReportItems and ReportFixSQL read the current resultset and options through dc, and take
 * the checked rows from usrRules.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using SelsaRen.Activation;
using SelsaRen.Common.Db;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Controls;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.Tutorials;
using DevExpress.XtraGrid;
namespace SelsaRen.Enforce.Gui
{
    public partial class MainFormDevX : RibbonForm
    {
        #region ignore result

        private void IgnoreSelectedObject()
        {
            foreach (var ignore in RowsForIgnoreUnignore)
            {
                if (ignore >= 0)
                {

                    string SqlObjName = IgnoreRuleFromResultset[ignore].SqlObjectName;
                    foreach (var res in IgnoreRuleFromResultset)
                    {

                        // The collection is indexed by res.ID rather than by using res directly,
                        // so this relies on each item's ID equal to its position in
                        // IgnoreRuleFromResultset.
                        if (IgnoreRuleFromResultset[res.ID].SqlObjectName == SqlObjName)
                        {

                            IgnoreRuleFromResultset[res.ID].EvalResult = RunResultScope.Ignore;
                            // The grid refreshes on every match, so an object shared by n items
                            // triggers n refreshes.
                            RefreshGrid.RefreshData();
                            ObjectForIgnore.Add(SqlObjName);


                        }
                    }
                    // Drops every per-row ignore entry for this object, including entries that
                    // carried a reason, so afterwards only the object-name list keeps the ignore.
                    KeyValueIgnoredRows.RemoveAll(entry => { return entry.ObjectName == SqlObjName; });


                }
            }
            // Collapses the duplicate names added inside the loop, so each object appears only
            // once in ObjectForIgnore.
            ObjectForIgnore = ObjectForIgnore.Distinct().ToList();

        }

        /// <summary>
        /// Writes the document returned by ExportIgnoredResultToXml to the IgnoredRulesFolder
        /// option's folder, creating the folder first when it is missing. Both branches save to the
        /// same path. Any exception is shown to the user and not rethrown, so a failed save leaves
        /// the in-memory ignore state unchanged.
        /// </summary>
        private void SaveXmlIgnoredRules()
        {

            var dir = dc.Options.IgnoredRulesFolder.RunningValue;//export local path

        

            if (!Directory.Exists(dir))
            {
                try
                {
                    Directory.CreateDirectory(dir);
                    // The file name is the first selected database's name, so ignored results are
                    // stored one file per database; e.g. folder Ign and database Sales give
                    // Ign\Sales.xml.
                    dir = dir + "\\" + this.dc.Server.Databases.Selected[0].Name + ".xml";
                    ExportIgnoredResultToXml().Save(dir);


                }
                catch (Exception exception)
                {
                    MetroMessage.Exception(this, exception);
                }
            }
            else
            {
                try
                {
                    dir = dir + "\\" + this.dc.Server.Databases.Selected[0].Name + ".xml";
                    ExportIgnoredResultToXml().Save(dir);
                }
                catch (Exception exception)
                {
                    MetroMessage.Exception(this, exception);
                }
            }
        }



        /// <summary>
        /// Only copies references to the current resultset's ignore lists into ignoredResults and
        /// ignoredObjectNames; no grid item is changed here.
        /// </summary>
        public void BindIgnoredRulesFromXml()
        {

            ignoredResults = dc.CurrentResultset.KeyValueIgnoredRows;
            ignoredObjectNames = dc.CurrentResultset.ObjectForIgnore;


        }
        /// <summary>
        /// Reapplies two kinds of ignore state to the result items. The first pass matches per-row
        /// entries on rule GUID and object name, and also on position unless the entry's position
        /// is empty; matching items get Ignore and the entry's reason as Notes. The second pass
        /// sets Ignore on every item whose object name is in ObjectForIgnore, leaving Notes as they
        /// are. Nothing here turns an ignored item back to another result.
        /// </summary>
        public void IgnoreDataBind()
        {
            // Returns early when no result list is bound, so this can be called before any
            // resultset exists.
            if (IgnoreRuleFromResultset == null)
            {
                return;
            }
            foreach (IgnoreResultItem rItem in KeyValueIgnoredRows)
            {
                foreach (var res in IgnoreRuleFromResultset)
                {
                    if (rItem.RuleGuid == res.Rule.GUID)
                    {
                        if (rItem.ObjectName == res.SqlObjectName)
                        {
                            // Example: an entry with an empty position for rule G on object T
                            // ignores every G result on T, while an entry with position 12 ignores
                            // only the item whose GetPositionForItem is 12.
                            if (string.IsNullOrEmpty(rItem.Position) || rItem.Position == res.GetPositionForItem)
                            {
                                IgnoreRuleFromResultset[res.ID].EvalResult = RunResultScope.Ignore;
                                IgnoreRuleFromResultset[res.ID].Notes = rItem.Reason;
                                RefreshGrid.RefreshData();
                            }
                        }
                    }
                }
            }
            foreach (var objectName in this.ObjectForIgnore)
            {
                foreach (var res in this.IgnoreRuleFromResultset)
                {
                    if (objectName == res.SqlObjectName)
                    {
                        IgnoreRuleFromResultset[res.ID].EvalResult = RunResultScope.Ignore;
                        RefreshGrid.RefreshData();
                    }
                }
            }


        }
        #endregion
        #region ignore result

        /// <summary>
        /// ignoreResult true ignores the selected rows; false ignores whole objects. Every path
        /// that changes ignore state runs the same order: apply the ignore, rebind with
        /// IgnoreDataBind, then save the XML.
        /// </summary>
        private void IgnoreResult(bool ignoreResult = true)
        {

            if (dc.Options.DisplayIgnoreReason.RunningValue)
            {

                if (ignoreResult)
                {
           

                    using (IgnoreFormDevX IgnoreForm = new IgnoreFormDevX())
                    {
                        // With reason display on, a row-level ignore opens the dialog pre-filled
                        // from FindIgnoreMessage, and nothing changes unless the user presses OK.
                        IgnoreForm.GetIgnoreControl.GetMemoEdit.Text = this.FindIgnoreMessage();
                        if (DialogResult.OK ==
                            IgnoreForm.ShowDialog(this))
                        {
                            // The dialog's checkbox is stored as the option's ConfigValue and
                            // saved, while the test above reads RunningValue.
                            this.dc.Options.DisplayIgnoreReason.ConfigValue = IgnoreForm.IsReasonEnable.Checked;
                            this.dc.SaveOptions();
                            IgnoreSelectedRows(IgnoreForm.GetIgnoreControl.GetMemoEdit.Text);
                            IgnoreDataBind();
                            SaveXmlIgnoredRules();

                        }
                    }

                }
                else
                {
                    // An object-level ignore never asks for a reason, even when reason display is
                    // on.
                    IgnoreSelectedObject();
                    IgnoreDataBind();
                    SaveXmlIgnoredRules();
                }

            }
            else
            {
                if (ignoreResult)
                {
                    // Without reason display, a row-level ignore records an empty reason.
                    IgnoreSelectedRows("");
                    IgnoreDataBind();
                    SaveXmlIgnoredRules();
                }
                else
                {
                    IgnoreSelectedObject();
                    IgnoreDataBind();
                    SaveXmlIgnoredRules();
                }

            }



        }

    
        #endregion
   
        #region Utils
   
      
        #region Report

        /// <summary>
        /// Substitutes %server%, %database% and %rulebase% in args. Without a server, the literals
        /// Server and Database are used. The rulebase is the project name with every .axrb removed.
        /// Example: %server%_%database% with server S1 and database Sales becomes S1_Sales, and
        /// project Main.axrb gives Main. Replacement is case-sensitive, so %Server% stays as
        /// written.
        /// </summary>
        private string ReplaceArgs(string args)
        {
     
            StringBuilder b = new StringBuilder(args);
            b.Replace("%server%", dc.Server != null ? dc.Server.Name : "Server");
            b.Replace("%database%",
                dc.Server != null ? dc.Server.Databases.Selected[0].Name : "Database");
            b.Replace("%rulebase%", dc.Project.ProjectName.Replace(".axrb", ""));

            return b.ToString();
        }

        /// <summary>
        /// Generates the report based on the specified type
        /// </summary>
        /// <param name="typeOfReport">Type of the report.</param>
        private void Report(ReportType typeOfReport)
        {
            // Outside Professional or Evaluation editions, the report is abandoned when
            // GetEnforceVersionNotice returns true.
            if (!RaldeBexVersionController.IsProffessionalOrEvaluation())
            {
                if (RaldeBexVersionController.GetEnforceVersionNotice(
                    RaldeBexVersionController.EnforceActivationVersion.Standard, string.Empty, null, true))
                {
                    return;
                }
            }

            // Without a current resultset there is nothing to export; the message is chosen by
            // report type, then logged and shown. For a type other than Xml or Html the message
            // stays empty.
            if (dc.CurrentResultset == null)
            {
                string message = string.Empty;

                switch (typeOfReport)
                {
                    case ReportType.Xml:
                        message = GuiStrings.CannotGenerateXmlExport;
                        break;
                    case ReportType.Html:
                        message = GuiStrings.CannotCreateHtmlReport;
                        break;
                }

                Logger.Warning(message, GuiStrings.TraceLogNoFiles);
                MetroMessage.Info(this, message);
                return;
            }

            EnforceForm formInstance = null;
            switch (typeOfReport)
            {
                case ReportType.Xml:
                    formInstance = new XmlExportForm();
                    break;
                case ReportType.Html:
                    formInstance = new HtmlReportForm();
                    break;
            }

            // The options dialog must be accepted; a type other than Xml or Html leaves
            // formInstance null and also returns.
            if (formInstance == null || formInstance.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Connection details come from the resultset's server with an empty database name;
            // they are passed to ScriptShower when the XML file is opened.
            IDatabaseInfo currentSession = new CurrentSession();
            currentSession.ServerName = dc.CurrentResultset.Server.Name;
            currentSession.DatabaseName = string.Empty;
            currentSession.TrustedConnection = dc.CurrentResultset.Server.LoginSecure;
            currentSession.Login = dc.CurrentResultset.Server.TrueLogin;
            currentSession.Password = dc.CurrentResultset.Server.Password;
            var exportFolder = this.CurrentSessionLastRulesetExportFolder;
            if (!System.IO.Directory.Exists(exportFolder))
                System.IO.Directory.CreateDirectory(exportFolder);

            string defaultTargetPath = string.Format("{0}Resultset {1}_{2}{3}",
                   exportFolder,
                   dc.CurrentResultsetID, DateTime.Now.ToString("MM_dd_yyyy_HH_mm_ss"),
                    typeOfReport == ReportType.Xml ? ".xml" : ".html");

            string targetFilePath = defaultTargetPath;
            IList<ResultsetItem> xmlExportItems = null;

            switch (typeOfReport)
            {
                case ReportType.Xml:
                    // Items are gathered before the save dialog, so an empty selection stops
                    // without asking for a path.
                    xmlExportItems = GetXmlExportItems();

                    if (xmlExportItems.Count == 0)
                    {
                        MetroMessage.Info(null, "To create the XML report, at least on result needs to be checked");
                        return;
                    }
                    // Only the file name of the default path is passed, and the dialog opens in
                    // the export folder.
                    targetFilePath = DialogHelper.ShowSaveFileDialog(this,
                       "Report resultset to XML file", "XML (*.xml)|*.xml|All files (*.*)|*.*",
                       Path.GetFileName(defaultTargetPath), exportFolder);
                    break;
                case ReportType.Html:
                    targetFilePath = DialogHelper.ShowSaveFileDialog(this,
                       "Report resultset to HTML file", "HTML (*.html)|*.html|All files (*.*)|*.*",
                       Path.GetFileName(defaultTargetPath), exportFolder);
                    break;
            }

            // An empty path means the save dialog was cancelled.
            if (string.IsNullOrEmpty(targetFilePath))
            {
                return;
            }

            try
            {
                CurrentSessionLastRulesetExportFolder = Path.GetDirectoryName(targetFilePath);
                if (!CurrentSessionLastRulesetExportFolder.EndsWith("\\"))
                    CurrentSessionLastRulesetExportFolder += "\\";
            }
            catch { }

            try
            {
                switch (typeOfReport)
                {
                    case ReportType.Xml:
                        // Exports with every flag set; on success the user may open the file in
                        // ScriptShower with the session built above.
                        dc.ExportResultsetToXML(dc.CurrentResultsetID, xmlExportItems, targetFilePath, ResultsetExportFlags.All);

                        if (MetroMessage.Question(this, string.Format("The XML report was successfully generated" + Environment.NewLine +
                            Environment.NewLine + "Open the file?"), MessageBoxButtons.YesNo)
                            ==  DialogResult.Yes)
                        {
                            ScriptShower.ShowFile(this, targetFilePath, "XML file", null, true, false, currentSession);
                        }
                        break;
                    case ReportType.Html:
                        dc.ExportResultsetToHTML(dc.CurrentResultsetID, GetHtmlReportItems(),
                            targetFilePath);

                        if (MetroMessage.Question(this, string.Format("The HTML report was successfully generated" + Environment.NewLine +
                            Environment.NewLine + "Open the file?"), MessageBoxButtons.YesNo)
                            == DialogResult.Yes)
                        {
                            // The HTML file is opened with the shell's default handler for the
                            // file.
                            Process.Start(targetFilePath);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any export failure is logged and shown, not rethrown.
                Logger.Exception(ex);
                MetroMessage.Exception(this, ex);
            }
        }

        /// <summary>
        /// Gets list of ResultsetItems that will be generated in the XML report.
        /// </summary>
        private IList<ResultsetItem> GetXmlExportItems()
        {
            // When ResultExportSelectedXml is set, returns only the checked items from the rules
            // control's current items; otherwise returns a copy of the whole current resultset.
            // The list can be empty, and Report rejects an empty list.
            List<ResultsetItem> xmlExportItems;
            if (dc.Options.ResultExportSelectedXml.ConfigValue)
            {
                xmlExportItems = new List<ResultsetItem>();

                foreach (ResultsetItem item in usrRules.GetCurrentResultsetItems())
                {
                    if (item.IsChecked)
                    {
                        xmlExportItems.Add(item);
                    }
                }
            }
            else
            {
                xmlExportItems = new List<ResultsetItem>(dc.CurrentResultset);
            }

            return xmlExportItems;
        }

        /// <summary>
        /// Gets list of ResultsetItems that will be generated in the HTML report.
        /// </summary>
        private IList<ResultsetItem> GetHtmlReportItems()
        {
            // Picks HTML items in one of three modes. Filter off with SelectionAll returns every
            // item; filter off without it returns only the checked items; filter on returns items
            // whose EvalResult matches an enabled result kind, whatever their check state.
            // Example: with ResultFailed and ResultErrors on, Fail and Error items are kept and
            // Pass and Ignore items are dropped. An empty list is returned as is.
            HtmlOptions htmlOptions = dc.Options.HtmlReport.ConfigValue;
            List<ResultsetItem> htmlReportItems;

            if (!htmlOptions.FilterSelection)
            {
                if (htmlOptions.SelectionAll)
                {
                    htmlReportItems = new List<ResultsetItem>(dc.CurrentResultset);
                }
                else
                {
                    htmlReportItems = new List<ResultsetItem>();

                    foreach (ResultsetItem item in usrRules.GetCurrentResultsetItems())
                    {
                        if (item.IsChecked)
                        {
                            htmlReportItems.Add(item);
                        }
                    }
                }
            }
            else
            {
                htmlReportItems = new List<ResultsetItem>();

                foreach (ResultsetItem item in dc.CurrentResultset)
                {
                    if ((htmlOptions.ResultErrors && item.EvalResult == RunResultScope.Error) ||
                        (htmlOptions.ResultPassed && item.EvalResult == RunResultScope.Pass) ||
                        (htmlOptions.ResultFailed && item.EvalResult == RunResultScope.Fail) ||
                        (htmlOptions.ResultIgnored && item.EvalResult == RunResultScope.Ignore))
                    {
                        htmlReportItems.Add(item);
                    }
                }
            }

            return htmlReportItems;
        }

        /// <summary>
        /// Reports fix SQL
        /// </summary>
        private void ReportFixSQL()
        {
            // Uses the same edition gate and missing-resultset check as Report.
            if (!RaldeBexVersionController.IsProffessionalOrEvaluation())
            {
                if (RaldeBexVersionController.GetEnforceVersionNotice(
                    RaldeBexVersionController.EnforceActivationVersion.Standard, string.Empty, null, true))
                {
                    return;
                }
            }

            if (dc.CurrentResultset == null)
            {
                Logger.Warning(GuiStrings.CannotGenerateFixSQL);
                MetroMessage.Info(this, GuiStrings.CannotGenerateFixSQL);
                return;
            }

            var formInstance = new FixSqlExportForm();
            if (formInstance.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            IDatabaseInfo databaseInfo = new CurrentSession();
            databaseInfo.ServerName = dc.CurrentResultset.Server.Name;
            databaseInfo.DatabaseName = string.Empty;
            databaseInfo.TrustedConnection = dc.CurrentResultset.Server.LoginSecure;
            databaseInfo.Login = dc.CurrentResultset.Server.TrueLogin;
            databaseInfo.Password = dc.CurrentResultset.Server.Password;
            // The casts require the rules control to return List<ResultsetItem>; any other
            // collection type throws InvalidCastException before the save dialog opens.
            List<ResultsetItem> reportItems = dc.Options.ResultExportSelectedFixSql.ConfigValue
                ? (List<ResultsetItem>)usrRules.GetCheckedResultsetItems()
                : (List<ResultsetItem>)usrRules.GetCurrentResultsetItems();
            // The dialog starts in the last export folder with FixSQL.sql as the default name.
            string targetFilepath = DialogHelper.ShowSaveFileDialog(this, "Export fix SQL to file", "SQL (*.sql)|*.sql|All files (*.*)|*.*",
                "FixSQL.sql", CurrentSessionLastRulesetExportFolder);
            if (string.IsNullOrEmpty(targetFilepath))
                return;

            try
            {
                // A false return means no fix SQL was available, which is reported as information.
                // On true, the script is shown only if the file exists, and the transaction
                // setting comes from ResultExportTransactionFixSql.
                if (dc.ExportResultsetToFixSQL(reportItems, targetFilepath, dc.Options.ResultExportTransactionFixSql.ConfigValue))
                {
                    if (File.Exists(targetFilepath))
                    {
                        ScriptShower.ShowFile(this, targetFilepath, "FixSQL Script", null, true, true, databaseInfo);
                    }
                }
                else
                {
                    Logger.Info(GuiStrings.FixSQLNA);
                    MetroMessage.Info(this, GuiStrings.FixSQLNA);
                }
            }
            catch
            {
                // Any exception from the export or viewer is reported as a file-writing error for
                // the target path; the exception itself is not logged.
                Logger.Warning(string.Format(GuiStrings.ErrorWritingFile, targetFilepath));
                MetroMessage.Warning(this, string.Format(GuiStrings.ErrorWritingFile, targetFilepath), MessageBoxButtons.OK);
            }
        }

        private void ReportPreview()
        {
            
        }

        private void ReportPrint()
        {
           
        }
        #endregion

        #region ResultSets


      

        /// <summary>
        /// Each close action asks a yes/no question first and only delegates to the rules control
        /// on Yes.
        /// </summary>
        private void ResultsetClose()
        {
            if (MetroMessage.Question(this, GuiStrings.ResultsetsCloseSingle, MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                usrRules.CloseResultset();
            }
        }

     

        private void ResultsetCloseAll()
        {
            if (MetroMessage.Question(this, GuiStrings.ResultsetsCloseAll, MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                usrRules.CloseAllResultsets();
            }
        }

        private void ResultsetCloseAllExceptCurrent()
        {
            if (MetroMessage.Question(this, GuiStrings.ResultsetsCloseAllButOne, MessageBoxButtons.YesNo)
                == DialogResult.Yes)
            {
                usrRules.CloseAllResultsetsExceptCurrent();
            }
        }

        #endregion

        #region Rules

     

        /// <summary>
        /// In the Community or Free edition, shows the edition notice modally and stops; otherwise
        /// delegates to the rules control. CloneRule, EditRule, EditRuleCondition and DeleteRule
        /// repeat the same check.
        /// </summary>
        private void AddRule(SqlObjectType anObjType)
        {
            if (DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Community ||
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Free)
            {
                CommunityForm enforceCommunity = new CommunityForm();

                enforceCommunity.NoticeEdition("SelsaRen Enforce",
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version.ToString());

                enforceCommunity.ShowDialog();
                return;
            }


            usrRules.AddRule(anObjType);
        }

        private void CloneRule()
        {
           
            if (DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Community ||
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Free)
            {
                CommunityForm enforceCommunity = new CommunityForm();

                enforceCommunity.NoticeEdition("SelsaRen Enforce",
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version.ToString());

                enforceCommunity.ShowDialog();
                return;
            }

            usrRules.CloneRule();
        }

        private void EditRule()
        {
            if (DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Community ||
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Free)
            {
                CommunityForm enforceCommunity = new CommunityForm();

                enforceCommunity.NoticeEdition("SelsaRen Enforce",
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version.ToString());

                enforceCommunity.ShowDialog();
                return;
            }

            usrRules.EditRule();
        }

        private void EditRuleCondition()
        {
            if (DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Community ||
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Free)
            {
                CommunityForm enforceCommunity = new CommunityForm();

                enforceCommunity.NoticeEdition("SelsaRen Enforce",
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version.ToString());

                enforceCommunity.ShowDialog();
                return;
            }

            usrRules.EditRuleCondition();
        }

        private void DeleteRule()
        {
            if (DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Community ||
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version == ActivationVersion.Free)
            {
                CommunityForm enforceCommunity = new CommunityForm();

                enforceCommunity.NoticeEdition("SelsaRen Enforce",
                DllActivationManager<Enforce2019ActivationManager>.Instance.Version.ToString());

                enforceCommunity.ShowDialog();
                return;
            }

            // DeleteRules gets a fresh CancelEventArgs, and SwitchControls runs after it returns
            // whenever the edition check passed.
            usrRules.DeleteRules(new CancelEventArgs());
            SwitchControls();
        }

   

        #endregion



        private void ShowCategories()
        {
            CategoriesForm f = new CategoriesForm();
            f.ShowDialog();

        }

        private void ShowSeverities()
        {
            SeveritiesForm sf = new SeveritiesForm();
            sf.ShowDialog();

        }

        private void ShowRulesExport()
        {
            // The export helper gets this form as its argument and is disposed by the using block
            // once ExportRulesDirect returns.
            using (ExportRulesDirectly erd = new ExportRulesDirectly(this))
            {
                erd.ExportRulesDirect();
            }
        }
        #endregion
    }

}

/*
 * Maps the main window's command bar items to actions: ExecuteCommand switches on the clicked
 * item's Name to open, save or edit projects, edit rules, run rules, build reports, change grid
 * layout or open help, and then calls SwitchControls. Rule runs share the isRunning flag, which is
 * set before a run and cleared in a finally block, while CheckIsRunning stops a second run from
 * starting. GetRulesFromCategory fills the shared CategoryRules list and the ActiveNode field for
 * the selected tree node, and the run and check commands read that list right after calling it.
 * Batch export copies connection settings from a run dialog into form fields and builds a command
 * line from them. OpenProject asks to close result tabs and to save changes before it loads a
 * file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Activation;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI.Classes;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace SelsaRen.Enforce.Gui
{
    public partial class MainFormDevX : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Methods
        /// <summary>
        /// Builds CategoryRules from the rules of every object type whose parent category matches
        /// the currently selected tree node. The list is cleared first, so a rule appears once.
        /// Callers treat an empty result as "the node is not a category" and fall back to the
        /// node's own rules.
        /// </summary>
        public void GetRulesFromCategory()
        {
            // ActiveNode still names the node used on the previous call, so a mismatch means the
            // selection moved. Rules collected for the old category are then unchecked and
            // deactivated before the list is cleared. If the same node is queried again, the
            // current check states are kept.
            if (ActiveNode != usrObjectTypes.CurrentContext.FullName)
            {
                foreach (EnforceRulePrincipal enforceRulePrincipal in CategoryRules)
                {
                    // Both flags are cleared together so a rule's checked state and active state
                    // stay in step, as the ctx_check_all and ctx_uncheck_all commands expect.
                    enforceRulePrincipal.IsActive = false;
                    enforceRulePrincipal.IsChecked = false;
                }
            }
            // The list is cleared after the reset loop because that loop needs the previous
            // contents. Rules of the new category are added afterwards, so a rule shared by the
            // old and new categories comes back deactivated.
            CategoryRules.Clear();
            // Only the five scopes handled below fill CategoryRules. For any other scope the list
            // stays empty and ActiveNode is not updated.
            SqlObjectTypeScope activeObjectType = usrObjectTypes.CurrentContext.ObjectTypeValue;
            switch (activeObjectType)
            {
                // The Other scope gathers the children of Data management, Execute and Other, but
                // leaves out Other children whose ObjectTypeValue is Unknown. For example, a type
                // under Execute with two rules adds both of those rules here.
                case SqlObjectTypeScope.Other:
                    foreach (SqlObjectType objType in dc.ObjectTypes)
                    {
                        if (objType.Parent?.FullName == "Data management" || objType.Parent?.FullName == "Execute" || (objType.Parent?.FullName == "Other" && objType.ObjectTypeValue != SqlObjectTypeScope.Unknown))
                        {
                            foreach (EnforceRulePrincipal enforceRulePrincipal in objType.Rules)
                            {
                                CategoryRules.Add(enforceRulePrincipal);
                            }
                        }
                    }
                    // ActiveNode is set only after a handled scope has filled the list, so the
                    // next call's reset loop compares against the node whose rules are in
                    // CategoryRules.
                    ActiveNode = usrObjectTypes.CurrentContext.FullName;
                    break;
                case SqlObjectTypeScope.DataManagement:
                    foreach (SqlObjectType objType in dc.ObjectTypes)
                    {
                        if (objType.Parent?.FullName == "Data management")
                        {
                            foreach (EnforceRulePrincipal enforceRulePrincipal in objType.Rules)
                            {
                                CategoryRules.Add(enforceRulePrincipal);
                            }
                        }
                    }
                    ActiveNode = usrObjectTypes.CurrentContext.FullName;
                    break;
                case SqlObjectTypeScope.Execute:
                    foreach (SqlObjectType objType in dc.ObjectTypes)
                    {
                        if (objType.Parent?.FullName == "Execute")
                        {
                            foreach (EnforceRulePrincipal enforceRulePrincipal in objType.Rules)
                            {
                                CategoryRules.Add(enforceRulePrincipal);
                            }
                        }
                    }
                    ActiveNode = usrObjectTypes.CurrentContext.FullName;
                    break;
                // The Cursor scope takes every type whose parent is Other, including those with an
                // Unknown value, unlike the Other scope above.
                case SqlObjectTypeScope.Cursor:
                    foreach (SqlObjectType objType in dc.ObjectTypes)
                    {
                        if (objType.Parent?.FullName == "Other")
                        {
                            foreach (EnforceRulePrincipal enforceRulePrincipal in objType.Rules)
                            {
                                CategoryRules.Add(enforceRulePrincipal);
                            }
                        }
                    }
                    ActiveNode = usrObjectTypes.CurrentContext.FullName;
                    break;
                case SqlObjectTypeScope.Objects:
                    foreach (SqlObjectType objType in dc.ObjectTypes)
                    {
                        if (objType.Parent?.FullName == "Objects")
                        {
                            foreach (EnforceRulePrincipal enforceRulePrincipal in objType.Rules)
                            {
                                CategoryRules.Add(enforceRulePrincipal);
                            }
                        }
                    }
                    ActiveNode = usrObjectTypes.CurrentContext.FullName;
                    break;
            }
        }
        #endregion

        #region Command Events
        /// <summary>
        /// Handle bar events.
        /// </summary>
        /// <param name="item">Bar item (button).</param>
        private void ExecuteCommand(DevExpress.XtraBars.BarItem item)
        {
            // The match is on the bar item's Name, so renaming an item in the designer silently
            // drops its command. Several names share one case, and names with no action fall
            // through to SwitchControls.
            switch (item.Name)
            {
                case "barImportRulebase":
                    ImportRulebase();
                    break;
                case "barSendLogs":
                    SendLogs();
                    break;
                case "barNew":
                    ShowProjectOpen(true);
                    break;
                case "barOpen":
                    ShowProjectOpen(false);
                    break;
                case "barEdit":
                // barEdit and project_edit2 are two bar items that do the same thing, and each
                // pair of names stacked in one case below works the same way.
                case "project_edit2":
                    ShowProjectEdit(dc.Project);
                    break;
                case "barSave":
                    ShowProjectSave(false);
                    break;
                case "barSaveAs":
                    ShowProjectSave(true);
                    break;
                case "barSaveAsBatch":
                    CallBatchForm();
                    break;
                case "open_sql-script":
                    OpenSqlScript();
                    break;
                case "barOptions":
                    ShowOptions();
                    break;
                case "exit":
                    Application.Exit();
                    break;
                case "barAdd":
                case "rule_new1":
                    // Passing null adds a rule with no preset object type, while rule_new_objtype1
                    // passes the tree's current context.
                    AddRule(null);
                    break;
                case "rule_new_objtype1":
                    AddRule(usrObjectTypes.CurrentContext);
                    break;
                case "barClone":
                case "rule_clone2":
                    CloneRule();
                    break;
                case "track_back1":
                    TrackBackToRule();
                    break;
                case "barEditRule":
                case "rule_edit1":
                    EditRule();
                    break;
                case "rule_edit_condition1":
                    EditRuleCondition();
                    break;
                case "barDelete":
                case "rule_del1":
                    DeleteRule();
                    break;
                case "barCategories":
                case "categories2":
                    ShowCategories();
                    break;
                case "barSeverities":
                case "severities2":
                    ShowSeverities();
                    break;
                case "barExmportRule":
                    ShowRulesExport();
                    break;
                case "barImportRule":
                    ShowRulesImport();
                    break;
                case "run_all2":
                    // When CheckIsRunning reports a run in progress, the break leaves the switch
                    // early, but SwitchControls still runs at the end.
                    if (CheckIsRunning())
                        break;

                    // The flag is raised before the run and lowered in finally, so a run that
                    // throws does not block later runs. This case only logs the exception and
                    // shows the user nothing.
                    isRunning = true;
                    try
                    {
                        RunRules();
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                    }
                    finally
                    {
                        isRunning = false;
                    }

                    break;
                case "barRun":
                    if (CheckIsRunning())
                        break;

                    isRunning = true;
                    try
                    {
                        RunRules();
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                    }
                    finally
                    {
                        isRunning = false;
                    }
                    break;
                case "run_ctx_type2":
                    if (CheckIsRunning())
                        break;

                    isRunning = true;
                    try
                    {
                        // A non-empty CategoryRules means the selected node is a category, so
                        // every rule under it runs. Otherwise the node is a single object type and
                        // all of its rules run through the context overload.
                        GetRulesFromCategory();
                        if (CategoryRules.Count != 0)
                        {
                            RunRules(CategoryRules);
                        }
                        else
                        {
                            // runAll: true runs every rule of the object type, while the
                            // checked-only command below passes false.
                            RunRules(usrObjectTypes.CurrentContext, runAll: true);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                        MetroMessage.Exception(this, ex);
                    }
                    finally
                    {
                        isRunning = false;
                    }
                    break;
                case "run_checked_objtype_rules1":
                    if (CheckIsRunning())
                        break;

                    isRunning = true;
                    try
                    {
                        // Only rules with IsActive set are run. Because GetRulesFromCategory
                        // clears IsActive on the previous category's rules when the node changes,
                        // a rule shared with that category counts as unchecked here.
                        List<EnforceRulePrincipal> checked_rules = new List<EnforceRulePrincipal>();
                        GetRulesFromCategory();
                        if (CategoryRules.Count != 0)
                        {
                            foreach (EnforceRulePrincipal principal in CategoryRules)
                            {
                                if (principal.IsActive)
                                {
                                    checked_rules.Add(principal);
                                }
                            }
                            RunRules(checked_rules);
                        }
                        else
                        {
                            RunRules(usrObjectTypes.CurrentContext, runAll: false);
                        }

                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                        MetroMessage.Exception(this, ex);
                    }
                    finally
                    {
                        isRunning = false;
                    }
                    break;
                case "run_rule1":
                    if (CheckIsRunning())
                        break;

                    isRunning = true;
                    try
                    {
                        // Runs only the rule that is currently selected in dc.CurrentRule.
                        RunRules(dc.CurrentRule);
                    }
                    catch (Exception ex)
                    {
                        Logger.Exception(ex);
                        MetroMessage.Exception(this, ex);
                    }
                    finally
                    {
                        isRunning = false;
                    }

                    break;
                case "run_stop":
                    // Stop is not guarded by CheckIsRunning, because it has to work while a run is
                    // in progress.
                    StopRunningRules();
                    break;
                case "barHTMLReport":
                case "report_html3":
                    Report(ReportType.Html);
                    break;
                case "barExportXML":
                case "report_xml3":
                    Report(ReportType.Xml);
                    break;
                case "barExportFixSQL":
                case "report_fixsql3":
                    ReportFixSQL();
                    break;
                case "barOpenTraceLog":
                case "report_trace_log3":
                    ReportTraceLog();
                    break;
                case "ignore_result":
                    // as edit
                    IgnoreResult(true);
                    break;
                case "edit_result":
                    // Editing a result uses the same IgnoreResult(true) path as ignore_result.
                    // ignore_object passes false instead.
                    IgnoreResult(true);
                    break;
                case "ignore_object":
                    IgnoreResult(false);
                    break;
                case "unignore_result":
                    UnignoreSelectedRows(true);
                    break;
                case "result_summary2":
                    // The summary needs an open run tab, and the command does nothing when there
                    // is none.
                    if (usrRules.CurrentRunControl == null)
                        break;

                    usrRules.CurrentRunControl.ShowSummaryResults();
                    break;
                case "resultset_close2":
                    ResultsetClose();
                    break;
                case "resultset_close_all2":
                    ResultsetCloseAll();
                    break;
                case "resultset_close_all_except_this1":
                    ResultsetCloseAllExceptCurrent();
                    break;
                case "view_ddl1":
                    ShowDdlScript();
                    break;
                case "select_all2":
                    // When an export rules form is open, the grid commands in this and the
                    // following cases act on that form instead of the main rules view.
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.SelectAll();
                    }
                    else
                    {
                        GetExportRulesForm().SelectAll();
                    }
                    break;
                case "check_selected1":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.CheckSelected(checkState: true);
                    }
                    else
                    {
                        GetExportRulesForm().CheckSelected(checkState: true);
                    }
                    break;
                case "uncheck_selected1":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.CheckSelected(checkState: false);
                    }
                    else
                    {
                        GetExportRulesForm().CheckSelected(checkState: false);
                    }
                    break;
                case "ctx_check_all1":
                    GetRulesFromCategory();
                    // For a category, the collected rules are flagged directly, then the grid is
                    // rebound and its groups expanded so the new check marks show. For a plain
                    // object type, SetObjectTypeRulesCheck does the work.
                    if (CategoryRules.Count != 0)
                    {
                        foreach (EnforceRulePrincipal rulePrincipal in CategoryRules)
                        {
                            rulePrincipal.IsChecked = true;
                            rulePrincipal.IsActive = true;
                        }

                        usrRules.DataBind();
                        usrRules.ExpandGroups();
                    }
                    else
                    {
                        SetObjectTypeRulesCheck(newCheckState: true);
                    }
                    break;
                case "ctx_uncheck_all1":
                    GetRulesFromCategory();
                    if (CategoryRules.Count != 0)
                    {
                        foreach (EnforceRulePrincipal rulePrincipal in CategoryRules)
                        {
                            rulePrincipal.IsChecked = false;
                            rulePrincipal.IsActive = false;
                        }
                        usrRules.DataBind();
                        usrRules.ExpandGroups();
                    }
                    else
                    {
                        SetObjectTypeRulesCheck(newCheckState: false);
                    }
                    break;
                case "check_all2":
                    if (GetExportRulesForm() == null)
                    {
                        // The tree is refreshed after the rules change so its nodes reflect the
                        // new check states.
                        SetObjectTypeRulesCheck(newCheckState: true);
                        usrObjectTypes.RefreshTree();
                    }
                    else
                    {
                        GetExportRulesForm().CheckAll(checkState: true);
                    }
                    break;
                case "uncheck_all2":
                    if (GetExportRulesForm() == null)
                    {
                        SetObjectTypeRulesCheck(newCheckState: false);
                        usrObjectTypes.RefreshTree();
                    }
                    else
                    {
                        GetExportRulesForm().CheckAll(checkState: false);
                    }
                    break;
                case "group_by2":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.GroupByBox();
                    }
                    else
                    {
                        GetExportRulesForm().GroupByBox();
                    }
                    // UpdateCommands runs after the group box toggles so the ribbon's command
                    // states match the new grid layout.
                    UpdateCommands();
                    break;
                case "barGroupBy":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.GroupByBox();
                    }
                    else
                    {
                        GetExportRulesForm().GroupByBox();
                    }
                    UpdateCommands();
                    break;
                case "multi_col_group":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.ShowMultiColumnGroup();
                    }
                    else
                    {
                        GetExportRulesForm().ShowMultiColumnGroup();
                    }
                    break;
                case "multi_col_sort":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.ShowMultiColumnSort();
                    }
                    else
                    {
                        GetExportRulesForm().ShowMultiColumnSort();
                    }
                    break;
                case "column_chooser":
                    if (GetExportRulesForm() == null)
                    {
                        (usrRules.GetCurrentGrid().MainView as GridView).ShowCustomization();
                    }
                    else
                    {
                        GetExportRulesForm().ShowColumnChooser();
                    }
                    break;
                case "barExpand":
                case "expand_groups2":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.ExpandGroups();
                    }
                    else
                    {
                        GetExportRulesForm().ExpandGroups();
                    }
                    break;
                case "barCollapse":
                case "collapse_groups2":
                    if (GetExportRulesForm() == null)
                    {
                        usrRules.CollapseGroups();
                    }
                    else
                    {
                        GetExportRulesForm().CollapseGroups();
                    }
                    break;
                case "barClear":
                    // Unlike the other grid commands, clearing groups always acts on the main
                    // rules view, even when an export rules form is open.
                    usrRules.ClearGroups();
                    break;
                case "view_customize":
                    CustomizeView();
                    break;
                case "barRuleExplorer":
                    // The explorer panel and its splitter are toggled together so the splitter is
                    // never left without its panel.
                    SwitchPanel(layoutControlItem1);
                    SwitchPanel(splitterItem2);
                    break;
                case "barResultDetails":
                    SwitchPanel(layoutControlItem3);
                    SwitchPanel(splitterItem1);
                    // The button's checked state is read back from the panel's visibility after
                    // the toggle, so the two stay in sync.
                    barResultDetails.Checked = layoutControlItem3.Visible;
                    break;
                case "barHelp":
                    Help.ShowHelp(this, "https://help.vendor.example/enforce/");
                    break;
                case "refresh":
                    break;
                case "show_tip":
                    DoShowTip();
                    break;
                case "barGetUpdates":
                    CheckForUpdates();
                    break;
                case "barActivate":
                    ActivateProduct();
                    break;
                case "barSupportCenter":
                    Help.ShowHelp(this, "https://support.vendor.example/");
                    break;
                case "barProductPage":
                    Help.ShowHelp(this, "https://www.vendor.example/enforce");
                    break;
                case "barContactUs":
                    Help.ShowHelp(this, "http://www.vendor.example/contact");
                    break;
                case "help_index":
                    break;
                case "release_notes":
                    break;
                case "barAbout":
                    ShowAbout();
                    break;
                case "apex_web":
                    break;
                case "apex_news_adonet":
                case "apex_news_sqlclient":
                case "apex_news_sqlprogramming":
                case "apex_news_sqlserver":
                case "apex_news_sqltools":
                    break;
                default:
                    break;
            }
            // Runs after every case, including the empty ones and the run commands that were
            // skipped, so the controls' enabled state is refreshed after each command.
            SwitchControls();
        }
        private void CallBatchForm()
        {
            // Uses the rules view's active rules only as a check that at least one rule is checked
            // before the dialogs open.
            List<EnforceRulePrincipal> activeRules = usrRules.GetRules(RulesListView.RuleState.Active);
            if (activeRules.Count == 0)
            {
                Logger.Info("To save as a batch file, at least one rule needs to be checked");
                MetroMessage.Info(this, "To save as a batch file, at least one rule needs to be checked");
                return;
            }

            string batchScriptContent = string.Empty;
            try
            {
                batchScriptContent = CreateBatchScript(activeRules);
                // CreateBatchScript returns an empty string when the run dialog is cancelled or no
                // server is given, and in that case no batch form opens.
                if (batchScriptContent.IsNotEmpty())
                {
                    using (SaveAsBatchForm batchForm = new SaveAsBatchForm(batchScriptContent))
                    {
                        batchForm.ShowDialog();
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors from building the script or from the batch form are shown to the user but
                // not logged.
                MetroMessage.Exception(this, exc);
                return;
            }
        }

        private string CreateBatchScript(List<EnforceRulePrincipal> theRules)
        {
            string scriptContent = string.Empty;
            // The command line starts with the startup path joined to
            // GuiStrings.CLIExecutionString, wrapped in GuiStrings.Quotes, and the switches below
            // are appended to it.
            scriptContent = GuiStrings.Quotes + System.Windows.Forms.Application.StartupPath +
                            GuiStrings.CLIExecutionString + GuiStrings.Quotes;

            try
            {
                // theRules only seeds the run dialog. The dialog supplies the server, database,
                // script path and login used in the switches below.
                using (RunRulesDevX rrform = new RunRulesDevX(theRules))
                {
                    rrform.ShowDialog();

                    // A cancelled dialog yields an empty string, which CallBatchForm treats as "no
                    // batch".
                    if (rrform.DialogResult == DialogResult.Cancel)
                    {
                        rrform.Close();
                        return string.Empty;
                    }

                    if (rrform.GetServerName().IsEmpty())
                    {
                        return string.Empty;
                    }
                    // The values are stored in form fields, not locals, so they stay set after
                    // this call. If the dialog throws, the exception is shown and the switches are
                    // built from whatever these fields already held.
                    SQLServerInstanceName = rrform.GetServerName();
                    DatabaseName = rrform.GetDatabaseName();
                    SQLScriptPath = rrform.GetScriptPath();
                    Username = rrform.GetLoginName();
                    Password = rrform.GetPassword();
                }
            }
            catch (Exception exc)
            {
                MetroMessage.Exception(this, exc);
            }

            // Each optional switch is added only when its field differs from string.Empty, and its
            // value is wrapped in GuiStrings.Quotes.
            if (SQLServerInstanceName != string.Empty)
            {
                scriptContent = scriptContent + " /server:" + GuiStrings.Quotes + SQLServerInstanceName + GuiStrings.Quotes;
            }

            if (DatabaseName != string.Empty)
            {
                scriptContent = scriptContent + " /database:" + GuiStrings.Quotes + DatabaseName + GuiStrings.Quotes;
            }

            if (Username != string.Empty)
            {
                scriptContent = scriptContent + " /user:" + GuiStrings.Quotes + Username + GuiStrings.Quotes;
            }

            if (Password != string.Empty)
            {
                scriptContent = scriptContent + " /password:" + GuiStrings.Quotes + Password + GuiStrings.Quotes;
            }

            if (SQLScriptPath != string.Empty)
            {
                scriptContent = scriptContent + " /script:" + GuiStrings.Quotes + SQLScriptPath + GuiStrings.Quotes;
            }


            // The rulebase switch is always added and points at the project's file name.
            scriptContent = scriptContent + " /rulebase:" + GuiStrings.Quotes + dc.Project.FileName + GuiStrings.Quotes;

            List<EnforceRulePrincipal> activeRules = new List<EnforceRulePrincipal>();
            // The rule IDs come from dc.Rules.ActiveRules, not from theRules.
            foreach (EnforceRulePrincipal rulePrincipal in dc.Rules.ActiveRules)
            {
                activeRules.Add(rulePrincipal);
            }

            string ruleIds = string.Empty;
            foreach (EnforceRulePrincipal enforceRulePrincipal in activeRules)
            {
                // Each ID is its IDPrefix followed by its ID and a dot. For example, prefix P with
                // IDs 3 and 7 builds "P3.P7.", and the next line trims that to "P3.P7".
                ruleIds += enforceRulePrincipal.IDPrefix + enforceRulePrincipal.ID + ".";
            }
            ruleIds = ruleIds.Remove(ruleIds.Length - 1);

            scriptContent = scriptContent + " /run_checked_rules:" + GuiStrings.Quotes + ruleIds + GuiStrings.Quotes;


            return scriptContent;
        }

        /// <summary>
        /// Checking for updates.
        /// </summary>
        private void CheckForUpdates()
        {
            try
            {
                // Passes the controller's options and the activation manager instance to the
                // product updater. Any failure is logged but not shown to the user.
                SelsaRen.Updater.ProductUpdater.CheckForUpdates(this, SelsaRen.Enforce.Model.Controller.Instance.Options, (ActivationManager)SelsaRen.Activation.DllActivationManager<Enforce2019ActivationManager>.Instance, null);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }
        }
        #endregion

        #region Private methods
        private void ApplyFilter()
        {
            GetCurrentGrid();
            // Refreshes the commands' enabled state after the filter changes.
            UpdateCommands();
        }

        private static void OpenBrowser(string url)
        {
            try
            {
                // Process.Start hands the URL to the shell. Failures are caught as
                // SystemException, then logged and shown.
                Process.Start(url);
            }
            catch (SystemException e)
            {
                Logger.Exception(e);
                // The message has no owner window because this method is static and has no form to
                // pass.
                MetroMessage.Exception(null, e);
            }
        }
        private void ActivateProduct()
        {
            // The activation dialog opens unless the product is already activated as the
            // Professional edition.
            if (!RaldeBexVersionController.IsActivated ||
                RaldeBexVersionController.EnforceVersion !=
                RaldeBexVersionController.EnforceActivationVersion.Professional)
            {
                ActivationUI.ShowActivation(this, (ActivationManager)SelsaRen.Activation.DllActivationManager<Enforce2019ActivationManager>.Instance, null, false);
                // Activation state is reloaded after the dialog closes so the version flags
                // reflect whatever the user did in it.
                RaldeBexVersionController.ReloadActivation();
            }
            else
            {
                MetroMessage.Info(this, "Professional edition of SelsaRen Enforce has already been activated");
            }
        }

        /// <summary>
        /// Set Is Active and Is Checked to the rules under object type
        /// </summary>
        /// <param name="newCheckState">New active/check state</param>
        private void SetObjectTypeRulesCheck(bool newCheckState)
        {
            // Both IsChecked and IsActive are set for the rules of the current object type, as the
            // category loops in ExecuteCommand do for category rules.
            usrRules.SetRulesIsChecked(newCheckState, usrObjectTypes.CurrentContext);
            usrRules.SetRulesIsActive(newCheckState, usrObjectTypes.CurrentContext);
        }

        /// <summary>
        /// Visibility switch.
        /// </summary>
        /// <param name="pan">LayoutControl item.</param>
        private void SwitchPanel(LayoutControlItem pan)
        {
            // Toggles by reading Visible and setting Visibility to Never or Always, so a hidden
            // item becomes shown and a shown one becomes hidden.
            if (pan.Visible)
            {
                pan.Visibility = LayoutVisibility.Never;
            }
            else
            {
                pan.Visibility = LayoutVisibility.Always;
            }
        }

        private static void DoShowTip()
        {
        }

        /// <summary>
        /// Prompt if user wants to close all resultset tabs.
        /// </summary>
        /// <returns>Yes - close. No - cancel.</returns>
        private bool AskToCloseResultsets()
        {
            DialogResult result = MetroMessage.Question(this, GuiStrings.ResultsetsCloseAuto, MessageBoxButtons.YesNo);
            if (result != DialogResult.Yes)
                return false;

            // Answering Yes also clears the result tabs here, so callers only need to check the
            // return value.
            usrRules.ClearResultsets();

            return true;
        }

        private DialogResult AskToSaveProject()
        {
            // The save note is formatted with the project name and shown under the question. The
            // Yes, No or Cancel answer is returned for the caller to act on.
            string note = string.Format(GuiStrings.SaveRulebaseNote, dc.Project.Name);
            return MetroMessage.Question(this, GuiStrings.SaveRulebaseQuestion + Environment.NewLine + note, MessageBoxButtons.YesNoCancel);
        }

        private void UpdateLastOpenedProjectsInMenu()
        {
        }

        private void OpenProject(string projectFileName)
        {
            // A missing file is logged and reported as a warning, and nothing else changes.
            if (!File.Exists(projectFileName))
            {
                Logger.Warning(String.Format(GuiStrings.FileDoesNotExist, projectFileName), GuiStrings.CannotOpenProject);
                MetroMessage.Warning(this, String.Format(GuiStrings.FileDoesNotExist, projectFileName) + " " + GuiStrings.CannotOpenProject, MessageBoxButtons.OK);
                return;
            }

            //Ask to close resultsets tabs
            if (dc.Resultsets.Count > 0)
            {
                // Declining to close the open result tabs cancels the open before the save prompt
                // appears.
                if (!AskToCloseResultsets())
                    return;
            }

            if (dc.Project.IsDirty)
            {
                DialogResult result = AskToSaveProject();
                // Cancel keeps the current project, No goes on to load without saving, and Yes
                // saves first.
                if (result == DialogResult.Cancel)
                    return;
                if (result == DialogResult.Yes)
                {
                    ShowProjectSave(false);
                    // After saving, the project is marked clean and the rulebase's changes are
                    // accepted, so the old project no longer reports pending edits.
                    dc.Project.IsDirty = false;
                    dc.Project.Rulebase.AcceptChanges();
                }
            }

            // The FileOpen handler is attached only around LoadProject, so it fires for this load
            // alone and repeated opens do not stack extra subscriptions.
            dc.Project.FileOpen += Project_FileOpen;
            bool isOpened = dc.LoadProject(projectFileName);
            dc.Project.FileOpen -= Project_FileOpen;

            // The controls are shown, the rules view is reset and the options are saved only when
            // the load succeeds. SwitchControls runs either way.
            if (isOpened)
            {
                HideMainControls(false);
                usrRules.Reset();
                UpdateLastOpenedProjectsInMenu();
                dc.SaveOptions();
            }

            SwitchControls();
        }

        private void HideMainControls(bool hide)
        {
            // true hides the project-dependent ribbon pages, groups, buttons, layout and status
            // items, and false shows the same set. Both branches must list the same items, or an
            // item would stay hidden or shown by mistake.
            if (hide)
            {
                rbnAdvanced.Visible = false;
                rbnView.Visible = false;
                ribbonPageGroup4.Visible = false;
                ribbonPageGroup7.Visible = false;
                ribbonPageGroup5.Visible = false;
                barSave.Visibility = BarItemVisibility.Never;
                barEdit.Visibility = BarItemVisibility.Never;
                barRun.Visibility = BarItemVisibility.Never;
                barImportRulebase.Visibility = BarItemVisibility.Never;
                layoutControl1.Visible = false;
                statusActive.Visibility = BarItemVisibility.Never;
                statusCount.Visibility = BarItemVisibility.Never;
                StatusInactive.Visibility = BarItemVisibility.Never;
                statusProject.Visibility = BarItemVisibility.Never;
                statusSever.Visibility = BarItemVisibility.Never;
            }
            else
            {
                rbnAdvanced.Visible = true;
                rbnView.Visible = true;
                ribbonPageGroup4.Visible = true;
                ribbonPageGroup7.Visible = true;
                ribbonPageGroup5.Visible = true;
                barSave.Visibility = BarItemVisibility.Always;
                barEdit.Visibility = BarItemVisibility.Always;
                barRun.Visibility = BarItemVisibility.Always;
                barImportRulebase.Visibility = BarItemVisibility.Always;
                layoutControl1.Visible = true;
                statusActive.Visibility = BarItemVisibility.Always;
                statusCount.Visibility = BarItemVisibility.Always;
                StatusInactive.Visibility = BarItemVisibility.Always;
                statusProject.Visibility = BarItemVisibility.Always;
                statusSever.Visibility = BarItemVisibility.Always;
            }
        }
        #endregion
    }
}

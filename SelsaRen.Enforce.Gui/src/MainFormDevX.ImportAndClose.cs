/*
 * Imports rules from an XML export into the current rulebase and holds several smaller handlers of
 * the main form. Before any data is read, the XML import compares the file's root namespace with
 * the DsRulebase dataset's namespace. It then walks the rules one at a time through a single
 * reused ImportRuleDetailsForm, or in bulk once the user picks the import-all answer, and ends
 * with a summary window. During bulk import, dc.State is set to Running, and the rules grid is
 * rebound only after the loop ends. The remaining members handle the options dialog, the about
 * box, the save prompt before restart, layout saving on close, .axrb rulebase import through a
 * compare form, ribbon and F1 handling, and disposal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Text;
using SelsaRen.Enforce.ScriptingHost;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Classes;
using SelsaRen.Common.UI.Forms;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Summary description for MainFormDevX.
    /// </summary>
    public partial class MainFormDevX : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Returns without changing anything when the file dialog is cancelled, when the namespace
        /// does not match, or when ReadXml throws; the last two cases also show a message to the
        /// user.
        /// </summary>
        internal void ShowRulesImport()
        {
            //switch to last import folder because openfiledialog won't work in wait mode
            if (Directory.Exists(CurrentSessionLastImportFolder))
                Environment.CurrentDirectory = CurrentSessionLastImportFolder;

            // An empty string means the user cancelled the dialog, which the length check below
            // detects.
            string filename = DialogHelper.ShowOpenFileDialog(this, GuiStrings.OpenRulebaseForImport, "XML (*.xml)|*.xml|All files (*.*)|*.*", string.Empty, CurrentSessionLastImportFolder);

            //switch back to startup folder because confirmations boxes won't work in 
            Environment.CurrentDirectory = System.Windows.Forms.Application.StartupPath;

            // The dataset is still empty here; only its schema namespace is used for the check
            // below, and rows are loaded later by ReadXml.
            var rulebase = new DsRulebase();
            if (filename.Length == 0)
            {
                return;
            }

            try
            {
                // Remembers the chosen folder with a trailing separator for the next import, e.g.
                // "C:\Rules\a.xml" gives "C:\Rules\". Any failure here is swallowed so the import
                // still proceeds.
                CurrentSessionLastImportFolder = System.IO.Path.GetDirectoryName(filename);
                if (!CurrentSessionLastImportFolder.EndsWith("" + System.IO.Path.DirectorySeparatorChar))
                {
                    CurrentSessionLastImportFolder += System.IO.Path.DirectorySeparatorChar;
                }
            }
            catch
            {
            }

            // Both namespaces are upper-cased, so the comparison ignores case.
            var namespaceName = rulebase.Namespace.ToUpper();
            
            int newCategories = 0;
            int newSeverities = 0;
            int newRules = 0;
            int overwrittenRules = 0;
            int skippedRules = 0;

            // Snapshots taken before the import; the new category and severity counts are later
            // derived from the change in collection size.
            var initialCategoryCount = dc.Categories.Count;
            var initialSeverityCount = dc.Severities.Count;
            var initialRulesCount = dc.Rules.Count;

            // getImportXmlFileNamespace yields an empty string for a file that cannot be parsed,
            // so such a file is rejected here as an invalid rules file.
            string importFileNamespace = getImportXmlFileNamespace(filename).ToString().ToUpper();

            if (namespaceName != importFileNamespace)
            {
                string message = string.Format(Properties.GuiStrings.InvalidImportRulesFile, filename);
                Logger.Warning(message);
                MetroMessage.Warning(this, message, MessageBoxButtons.OK);
                return;
            }
            try
            {
                // Auto read mode fills the typed tables from the file; on any exception nothing
                // has been imported yet, so returning leaves the rulebase unchanged.
                rulebase.ReadXml(filename, System.Data.XmlReadMode.Auto);
            }
            catch (Exception exception)
            {
                Logger.Exception(exception);
                MetroMessage.Exception(this, exception);
                return;
            }

            OverlayProgressInfo.Instance.ProgressSteps = new List<string>
            {
                "Importing rules"
            };

            StringBuilder sb = new StringBuilder();
            // One dialog instance serves every rule. It is built with the total rule count and the
            // short file name, and its Category, Severity, RuleName and StatusMessage reflect the
            // rule most recently assigned to it.
            ImportRuleDetailsForm dlg = new ImportRuleDetailsForm(rulebase.Rule.Count, new FileInfo(filename).Name);
            bool importAllRules = false;

            WaitingOperation waitingOperation = null;

            sb.AppendLine("Import details ...\n");

            int ruleIndex = 0;

            bool needsToStopProgress = false;

            // Per row, the dialog answer decides the outcome: OK imports this rule; Yes imports
            // this and every later row without asking again; No skips the row; any other answer
            // ends the loop, and rules already imported stay in place.
            foreach (DsRulebase.RuleRow ruleRow in rulebase.Rule)
            {
                ruleIndex++;
                bool needsToAddInformativeText = true; // it will be set to false for 'Not now' option

                try
                {
                    // Assigning the row can throw for a row the dialog cannot present; such a row
                    // is logged and passed over without being counted as skipped.
                    dlg.CurrentRuleNumber = ruleIndex;
                    dlg.RuleRow = ruleRow;
                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    MetroMessage.Exception(this, ex);
                    continue;
                }
                DialogResult res = DialogResult.None;



                // After import-all is chosen, res stays None for the remaining rows, so the later
                // branches depend on importAllRules alone.
                if (!importAllRules)
                {
                    res = dlg.ShowDialog();
                    if (res == DialogResult.Yes)
                    {
                        importAllRules = true;
                        // The state is returned to Idle after the loop. DoEvents lets pending
                        // window messages run before the waiting indicator is created; that
                        // indicator is disposed after the loop.
                        dc.State = Controller.EngineState.Running;

                        Application.DoEvents();
                        waitingOperation = new WaitingOperation(this);
                    }
                }

                // The overlay progress is started once, on the first row that gets this far, and
                // stopped after the loop.
                if (!needsToStopProgress)
                {
                    OverlayProgressBar.ShowProgress(false);
                    needsToStopProgress = true;
                }

                // Any status text from the dialog goes into the log. When the answer was not OK,
                // it replaces the generic "rule skipped" line, which is then left out.
                if (! string.IsNullOrEmpty(dlg.StatusMessage))
                {
                    if (res != DialogResult.OK && !string.IsNullOrEmpty(dlg.StatusMessage))
                    {
                        needsToAddInformativeText = false;
                    }

                    sb.Append(dlg.StatusMessage);
                }

                if(importAllRules || res == DialogResult.OK)
                {
                    try
                    {
                        // In single-rule mode the category and severity chosen in the dialog are
                        // used. In bulk mode, a missing one is produced by dc.Update from the
                        // row's own category or severity data, and a matching log line is added.
                        Category chosenCategory = dlg.Category;
                        SeverityModel chosenSeverity = dlg.Severity;
                        if (importAllRules)
                        {
                            //The chosen category and chosen severity are null only when importAllRules is on
                            if (chosenCategory == null)
                            {
                                chosenCategory = dc.Update(null, ruleRow.CategoryRow.category_name, ruleRow.CategoryRow.category_desc);
                                sb.AppendLine(string.Format(GuiStrings.CategoryXImported, ruleRow.CategoryRow.category_name));
                            }

                            if (chosenSeverity == null)
                            {
                                chosenSeverity = dc.Update(null, ruleRow.SeverityRow.severity_name, ruleRow.SeverityRow.severity_image_index, ruleRow.SeverityRow.severity_desc, (uint)ruleRow.SeverityRow.severity_impact);
                                sb.AppendLine(string.Format(GuiStrings.SeverityXImported, ruleRow.SeverityRow.severity_name));
                            }
                        }

                        // The existing rule is looked up by GUID first and then by name. For
                        // example, a row whose GUID is unknown but whose name matches an existing
                        // rule overwrites that rule; with no match a new item is created and
                        // counted as new.
                        EnforceRulePrincipal rule = dc.Rules.GetByGuid(ruleRow.rule_guid);

                        if (rule == null)
                        {
                            rule = dc.Rules.GetByName(ruleRow.rule_name);
                        }

                        if (rule == null)
                        {
                            newRules++;
                            rule = dc.Rules.NewItem;
                        }
                        else
                        {
                            overwrittenRules++;
                        }

                        // The name comes from the dialog, so a name edited there is used, while
                        // the other fields come from the XML row. Impact and script language are
                        // cast from the row's stored values, and the SQL text for each server
                        // version is passed in order.
                        dc.Update(
                            rule,
                            dlg.RuleName,
                            dc.ObjectTypes.GetByID(ruleRow.rule_objtype),
                            chosenCategory,
                            chosenSeverity,
                            (uint)ruleRow.rule_impact,
                            true,
                            ruleRow.rule_desc,
                            ruleRow.rule_advice,
                            ruleRow.rule_script,
                            (ConditionLanguage)ruleRow.rule_script_lang,
                            ruleRow.rule_sql7,
                            ruleRow.rule_sql2000,
                            ruleRow.rule_sql2005,
                            ruleRow.rule_sql2008,
                            ruleRow.rule_sql2008R2,
                            ruleRow.rule_sql2012,
                            ruleRow.rule_sql2014,
                            ruleRow.rule_sql2016,
                            ruleRow.rule_sqlvNext,
                            null
                        );

                        sb.AppendLine(string.Format("\"{0}\" rule imported.", ruleRow.rule_name));

                        if (!importAllRules)
                        {
                            //we can't use it in multiple rule import because it throws exceptions in case of
                            //change of ObjectType
                            usrRules.DataBind();
                        }
                    }
                    catch (EnforceException exception)
                    {
                        // An EnforceException is written to the log and the import notes; only in
                        // single-rule mode is it also shown in a message box, so a bulk import
                        // carries on with the next row.
                        Logger.Exception(exception);
                        sb.AppendLine(string.Format("{0}: {1}", GuiStrings.RuleNotImported, exception.Message));
                        if (!importAllRules)
                        {
                            MetroMessage.Exception(this, exception);
                        }
                    }
                }
                else if (res == DialogResult.No)
                {
                    //Not now clicked
                    if (needsToAddInformativeText)
                    {
                        sb.AppendLine(string.Format("\"{0}\" rule skipped.", ruleRow.rule_name));

                    }
                    skippedRules++;
                }
                else
                {
                    //Cancel import
                    break;
                }
            }

            // In bulk mode the rules grid is rebound once here, after every row has been
            // processed.
            if (importAllRules)
            {
                dc.State = Controller.EngineState.Idle;
                usrRules.DataBind();
            }

            OverlayProgressBar.StopProgress();

            // Counting by size difference covers categories and severities added by any update
            // call in either mode.
            newCategories = dc.Categories.Count - initialCategoryCount;
            newSeverities = dc.Severities.Count - initialSeverityCount;

            if (waitingOperation != null)
                waitingOperation.Dispose();
            // see if we need to show a Summary form or not
            if (
                newCategories > 0
                || newSeverities > 0
                || newRules > 0
                || overwrittenRules > 0
               )
            {
                // The summary appears only if something was added or overwritten, so an import
                // that only skipped rules shows no summary and does not signal a project change.
                // Each count line is included only when it is above zero. For example, 2 new rules
                // and 1 skipped rule give the heading, then the skipped line, then the new-rules
                // line.
                string newCategoriesText = "";
                string newSeveritiesText = "";
                string overwrittenRulesText = "";
                string skippedRulesText = "";
                string newRulesText = "";

                if (newCategories > 0)
                {
                    newCategoriesText = string.Format("\n{0}", string.Format(Properties.GuiStrings.ImportSummaryNewCategories, newCategories));
                }

                if (newSeverities > 0)
                {
                    newSeveritiesText = string.Format("\n{0}", string.Format(Properties.GuiStrings.ImportSummaryNewSeverities, newSeverities));
                }

                if (overwrittenRules > 0)
                {
                    overwrittenRulesText = string.Format("\n{0}", string.Format(Properties.GuiStrings.ImportSummaryOverwrittenRules, overwrittenRules));
                }

                if (skippedRules > 0)
                {
                    skippedRulesText = string.Format("\n{0}", string.Format(Properties.GuiStrings.ImportSummarySkippedRules, skippedRules));
                }

                if (newRules > 0)
                {
                    newRulesText = string.Format("\n{0}", string.Format(Properties.GuiStrings.ImportSummaryNewRules, newRules));
                }
                
                sb.AppendLine(string.Format("\n{0}{1}{2}{3}{4}{5}", Properties.GuiStrings.ImportedObjects,
                                             newCategoriesText, newSeveritiesText, overwrittenRulesText, skippedRulesText, newRulesText));

                ResultForm showImportStatus = new ResultForm(sb.ToString());
                showImportStatus.Text = "Import Complete";
                showImportStatus.ShowDialog();

                dc.SignalProjectChanged();
            }
        }

        /// <summary>
        /// Returns the root element's namespace URI, or an empty string if loading fails for any
        /// reason. With XmlResolver set to null, external resources referenced by the file are not
        /// resolved during Load.
        /// </summary>
        private object getImportXmlFileNamespace(string importFilename)
        {
            string importFileNamespace = "";
            try //problem Openning XML file; fi XML data are wrong
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(importFilename);
                importFileNamespace = xmlDoc.DocumentElement.NamespaceURI;
            }
            catch { }

            return importFileNamespace;

        }

        /// <summary>
        /// After the options dialog closes, whatever its result, the controls are switched. The
        /// result grid is rebound only when the default qualification option differs from the
        /// static setting, which is updated first.
        /// </summary>
        private void ShowOptions()
        {
            using (OptionsForm frm = new OptionsForm())
            {
                frm.ShowDialog();

                SwitchControls();

                if(dc.Options.ShowDefaultQualification.ConfigValue != EnforceApplicationObject.ShowDefaultSchemaQualification)
                {
                    EnforceApplicationObject.ShowDefaultSchemaQualification 
                        = dc.Options.ShowDefaultQualification.ConfigValue;
                    usrResult.DataBind();
                }
            }
        }

        private void CustomizeView()
        {
        }

        /// <summary>
        /// The activation state is reloaded after the about box closes, so any change made there
        /// takes effect.
        /// </summary>
        private void ShowAbout()
        {
            ActivationUI.ShowAbout(this, RaldeBexVersionController.EnforceActivationManager, 1);
            RaldeBexVersionController.ReloadActivation();
        }

        private void TrackBackToRule() { 
            usrRules.TrackBackToRule();
        }

        /// <summary>
        /// Exposes the form's designer component container to other code.
        /// </summary>
        public System.ComponentModel.IContainer Components
        {
            get
            {
                return components;
            }
        }

        /*Methods*/

        protected void OnBeforeRestart(object sender, EventArgs args)
        {
            // The user is asked to save only when the project has unsaved changes; answering No
            // leaves them unsaved.
            if (dc.Project.IsDirty)
            {
                string msg = string.Format(GuiStrings.SaveRulebaseNote,
                    dc.Project.Name);
                if (
                    MetroMessage.Question(this, GuiStrings.SaveRulebaseQuestion +
                        " " + msg, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    dc.Project.Save();
                }
            }
        }

        #region On Form Close

        /// <summary>
        /// Any key pressed with Alt held is suppressed before base handling, so it does not reach
        /// the focused control as a key press.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Alt)
                e.SuppressKeyPress = true;
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The window layout is saved whenever the form starts closing.
        /// </summary>
        private void MainFormDevX_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveLayout();
        }
        #endregion

        /// <summary>
        /// Opens an .axrb rulebase and shows it in a compare form. If the file holds no rules, an
        /// information message is shown and the method returns, and the using blocks dispose both
        /// dialogs. On OK, the object type rule check and the status bar panels are refreshed.
        /// </summary>
        private void ImportRulebase()
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Rulebase (*.axrb)|*.axrb";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (var dlgImportRulesCompare = new RulebaseCompareForm())
                    {
                        var compareControl =
                            new RulebaseCompareControl(openFileDialog.InitialDirectory + @openFileDialog.FileName);

                        if (compareControl.EmptyRulebaseLoaded())
                        {
                            MetroMessage.Info(this, "There are no rules to import in the chosen rulebase");
                            return;
                        }

                        compareControl.Dock = DockStyle.Fill;
                        dlgImportRulesCompare.Controls.Add(compareControl);

                        if (DialogResult.OK == dlgImportRulesCompare.ShowDialog(this))
                        {
                            SetObjectTypeRulesCheck(false);
                            FillStatusBarPanels();
                        }
                    }
                }
            }
        }

        #region Subscribed Event Handlers

        private void ribbon_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
        {
            // Hides the ribbon's customization menu from the user.
            e.ShowCustomizationMenu = false;
        }
        

        private void f1_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 opens the online help contents page.
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "https://knowledgebase.example/rules-tool-table-of-contents/");
            }
        }
        #endregion Subscribed Event Handlers

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only during explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

    }
}

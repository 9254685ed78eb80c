/*
 * Exports the rules checked in the rule list to an XML file the user picks, and remembers the
 * chosen folder on the main form for later exports. ExportRulesDirect warns and stops when no rule
 * is checked, offers to create a missing export folder, and opens a save dialog in the last export
 * folder. It then writes the rules and reports either the count or the error.
 */
using System;
using System.Collections.Generic;
using SelsaRen.Enforce.Model;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Forms;

namespace SelsaRen.Enforce.Gui
{
    class ExportRulesDirectly:EnforceForm
    {
        //get main form instance
        MainFormDevX mainForm;

        public ExportRulesDirectly(MainFormDevX aMainForm)
        {
            this.mainForm = aMainForm;
        }

        public void ExportRulesDirect()
        {

            List<EnforceRulePrincipal> rulesForExport = dc.Rules.GetCheckedRules().ToList();
            if (rulesForExport.Count == 0)
            {
                MetroMessage.Warning(this, GuiStrings.NoSelectedRules);
                return;
            }

            // The folder is created only while the session's last export folder still equals the
            // configured one. Declining, or a failed create, ends the export with nothing written.
            if (mainForm.CurrentSessionLastExportFolder == dc.Options.ExportFolder.RunningValue && !Directory.Exists(dc.Options.ExportFolder.RunningValue))
            {
                if (MetroMessage.Question(this, string.Format(GuiStrings.ExportFolderCreateQuestion, dc.Options.ExportFolder.RunningValue)) != DialogResult.Yes)
                    return;
                else
                {
                    try
                    {
                        Directory.CreateDirectory(dc.Options.ExportFolder.RunningValue);
                    }
                    catch (Exception ex)
                    {
                        MetroMessage.Warning(this, ex.Message);
                        return;
                    }
                }
            }

            // Errors here are ignored so that a bad remembered folder still lets the dialog open.
            // The working directory goes back to the startup path right after the dialog.
            try
            {
                Environment.CurrentDirectory = mainForm.CurrentSessionLastExportFolder;
            }
            catch
            {
            }
            string saveFileName = DialogHelper.ShowSaveFileDialog(this, GuiStrings.SaveExportedRules, "XML (*.xml)|*.xml|All files (*.*)|*.*", "SelsaRen Enforce Rules.xml", mainForm.CurrentSessionLastExportFolder);
            Environment.CurrentDirectory = Application.StartupPath;

            if (saveFileName.Length > 0)
            {
                //save current directory
                try
                {
                    // The folder is stored with a trailing backslash, for example C:\Exports
                    // becomes C:\Exports\. Errors here are ignored and the export still runs.
                    mainForm.CurrentSessionLastExportFolder = Path.GetDirectoryName(saveFileName);
                    if (!mainForm.CurrentSessionLastExportFolder.EndsWith("\\"))
                        mainForm.CurrentSessionLastExportFolder += "\\";
                }
                catch
                {
                }

                try
                {
                    // The cursor is reset on both paths before any message box appears.
                    SetWaitCursor();
                    int cnt = dc.ExportRules(rulesForExport, saveFileName);
                    SetDefaultCursor();
                    MetroMessage.Info(this, string.Format(GuiStrings.RuleExportedSuccessfully, cnt, (Environment.NewLine + Environment.NewLine + saveFileName)));
 
                }
                catch (Exception ex)
                {
                    SetDefaultCursor();
                    MetroMessage.Exception(this, ex);
                }
            }
        }
    }
}

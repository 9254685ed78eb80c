using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Activation;
using SelsaRen.Common.Db;
using SelsaRen.Common.Logging;
using SelsaRen.Common.UI.Classes;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.AddinForms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using Logger = SelsaRen.Common.Logging.Logger;

namespace SelsaRen.Enforce.Integration
{
    /// <summary>
    /// Runs the add-in's commands with the program's own engine and forms: the add-in rulebase on
    /// a database or on a query window's text, and the options, help, about, activation and log
    /// commands.
    /// </summary>
    public class AddinIntegrator
    {
        /// <summary>
        /// The add-in rulebase, in the Rulebases folder next to the add-in.
        /// </summary>
        public const string RulebaseFileName = "BestPractices.axrb";

        private static Controller dc
        {
            get { return Controller.Instance; }
        }

        /// <summary>
        /// Runs the active rules on the session's database and shows the results, once the
        /// licence check, as at the GUI's start, lets it.
        /// </summary>
        public void RunRulesForm(CurrentSession session)
        {
            if (GuiHelper.CheckActivation())
                RunRules(session, null);
        }

        /// <summary>
        /// Runs the active statement rules on the query text and shows the results, once the
        /// licence check lets it.
        /// </summary>
        public void RunRulesOnQuery(string sqlText, CurrentSession session)
        {
            if (GuiHelper.CheckActivation())
                RunRules(session, sqlText);
        }

        /// <summary>
        /// As the GUI runs them: the rulebase is loaded, the session's database connected and
        /// scripted (or the query text read instead), the rules run with the progress dialog,
        /// and the results shown in AddinResultForm.
        /// </summary>
        private void RunRules(CurrentSession session, string sqlText)
        {
            try
            {
                // CodeBase, not Location: a shadow copy of the assembly has no rulebase beside it.
                string rulebase = Path.Combine(Path.GetDirectoryName(new Uri(typeof(AddinIntegrator).Assembly.CodeBase).LocalPath), EnforceProject.RULEBASES_FOLDER, RulebaseFileName);
                if (!dc.LoadProject(rulebase, true, true))
                {
                    AddinMessages.Instance.Warning(null, "The rulebase " + rulebase + " could not be loaded.");
                    return;
                }
                dc.ConnectToServer(session);
                dc.Server.OpenQueryText(sqlText ?? dc.Server.Databases.Selected[0].rawScript);

                // Script objects follow MultiObject in SqlObjectTypeScope: on a query only they run.
                List<EnforceRulePrincipal> rules = dc.ActiveRules.Where(r => sqlText == null || r.ObjectTypeValue > SqlObjectTypeScope.MultiObject).ToList();
                RuleExecutor executor = new RuleExecutor(dc.SeparateMulties(rules));
                if (executor.ShowProgress(null) != (int)DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(executor.ErrorMessage))
                        AddinMessages.Instance.Info(null, executor.ErrorMessage);
                    return;
                }
                AddinResultForm form = new AddinResultForm();
                form.Show();
                form.RunRules(rules);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                AddinMessages.Instance.Exception(null, ex);
            }
        }

        public void Options()
        {
            using (OptionsForm frm = new OptionsForm())
            {
                frm.ShowDialog();
            }
        }

        public void Help()
        {
            System.Windows.Forms.Help.ShowHelp(null, "https://help.vendor.example/enforce/");
        }

        public void SupportCenter()
        {
            System.Windows.Forms.Help.ShowHelp(null, "https://support.vendor.example/");
        }

        public void ProductPage()
        {
            System.Windows.Forms.Help.ShowHelp(null, "https://www.vendor.example/enforce");
        }

        public void ContactUs()
        {
            System.Windows.Forms.Help.ShowHelp(null, "http://www.vendor.example/contact");
        }

        public void About()
        {
            ActivationUI.ShowAbout(null, RaldeBexVersionController.EnforceActivationManager, 1);
            RaldeBexVersionController.ReloadActivation();
        }

        /// <summary>
        /// The activation dialog, as the GUI's "Activate product".
        /// </summary>
        public void Activation()
        {
            ActivationUI.ShowActivation(null, (ActivationManager)DllActivationManager<Enforce2019ActivationManager>.Instance, null, false);
            RaldeBexVersionController.ReloadActivation();
        }

        public void SendLogs()
        {
            LogFilesCollector.PackLogFiles(null, null, null);
        }
    }
}

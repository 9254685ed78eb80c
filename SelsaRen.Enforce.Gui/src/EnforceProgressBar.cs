namespace SelsaRen.Enforce.Gui
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using SelsaRen.Common.UI;
    using SelsaRen.Common.UI.Controls;
    using SelsaRen.Common.UI.Forms;
    using SelsaRen.Enforce.Properties;

    /// <summary>
    /// Progress bar shown while rules are executed
    /// </summary>
    internal class EnforceProgressBar : IProgressInfo
    {
        public List<string> reportingSteps;
        private ProgressForm progressForm;

        //for Cancel
        bool stopProcess;

        //hold type of progress
        ProgressType task;

        private RuleExecutor ruleExecutor;

        public IProgressUpdate ProgressUpdate { get; set; }

        /// <summary>
        /// Opens the rule-execution dialog modally and returns its DialogResult as an int; a cancel
        /// request overrides whatever result the dialog closed with.
        /// </summary>
        public static int RuleExecutorProgressBar(Form owner, RuleExecutor ruleExec)
        {
            EnforceProgressBar progress = new EnforceProgressBar();
            // The dialog calls back into this object for its steps, its work and its cancellation,
            // so it must be built from this instance.
            progress.progressForm = new ProgressForm(progress, true);

            // On working areas shorter than 2000 pixels the dialog is fixed at 550 pixels wide.
            if (Screen.PrimaryScreen.WorkingArea.Height < 2000)
            {
                progress.progressForm.Width = 550;
            }

            progress.reportingSteps = new List<string>
            {
                "Executing rules..."
            };
            progress.task = ProgressType.RuleExecute;
            progress.ruleExecutor = ruleExec;
            DialogResult result = progress.progressForm.ShowDialog(owner);

            // stopProcess is set only through CancelWork, so a cancelled run always reports Cancel
            // even if the dialog closed with OK.
            if (progress.stopProcess == false)
            {
                return (int)result;
            }
            else
            {
                result = DialogResult.Cancel;
                return (int)result;
            }
        }

        /// <summary>
        /// Returns false for any task other than RuleExecute, which is the only type set here.
        /// </summary>
        public bool StartWork()
        {
            if (task == ProgressType.RuleExecute)
            {
                // Hands this object to the executor so it can report progress and check for
                // cancellation. Only a run that ends OK closes the dialog with OK.
                return ruleExecutor.ShowEventHandler(this) == (int)Enums.RuleRunReturnValue.RULE_RUN_OK;
            }
            return false;
        }

        public List<string> InitializeSteps()
        {
            return reportingSteps;
        }

        public void CancelWork()
        {
            stopProcess = true;
            ruleExecutor.CancelEventHandler();
        }

        /// <summary>
        /// This enumeration lists all available types of operation 
        /// using this progress bar.
        /// </summary>
        public enum ProgressType
        {
            RuleExecute
        }
    }
}

/*
 * Runs a list of rules against the shared Controller singleton and reports progress. ShowProgress
 * passes this executor to EnforceProgressBar.RuleExecutorProgressBar and returns its result.
 * ShowEventHandler first counts result items, keeps only rules with objects and builds one step
 * label per distinct rule name. It then adds a new result set, runs the rules and computes
 * statistics. Controller events are subscribed only for each phase and removed in finally blocks.
 * CancelEventHandler records cancellation in executionResult, which ShowEventHandler returns at
 * the end.
 */
using System;
using SelsaRen.Enforce.Model;
using System.Collections.Generic;
using System.Windows.Forms;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Enforce.Properties;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Encapsulates rule executor. It handles open rules dialog.
    /// </summary>
    internal class RuleExecutor
    {
        #region Fields
        private const string SelectingObjectsMsg = "Selecting objects to process";
        /// <summary>
        /// Number of step labels still to start: set to the label count, then decremented once per
        /// new rule name.
        /// </summary>
        private int counter;

        private string errorMessage = string.Empty;
        /// <summary>
        /// Only CancelEventHandler changes this, so a completed run returns RULE_RUN_OK unless it
        /// was canceled.
        /// </summary>
        private int executionResult = (int)Enums.RuleRunReturnValue.RULE_RUN_OK;
        /// <summary>
        /// Captured from the Controller before a new result set is added, so the set that was
        /// current before the run can still be identified.
        /// </summary>
        private int oldResultsetID = Controller.NEW_ID;

        private List<EnforceRulePrincipal> theRules;
        private EnforceRulePrincipal currentRule;
        private EnforceProgressBar progBar;
        private Form ownerForm;
        #endregion

        #region Initialization
        /// <summary>
        /// Initializes a new instance of the RuleExecutor class.
        /// </summary>
        public RuleExecutor(List<EnforceRulePrincipal> rulesToExecute)
        {
            // The list reference is stored as given; ShowEventHandler later replaces it with the
            // filtered list.
            theRules = rulesToExecute;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Every access goes to Controller.Instance, so all executors share one engine.
        /// </summary>
        private static Controller dc
        {
            get { return Controller.Instance; }
        }

        internal int OldResultsetID
        {
            get { return oldResultsetID; }
        }

        /// <summary>
        /// Gets error message
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows progress while executing rules
        /// </summary>
        /// <returns>RULE_RUN_OK if successful</returns>
        public int ShowProgress(Form owner)
        {
            ownerForm = owner;
            return EnforceProgressBar.RuleExecutorProgressBar(owner, this);
        }

        /// <summary>
        /// Rule run event handler
        /// </summary>
        /// <param name="bar">The progress bar used while execution</param>
        /// <returns>RULE_RUN_OK if successful</returns>
        public int ShowEventHandler(EnforceProgressBar bar)
        {
            // Holds full names, so two rules with the same name produce one label even when the
            // label itself is truncated.
            List<string> listedRuleNames = new List<string>();
            List<EnforceRulePrincipal> rulesWithObjects;

            progBar = bar;
            // Save the old result set id
            oldResultsetID = dc.CurrentResultsetID;
            // Cleared so labels from an earlier run do not accumulate.
            progBar.reportingSteps.Clear();

            int resultItemCount;
            try
            {
                // Subscribed before counting so scan events raised during GetResultItemsCount can
                // update currentRule.
                dc.OnResultsetCountChanged += new EventHandler<ResultsetItemScanEventArgs>(dc_OnResultsetCountChanged);
                resultItemCount = dc.GetResultItemsCount(theRules);
                rulesWithObjects = new List<EnforceRulePrincipal>();

                foreach (EnforceRulePrincipal rule in theRules)
                {
                    if (rule.ObjectsCount > 0)
                    {
                        rulesWithObjects.Add(rule);

                        // A 50-character name is shown as its first 45 characters followed by
                        // "...", while a 44-character name is shown whole.
                        if (rule.Name.Length < 45 && !listedRuleNames.Contains(rule.Name))
                        {
                            progBar.reportingSteps.Add(rule.Name);
                            listedRuleNames.Add(rule.Name);
                        }
                        else if (rule.Name.Length >= 45 && !listedRuleNames.Contains(rule.Name))
                        {
                            progBar.reportingSteps.Add(rule.Name.Substring(0, 45) + "...");
                            listedRuleNames.Add(rule.Name);
                        }
                    }
                }

                // For example, three rules with objects but only two distinct names give a
                // starting counter of 2.
                counter = progBar.reportingSteps.Count;
                progBar.ProgressUpdate.StartStep(counter);

                // Rules with zero objects are dropped, so RunRules only receives rules that have
                // objects.
                theRules = rulesWithObjects;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // User canceled
                return (int)Enums.RuleRunReturnValue.RULE_RUN_CANCELED;
            }
            catch (Exception exc)
            {
                Logger.Exception(exc);
                // If cancellation was recorded before the exception, the result is reported as
                // canceled rather than failed.
                if (executionResult == (int)Enums.RuleRunReturnValue.RULE_RUN_CANCELED) return (int)Enums.RuleRunReturnValue.RULE_RUN_CANCELED;
                errorMessage = exc.Message;
                return (int)Enums.RuleRunReturnValue.RULE_RUN_FAILED;
            }
            finally
            {
                dc.OnResultsetCountChanged -= dc_OnResultsetCountChanged;
            }
            if (resultItemCount == -1)
                return (int)Enums.RuleRunReturnValue.RULE_RUN_FAILED;

            // Zero items means nothing can be evaluated, so the run fails with an explanatory
            // message.
            if (resultItemCount == 0)
            {
                errorMessage = "There are no relevant database objects selected to evaluate against the currently selected rules."
                    + Environment.NewLine + Environment.NewLine +
                              "Make sure that the database contains objects of the type the rules are looking to process i.e. Tables. ";
                return (int)Enums.RuleRunReturnValue.RULE_RUN_FAILED;
            }

            try
            {
                // Reset so that the first OnBeforeRunRule event always starts a step, whatever the
                // scan phase left behind.
                currentRule = null;
                dc.OnBeforeRunRule += new EventHandler<ResultsetItemEventArgs>(dc_OnBeforeRunRule);
                dc.OnAfterRunRule += new EventHandler<ResultsetItemEventArgs>(dc_OnAfterRunRule);

                // Create new result set, and run rules
                dc.AddNewResultset(resultItemCount);
                dc.RunRules(theRules);
                dc.CurrentResultset.ComputeStatistics();
            }
            finally
            {
                dc.OnBeforeRunRule -= dc_OnBeforeRunRule;
                dc.OnAfterRunRule -= dc_OnAfterRunRule;
            }

            // Returns RULE_RUN_CANCELED if CancelEventHandler ran, otherwise RULE_RUN_OK.
            return executionResult;
        }

        internal bool CancelEventHandler()
        {
            // Set before stopping so that ShowEventHandler reports cancellation. The engine is
            // stopped only while running, and the method always returns true.
            executionResult = (int)Enums.RuleRunReturnValue.RULE_RUN_CANCELED;
            if (dc.State == Controller.EngineState.Running)
            {
                dc.Stop();
            }

            return true;
        }

        private void dc_OnBeforeRunRule(object sender, ResultsetItemEventArgs e)
        {
            // Raised once per rule and object: steps once per rule name. The counter counts down from
            // the number of step labels.
            if (currentRule != null && currentRule.Name == e.Rule.Name)
                return;
            currentRule = e.Rule;
            // Example: rule A runs on three objects, then rule B runs. The first A event starts a
            // step with counter 2, and the later A events return early. The first B event starts a
            // step with counter 1.
            progBar.ProgressUpdate.StartStep(counter);
            progBar.ProgressUpdate.SetProgress(-1);
            counter--;
        }

        private void dc_OnAfterRunRule(object sender, ResultsetItemEventArgs e)
        {
        }

        private void dc_OnResultsetCountChanged(object sender, ResultsetItemScanEventArgs e)
        {
            // Compares rule references, whereas dc_OnBeforeRunRule compares rule names.
            if (currentRule != e.Rule)
            {
                currentRule = e.Rule;
            }
        }
        #endregion
    }
}

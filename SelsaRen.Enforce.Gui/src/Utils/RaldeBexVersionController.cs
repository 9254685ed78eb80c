using System;
using System.Windows.Forms;
using SelsaRen.Activation;

namespace SelsaRen.Enforce.Gui.Utils
{
    /// <summary>
    ///  Provides functionality that allows access to and manipulation of Enforce edition
    /// </summary>
    public static class RaldeBexVersionController
    {
        /// <summary>
        /// Defines three edition names that are Community, Standard and Professional
        /// </summary>
        public enum EnforceActivationVersion
        {
            Community = 0,
            Standard = 1,
            Professional = 2
        }

        /// <summary>
        /// Activation manager for Enforce
        /// Static activation object stores current information about current activation 
        /// and can return some basic properties, for example activation state, days remaining
        /// and current edition of product
        /// </summary>
        public static ActivationManager EnforceActivationManager
        {
            get { return DllActivationManager<Enforce2019ActivationManager>.Instance; }
        }

        /// <summary>
        /// Current Enforce edition
        /// </summary>
        public static EnforceActivationVersion EnforceVersion
        {
            // Left at the default Community until ReloadActivation or a caller assigns it.
            set;
            get;
        }

        /// <summary>
        /// Whether product is activated
        /// </summary>
        public static bool IsActivated
        {
            get
            {
                // Only the Activated state counts; evaluation and other states return false.
                return EnforceActivationManager.State == ActivationState.Activated;
            }
        }       

        /// <summary>
        /// Reload activation information
        /// </summary>
        public static void ReloadActivation()
        {
            // Reads from a newly created activation manager, not the shared instance, and stores
            // the result for later edition checks.
            EnforceVersion = GetEnforceVersion(new Enforce2019ActivationManager());
        }

        /// <summary>
        ///  Get Enforce activation version by Enforce activation manager
        /// </summary>
        /// <param name="enforceActivationManager"></param>
        /// <returns></returns>
        public static EnforceActivationVersion GetEnforceVersion(Enforce2019ActivationManager enforceActivationManager)
        {
            switch (enforceActivationManager.Version)
            {
                case ActivationVersion.Community:
                    return EnforceActivationVersion.Community;
                case ActivationVersion.Standard:
                    return EnforceActivationVersion.Standard;
                case ActivationVersion.Professional:
                    return EnforceActivationVersion.Professional;
                default:
                    // Any unrecognised activation version falls back to Community, the lowest
                    // edition.
                    return EnforceActivationVersion.Community;
            }
        }

        /// <summary>
        /// Shows upgrade form if Enforce versions don’t match
        /// </summary>
        /// <param name="version">Enforce version</param>
        /// <param name="message">Upgrade form message</param>
        /// <param name="owner">Owner window for upgrade form</param>
        /// <param name="showMessage">Whether to show upgrade message</param>
        /// <returns>Returns if do not match versions true or if are false</returns>
        public static bool GetEnforceVersionNotice(EnforceActivationVersion version, string message, Form owner, bool showMessage)
        {
            // During evaluation every edition counts as available, so the notice is suppressed and
            // false is returned whatever edition is asked for.
            if (version != EnforceVersion && EnforceActivationManager.State != ActivationState.Evaluation)
            {
                if (showMessage)
                {
                    CommunityForm frmNotice = new CommunityForm();
                    // The notice names the edition the activation manager reports, not the edition
                    // that was requested.
                    frmNotice.NoticeEdition("SelsaRen Enforce", EnforceActivationManager.Version.ToString());
                    // Opens modally without an owner, so the owner argument does not take part
                    // here.
                    frmNotice.ShowDialog();
                }
                // Returns true even when showMessage is false, so callers can block the feature
                // without showing a dialog.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets whether the current Enforce edition is Standard or not
        /// </summary>
        /// <returns>True if current Enforce edition is Standard</returns>
        public static bool IsNotStandardEdition()         
        {
            // True for both Community and Professional, not only for editions below Standard.
            return EnforceVersion != EnforceActivationVersion.Standard;            
        }

        /// <summary>
        /// Gets whether the current Enforce edition is Professional or the product is in evaluation
        /// </summary>
        /// <returns>True if current Enforce edition is Professional or the product is in evaluation</returns>
        public static bool IsProffessionalOrEvaluation()
        {
            // Evaluation state is checked first, so an evaluating product counts as Professional
            // whatever the stored edition.
            return (EnforceActivationManager.State == ActivationState.Evaluation || EnforceVersion == EnforceActivationVersion.Professional);
        }
    }
}

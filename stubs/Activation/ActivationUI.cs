// Stand-in for the maker's activation dialogs (licence library). The licence server always
// refuses (ActivationManager.cs), so these only tell the user so.
using System.Windows.Forms;
using SelsaRen.Activation;

namespace SelsaRen.Common.UI.Classes
{
    /// <summary>Activation, trial and about dialogs.</summary>
    public static class ActivationUI
    {
        /// <summary>Tells the user the licence state; true when the product may run.</summary>
        public static bool ShowTrialNotice(IWin32Window owner, ActivationManager manager, object productInfo)
        {
            MessageBox.Show(owner, "The evaluation period has expired and no licence is registered (" +
                manager.Version + ", " + manager.State + ").", Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return manager.State == ActivationState.Activated || manager.State == ActivationState.Evaluation;
        }

        /// <summary>Asks the licence server to activate the product; it refuses.</summary>
        public static void ShowActivation(IWin32Window owner, ActivationManager manager, object productInfo, bool silent)
        {
            MessageBox.Show(owner, "The licence server refused the activation. Licence state: " + manager.State + ".",
                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Shows the product, its version and its licence state.</summary>
        public static void ShowAbout(IWin32Window owner, ActivationManager manager, int page)
        {
            MessageBox.Show(owner, Application.ProductName + " " + Application.ProductVersion +
                "\nEdition: " + manager.Version + "\nLicence: " + manager.State,
                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}

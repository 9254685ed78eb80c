// Stand-in for the maker's update client (SelsaRen.Updater) and its update server, which cannot be
// had here: the server is never reachable. The start-up check fails with a WebException, which its
// caller logs; a manual check tells the user.
using System.Net;
using System.Windows.Forms;
using SelsaRen.Activation;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI;

namespace SelsaRen.Updater
{
    /// <summary>Checks for product updates and licence renewals.</summary>
    public static class ProductUpdater
    {
        private const string Unreachable = "The update server cannot be reached.";

        /// <summary>Check at start-up, when the options ask for it, without asking: the caller logs the failure.</summary>
        public static void CheckForUpdatesAndRenewalAtStartup(Form owner, IUpdaterOptions options, ActivationManager manager)
        {
            if (options.CheckForUpdatesAtStartup)
                throw new WebException(Unreachable, WebExceptionStatus.ConnectFailure);
        }

        /// <summary>Check the user asked for: tells the user.</summary>
        public static void CheckForUpdates(IWin32Window owner, IUpdaterOptions options, ActivationManager manager, IProductInfo productInfo)
        {
            MessageBox.Show(owner, Unreachable + " No update can be checked.", productInfo?.ProductName ?? Application.ProductName,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}

using System;
using System.Windows.Forms;

namespace SelsaRen.Common.Misc
{
    /// <summary>
    /// Reports an exception that nothing handled.
    /// </summary>
    public static class ErrorHandlingSupport
    {
        /// <summary>
        /// Shows the crash report in a window when a message loop runs, else writes it to the
        /// error stream.
        /// </summary>
        public static void HandleCrash(IWin32Window owner, Exception e, bool isFatal, IProductInfo product)
        {
            string report = string.Format("{0} {1} {2}{3}{4}{3}{5}", product.ProductName, product.Version,
                isFatal ? "stopped on an error." : "met an error.", Environment.NewLine, product.AdditionalInformation, e);
            if (Application.MessageLoop)
                MessageBox.Show(owner, report, product.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                System.Console.Error.WriteLine(report);
        }
    }
}

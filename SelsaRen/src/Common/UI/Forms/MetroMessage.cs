/*
 * Shows message boxes captioned with a product's name, each with a fixed icon for information,
 * warning, question or error. MetroMessageBase holds an optional product and reads its name on
 * every call. MetroMessage wraps one shared instance with no product, so its boxes take the
 * running application's product name. Warning and Question let the caller pick the buttons and
 * return the one pressed, while Exception shows the exception's message and returns nothing.
 */
using System;
using System.Windows.Forms;
using SelsaRen.Common.Misc;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// Message boxes captioned with a product's name.
    /// </summary>
    public class MetroMessageBase
    {
        private readonly IProductInfo productInfo;

        public MetroMessageBase(IProductInfo productInfo)
        {
            this.productInfo = productInfo;
        }

        /// <summary>
        /// The product's name, or the running application's when no product is given.
        /// </summary>
        protected string Caption
        {
            get { return productInfo != null ? productInfo.ProductName : Application.ProductName; }
        }

        public DialogResult Info(IWin32Window owner, string text)
        {
            return MessageBox.Show(owner, text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The OK default suits a plain notice; pass for example YesNoCancel and read the returned
        /// DialogResult to ask for a choice.
        /// </summary>
        public DialogResult Warning(IWin32Window owner, string text, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return MessageBox.Show(owner, text, Caption, buttons, MessageBoxIcon.Warning);
        }

        public DialogResult Question(IWin32Window owner, string text, MessageBoxButtons buttons = MessageBoxButtons.YesNo)
        {
            return MessageBox.Show(owner, text, Caption, buttons, MessageBoxIcon.Question);
        }

        public void Exception(IWin32Window owner, Exception exception)
        {
            // Only the message is shown; the inner exceptions and stack trace are not.
            MessageBox.Show(owner, exception.Message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Message boxes of the running application.
    /// </summary>
    public static class MetroMessage
    {
        private static readonly MetroMessageBase instance = new MetroMessageBase(null);

        /// <summary>
        /// Each static member forwards its arguments to the shared instance and returns its result
        /// unchanged.
        /// </summary>
        public static DialogResult Info(IWin32Window owner, string text)
        {
            return instance.Info(owner, text);
        }

        public static DialogResult Warning(IWin32Window owner, string text, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return instance.Warning(owner, text, buttons);
        }

        public static DialogResult Question(IWin32Window owner, string text, MessageBoxButtons buttons = MessageBoxButtons.YesNo)
        {
            return instance.Question(owner, text, buttons);
        }

        public static void Exception(IWin32Window owner, Exception exception)
        {
            instance.Exception(owner, exception);
        }
    }
}

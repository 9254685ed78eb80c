/*
 * Shows the wait cursor on a form while the object lives and is meant for a using block; Dispose
 * puts back the cursor the form had before.
 */
using System.Windows.Forms;

namespace SelsaRen.Common.UI
{
    public class WaitingOperation : System.IDisposable
    {
        private readonly System.Windows.Forms.Form form;
        private readonly System.Windows.Forms.Cursor cursor;

        public WaitingOperation(System.Windows.Forms.Form form)
        {
            this.form = form;
            if (form != null)
            {
                cursor = form.Cursor;
                form.Cursor = Cursors.WaitCursor;
            }
        }

        /// <summary>
        /// If the control is not on a form, FindForm gives null and the cursor is left unchanged.
        /// </summary>
        public WaitingOperation(Control control)
            : this(control.FindForm())
        {
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (form != null)
            {
                form.Cursor = cursor;
            }
        }

        #endregion
    }
}

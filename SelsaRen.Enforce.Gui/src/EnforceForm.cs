/*
 * Base form for Enforce windows. It gives subclasses the shared Controller instance, skips base
 * load handling in the designer, and has helpers that switch the top-level cursor between wait and
 * default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;
using DevExpress.XtraEditors;

namespace SelsaRen.Enforce.Gui
{
    public class EnforceForm : XtraForm
    {
        public EnforceForm()
        {
        }

        /// <summary>
        /// Gets the applections DataController 
        /// </summary>
        protected Controller dc
        {
            get
            {
                return Controller.Instance;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer, base.OnLoad is not called, so Load handlers of subclasses do not
            // run there.
            if (DesignMode)
            {
                return;
            }
            base.OnLoad(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DesignMode)
            {
                return;                
            }
        }

        /// <summary>
        /// Change the form cursor to wait
        /// </summary>
        protected void SetWaitCursor()
        {
            // Sets the cursor on TopLevelControl, so an embedded form changes its outer window's
            // cursor. Pair this with SetDefaultCursor.
            this.TopLevelControl.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Set the cursor to the default
        /// </summary>
        protected void SetDefaultCursor()
        {
            this.TopLevelControl.Cursor = Cursors.Default;            
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnforceForm));
            this.SuspendLayout();
            // 
            // EnforceForm
            // 
            this.ClientSize = new System.Drawing.Size(328, 232);
            this.ShowIcon = false;
            this.Name = "EnforceForm";
            this.ResumeLayout(false);

        }
    }
}

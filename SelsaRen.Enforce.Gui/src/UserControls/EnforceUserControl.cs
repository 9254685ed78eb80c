using DevExpress.XtraEditors;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui.UserControls
{
    /// <summary>
    /// Base of the application's user controls.
    /// </summary>
    public class EnforceUserControl : XtraUserControl
    {
        /// <summary>
        /// Gets the application's DataController
        /// </summary>
        protected Controller dc
        {
            get { return Controller.Instance; }
        }
    }
}

using DevExpress.XtraLayout;

namespace SelsaRen.Enforce.Gui.Utils
{
    /// <summary>The layout control of the application's forms.</summary>
    public class LayoutWrapper : LayoutControl
    {
    }
}

using DevExpress.LookAndFeel;
using DevExpress.Skins.XtraForm;
using DevExpress.XtraBars.Ribbon;

namespace SelsaRen.Common.UI.Classes
{
    /// <summary>
    /// Paints the border of a product's main ribbon form, with the form's own icon in the caption.
    /// </summary>
    public class MainRibbonFormPainter : RibbonFormPainter
    {
        public MainRibbonFormPainter(RibbonForm form, UserLookAndFeel lookAndFeel) : base(form, lookAndFeel)
        {
        }
    }
}

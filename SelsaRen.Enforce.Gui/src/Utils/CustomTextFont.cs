/*
 * Names a fixed set of text fonts as plain enum values.
 */
namespace SelsaRen.Enforce.Gui.Utils
{
    internal enum CustomTextFont
    {
        Arial,
        ArialBlack,
        ArialNarrow,
        Courier,
        SegoeUI,
        Tahoma,
        TimesNewRoman
    }
}

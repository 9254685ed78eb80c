/*
 * Names chart series kinds: Bar, Line, Area, Pie or Other.
 */
namespace SelsaRen.Enforce.Gui.UserControls
{
    public enum AxSerieType
    {
        Bar,
        Line,
        Area,
        Pie,
        Other
    }
}

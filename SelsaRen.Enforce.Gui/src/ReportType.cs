namespace SelsaRen.Enforce.Gui
{
    /// <summary>Kinds of result set report.</summary>
    public enum ReportType
    {
        Xml,
        Html
    }
}

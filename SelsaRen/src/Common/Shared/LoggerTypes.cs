namespace SelsaRen.Common.Shared
{
    /// <summary>
    /// How a trace log file is written.
    /// </summary>
    public enum LoggerOperationType
    {
        Disable,
        OverrideLogFile,
        AppendToLogFile
    }

    /// <summary>
    /// What a trace log holds: every item, or only errors and traces (no passed items).
    /// </summary>
    public enum LoggerFilterType
    {
        All,
        ErrorsAndTraces
    }
}

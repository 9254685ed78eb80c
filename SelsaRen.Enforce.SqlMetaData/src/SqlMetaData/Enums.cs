using System;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// Outcome of a rule run on an object, of a verdict, or the kind of an EnforceException.
    /// </summary>
    public enum RunResultScope
    {
        Pass,
        Fail,
        Ignore,
        Error,
        CompilerError,
        RuntimeError,
        EnforceError,
        Skipped,
        CurrentlySuspended,
        Success,
        Continue,
        Cancel,
        Unignore,
        IgnoredByUser,
        NotIgnoredByUser,
        Validation,
        RulePrincipal,
        Criteria
    }

    /// <summary>
    /// Parts of a result set item written by the XML export.
    /// </summary>
    [Flags]
    public enum ResultsetExportFlags
    {
        Id = 1,
        EvalResult = 1 << 1,
        ObjectType = 1 << 2,
        ObjectName = 1 << 3,
        ParentType = 1 << 4,
        ParentName = 1 << 5,
        Database = 1 << 6,
        Owner = 1 << 7,
        RuleGuid = 1 << 8,
        RuleName = 1 << 9,
        CategoryName = 1 << 10,
        SeverityName = 1 << 11,
        SeverityImpact = 1 << 12,
        Note = 1 << 13,
        FixSql = 1 << 14,
        Path = 1 << 15,
        TimeElapsed = 1 << 16,
        TotalTimeElapsed = 1 << 17,
        TotalSeverityImpact = 1 << 18,
        All = (1 << 19) - 1
    }

    /// <summary>
    /// Growth of a database file; values as SMO's.
    /// </summary>
    public enum FileGrowthType
    {
        KB = 0,
        Percent = 1,
        None = 99
    }

    /// <summary>
    /// Population state of a full-text catalog; values as SMO's.
    /// </summary>
    public enum CatalogPopulationStatus
    {
        Idle = 0,
        CrawlinProgress = 1,
        Paused = 2,
        Throttled = 3,
        Recovering = 4,
        Shutdown = 5,
        Incremental = 6,
        UpdatingIndex = 7,
        DiskFullPause = 8,
        Notification = 9
    }

    /// <summary>
    /// Kind of a server login; values as SMO's.
    /// </summary>
    public enum LoginType
    {
        WindowsUser = 0,
        WindowsGroup = 1,
        SqlLogin = 2,
        Certificate = 3,
        AsymmetricKey = 4,
        ExternalUser = 5,
        ExternalGroup = 6
    }

    /// <summary>
    /// Access of a Windows login; values as SMO's.
    /// </summary>
    public enum WindowsLoginAccessType
    {
        Undefined = 0,
        Grant = 1,
        Deny = 2,
        NonNTLogin = 99
    }
}

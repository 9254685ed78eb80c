namespace SelsaRen.Common.Cli
{
    /// <summary>
    /// Exit codes shared by the command-line tools, apart from those each tool defines itself.
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>A switch is unknown or has a bad value.</summary>
        InvalidSwitch = 5,
        /// <summary>The licensed edition does not include the command line.</summary>
        LicenseError = 30,
        /// <summary>The trial has expired.</summary>
        TrialExpired = 31,
        UnknownError = 100
    }
}

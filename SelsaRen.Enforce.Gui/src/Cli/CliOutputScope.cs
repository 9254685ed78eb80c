/*
 * Bit flags choosing which result kinds the command line reports. Members can be combined, and
 * each has a one-letter alias and a help text from resources.
 */
using System;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Common.Cli;

namespace SelsaRen.Enforce.Gui.Cli
{
    [Flags]
    internal enum CliOutputScope
    {
        [CliAlias("p"), CliDescription(nameof(CliStrings.HelpOutputScopePassed), typeof(CliStrings))]
        Passed = 0x1,
        [CliAlias("f"), CliDescription(nameof(CliStrings.HelpOutputScopeFailed), typeof(CliStrings))]
        Failed = 0x2,
        [CliAlias("i"), CliDescription(nameof(CliStrings.HelpOutputScopeIgnored), typeof(CliStrings))]
        Ignored = 0x4 << 1,
        [CliAlias("e"), CliDescription(nameof(CliStrings.HelpOutputScopeErrors), typeof(CliStrings))]
        Errors = 0x4,
        [CliAlias("d"), CliDescription(nameof(CliStrings.HelpOutputScopeDefault), typeof(CliStrings))]
        Default = Failed | Errors
    }
}

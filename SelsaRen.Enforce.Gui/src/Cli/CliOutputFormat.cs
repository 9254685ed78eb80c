/*
 * Lists the export formats the command line accepts. Each member pairs a one-letter alias with a
 * help text looked up by name in CliStrings.
 */
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Common.Cli;

namespace SelsaRen.Enforce.Gui.Cli
{
    internal enum CliOutputFormat
    {
        /// <summary>
        /// Aliases must stay unique within this enum.
        /// </summary>
        [CliAlias("c"), CliDescription(nameof(CliStrings.HelpExportConsole), typeof(CliStrings))]
        CLI,
        [CliAlias("x"), CliDescription(nameof(CliStrings.HelpExportXml), typeof(CliStrings))]
        XML,
        [CliAlias("f"), CliDescription(nameof(CliStrings.HelpExportFixSql), typeof(CliStrings))]
        FIXSQL,
        [CliAlias("h"), CliDescription(nameof(CliStrings.HelpExportHtml), typeof(CliStrings))]
        HTML,
    }
}

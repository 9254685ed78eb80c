/*
 * Builds the set of command-line switches for the console mode of the tool. The constructor
 * creates three categories (connection, specific and export) and registers each switch into one of
 * them, giving it a short name, a long name, help text and, for some, a default value. Every
 * switch is also kept in an internal field so its value can be read by name once the collection is
 * built.
 */
using SelsaRen.Common.Cli;
using SelsaRen.Enforce.Gui.Properties;

namespace SelsaRen.Enforce.Gui.Cli
{
	/// <summary>
	/// Shared switches for cli mode
	/// </summary>
	class EnforceSwitches : CliSwitchCollection
	{
        #region Constants
        /// <summary>
        /// Passed to the Server switch as its default, so a run without -s or --server uses this
        /// value.
        /// </summary>
        internal const string DEFAULT_SERVER_NAME = "(local)";
        internal const CliOutputFormat DEFAULT_OUTPUT_FORMAT = CliOutputFormat.CLI;
        internal const CliOutputScope DEFAULT_OUTPUT_SCOPE = CliOutputScope.Default;
        #endregion

        #region Categories
        /// <summary>
        /// These start out null and are set at the start of the constructor; every switch is then
        /// added through one of these fields.
        /// </summary>
        internal CliCategory ConnectionOptions;
        internal CliCategory SpecificOptions;
        
		internal CliCategory ExportOptions;
        #endregion

        #region Connection switches

        internal CliStringSwitch Server;
        /// <summary>
        /// A multi-string switch, so it can hold more than one database name, unlike the
        /// single-valued Server switch.
        /// </summary>
        internal CliMultiStringSwitch Database;
        internal CliStringSwitch Username;		
		internal CliStringSwitch Password;

        #endregion

        #region Specific switches

        internal CliStringSwitch Rulebase;
        internal CliStringSwitch Script;
        internal CliStringSwitch IgnoredRules;
        internal CliBooleanSwitch Runall;
        internal CliStringSwitch RunChecked;

		#endregion

		#region Export

		internal CliEnumSwitch OutputFormat;
		internal CliStringSwitch OutputName;
        internal CliEnumSwitch OutputScope;

        #endregion

        public EnforceSwitches() : base()
		{
            // Categories must be created before any switch is added, because the Add calls below
            // go through these fields.
            ConnectionOptions = AddCategory(nameof(ConnectionOptions), CliStrings.CategoryConnection);
            SpecificOptions = AddCategory(nameof(SpecificOptions), CliStrings.CategorySpecific);
			ExportOptions = AddCategory(nameof(ExportOptions), CliStrings.CategoryExport);

			Server = new CliStringSwitch("s", "server", CliStrings.HelpConnectionServer, DEFAULT_SERVER_NAME);
			ConnectionOptions.Add(Server);
			Database = new CliMultiStringSwitch("d", "database", CliStrings.HelpConnectionDatabase);
			ConnectionOptions.Add(Database);
			Username = new CliStringSwitch("u", "user", CliStrings.HelpConnectionUsername);
            ConnectionOptions.Add(Username);
			Password = new CliStringSwitch("p", "password", CliStrings.HelpConnectionPassword);
			// Lets the password switch take an empty value instead of treating it as missing.
			Password.SetAllowEmptyValues(true);
			ConnectionOptions.Add(Password);

			Rulebase = new CliStringSwitch("rb", "rulebase", CliStrings.HelpSpecificRulebase);
			SpecificOptions.Add(Rulebase);
			Script = new CliStringSwitch("sc", "script", CliStrings.HelpSpecificScript);
			SpecificOptions.Add(Script);
			Runall = new CliBooleanSwitch("rar", "run_all_rules", CliStrings.RunAllRules);
			SpecificOptions.Add(Runall);
			IgnoredRules = new CliStringSwitch("if", "ignore_file", CliStrings.HelpSpecificIgnore);
			SpecificOptions.Add(IgnoredRules);
			RunChecked = new CliStringSwitch("rcr", "run_checked_rules", CliStrings.HelpSpecificRulesChecked);
            SpecificOptions.Add(RunChecked);

			// Enum switches are given the enum type along with a default constant from the top of
			// the class.
			OutputFormat = new CliEnumSwitch("ot", "output_type", CliStrings.HelpExportOutputFormat, typeof(CliOutputFormat), DEFAULT_OUTPUT_FORMAT);
			ExportOptions.Add(OutputFormat);
            // The output name defaults to an empty string, while Username, Password, Database and
            // the specific switches get no default.
            OutputName = new CliStringSwitch("on", "output_name", CliStrings.HelpExportOutputName, string.Empty);
			ExportOptions.Add(OutputName);
            OutputScope = new CliEnumSwitch("os", "output_scope", CliStrings.HelpOutputScope, typeof(CliOutputScope), DEFAULT_OUTPUT_SCOPE);
            ExportOptions.Add(OutputScope);
        }
	}
}

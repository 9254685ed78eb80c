/*
 * Groups the switches into categories and maps raw arguments onto them. A tool's subclass adds its
 * categories with AddCategory. The constructor puts the verbose and force-overwrite switches into
 * the General category, which is always searched and printed after the tool's own categories.
 * Parse finds each argument's switch and applies the text after the first colon; WriteUsage prints
 * every category in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelsaRen.Common.Cli
{
    /// <summary>A named group of switches, shown together in the usage.</summary>
    public class CliCategory
    {
        /// <summary>
        /// Order of addition is kept, and it is both the usage order and the lookup order inside
        /// the category.
        /// </summary>
        internal readonly List<CliSwitch> Switches = new List<CliSwitch>();

        internal CliCategory(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }
        public string Description { get; }

        public void Add(CliSwitch cliSwitch)
        {
            Switches.Add(cliSwitch);
        }
    }

    /// <summary>
    /// The switches of a tool, by category, with the base switches every tool has.
    /// </summary>
    public class CliSwitchCollection
    {
        private readonly List<CliCategory> m_categories = new List<CliCategory>();
        private readonly CliCategory m_general = new CliCategory("General", "General options");
        private readonly CliBooleanSwitch m_verbose = new CliBooleanSwitch("v", "verbose", "Writes the progress and the results to the console.");
        /// <summary>
        /// These two switches exist in every collection, so Verbose and ForceOverwrite can always
        /// be read, even when a tool adds no categories.
        /// </summary>
        private readonly CliBooleanSwitch m_forceOverwrite = new CliBooleanSwitch("fo", "force_overwrite", "Overwrites existing output files.");

        public CliSwitchCollection()
        {
            m_general.Add(m_verbose);
            m_general.Add(m_forceOverwrite);
        }

        /// <summary>
        /// The cast cannot fail: boolean switches start with false and their Parse only ever stores
        /// a bool.
        /// </summary>
        public bool Verbose => (bool)m_verbose.Value;

        public bool ForceOverwrite => (bool)m_forceOverwrite.Value;

        protected CliCategory AddCategory(string name, string description)
        {
            CliCategory category = new CliCategory(name, description);
            m_categories.Add(category);
            return category;
        }

        /// <summary>
        /// General comes last, so if a tool switch reuses "v" or "fo", lookup finds the tool's
        /// switch first.
        /// </summary>
        private IEnumerable<CliCategory> AllCategories => m_categories.Concat(new[] { m_general });

        /// <summary>Applies each <c>/name:value</c> argument to its switch.</summary>
        internal void Parse(string[] args)
        {
            foreach (string arg in args)
            {
                // Every argument must look like a switch; a bare value, or a lone "/" or "-",
                // stops parsing with InvalidSwitch.
                if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
                    throw new CliException((int)ErrorCode.InvalidSwitch, "Unexpected argument '" + arg + "'.");
                int colon = arg.IndexOf(':');
                // The first colon splits name and value, so later colons stay in the value. For
                // example, "-out:c:\x" gives name "out" and value "c:\x", and "/v" gives name "v"
                // with no value.
                string name = colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1);
                // Short and full names are compared without regard to case, and the first switch
                // across all categories wins.
                CliSwitch cliSwitch = AllCategories.SelectMany(c => c.Switches).FirstOrDefault(s =>
                    string.Equals(s.ShortName, name, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(s.FullName, name, StringComparison.OrdinalIgnoreCase));
                if (cliSwitch == null)
                    throw new CliException((int)ErrorCode.InvalidSwitch, "Unknown switch '" + arg + "'. /? lists the switches.");
                // A switch given twice is applied twice: string switches keep the last value, and
                // multi-string switches append.
                cliSwitch.Apply(colon < 0 ? null : arg.Substring(colon + 1));
            }
        }

        internal void WriteUsage(StringBuilder text)
        {
            foreach (CliCategory category in AllCategories)
            {
                text.AppendLine().AppendLine(category.Description + ":");
                foreach (CliSwitch cliSwitch in category.Switches)
                    cliSwitch.WriteUsage(text);
            }
            // The help switch is only printed here; the processor detects /? itself before Parse
            // runs.
            text.AppendLine("  /?, /help").AppendLine("        Shows this help.");
        }
    }
}

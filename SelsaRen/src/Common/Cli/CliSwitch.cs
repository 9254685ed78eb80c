/*
 * Defines the command-line switch types. The base class holds the names, help text and current
 * Value, which starts as the default given to the constructor. The collection's parser calls
 * Apply, which lets the subclass's Parse replace Value and then sets IsApplied. WriteUsage renders
 * the switch for the /? text, and BadValue builds the exception that ends the run with the
 * invalid-switch exit code. The subclasses cover single text, repeatable comma lists, on/off flags
 * and enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SelsaRen.Common.Cli
{
    /// <summary>
    /// A command-line switch, given as <c>/name:value</c> or <c>/short:value</c>.
    /// </summary>
    public abstract class CliSwitch
    {
        protected CliSwitch(string shortName, string fullName, string help, object defaultValue)
        {
            ShortName = shortName;
            FullName = fullName;
            Help = help;
            // The default stays in Value until Apply is called, so a switch that was never given
            // reports its default.
            Value = defaultValue;
        }

        public string ShortName { get; }
        public string FullName { get; }
        public string Help { get; }

        /// <summary>True when the switch was given.</summary>
        public bool IsApplied { get; private set; }

        /// <summary>The value given, or the default.</summary>
        public object Value { get; protected set; }

        /// <summary>
        /// Null when Value is null, for example a string switch that has no default and was not
        /// given.
        /// </summary>
        public string StringValue => Value?.ToString();

        /// <summary>Width of the console, 80 when the output is redirected.</summary>
        public static int ConsoleWidth
        {
            get
            {
                try
                {
                    // Reading WindowWidth without an attached console can throw IOException, which
                    // the catch below turns into 80. A redirected output, or a reported width of
                    // 0, also gives 80.
                    return System.Console.IsOutputRedirected || System.Console.WindowWidth <= 0 ? 80 : System.Console.WindowWidth;
                }
                catch (System.IO.IOException)
                {
                    return 80;
                }
            }
        }

        internal void Apply(string value)
        {
            // Parse runs first, so a bad value throws before IsApplied is set, and the switch
            // still counts as not given.
            Parse(value);
            IsApplied = true;
        }

        /// <summary>Sets <see cref="Value"/> from the text after the colon (null if none).</summary>
        protected abstract void Parse(string value);

        internal virtual void WriteUsage(StringBuilder text)
        {
            // Boolean switches are listed without ":<value>" because /name alone turns them on.
            text.AppendFormat("  /{0}, /{1}{2}", ShortName, FullName, this is CliBooleanSwitch ? "" : ":<value>");
            text.AppendLine();
            text.Append("        ").Append(Help);
            // A default is shown only for non-empty string and enum values. Boolean false and
            // multi-string arrays never show one, and a null string default fails the is test, so
            // StringValue is never read as null.
            if ((Value is string || Value is Enum) && StringValue.Length > 0)
                text.Append(" (default: ").Append(StringValue).Append(")");
            text.AppendLine();
        }

        protected CliException BadValue(string value)
        {
            // Uses the InvalidSwitch exit code (5). The message quotes the raw value, which may be
            // null or empty.
            return new CliException((int)ErrorCode.InvalidSwitch, "Invalid value '" + value + "' for switch /" + FullName + ".");
        }
    }

    /// <summary>A switch with one text value.</summary>
    public class CliStringSwitch : CliSwitch
    {
        /// <summary>
        /// False unless SetAllowEmptyValues(true) is called, so by default /name and /name: are
        /// rejected.
        /// </summary>
        private bool m_allowEmpty;

        public CliStringSwitch(string shortName, string fullName, string help) : this(shortName, fullName, help, null)
        {
        }

        public CliStringSwitch(string shortName, string fullName, string help, string defaultValue)
            : base(shortName, fullName, help, defaultValue)
        {
        }

        public void SetAllowEmptyValues(bool allow)
        {
            m_allowEmpty = allow;
        }

        protected override void Parse(string value)
        {
            if (string.IsNullOrEmpty(value) && !m_allowEmpty)
                throw BadValue(value);
            // /name with no colon gives null; when empty values are allowed, it becomes an empty
            // string rather than null.
            Value = value ?? string.Empty;
        }
    }

    /// <summary>A switch that may be given more than once, or with values separated by commas.</summary>
    public class CliMultiStringSwitch : CliSwitch
    {
        public CliMultiStringSwitch(string shortName, string fullName, string help)
            : base(shortName, fullName, help, new string[0])
        {
        }

        public string[] StringArray => (string[])Value;

        protected override void Parse(string value)
        {
            if (string.IsNullOrEmpty(value))
                throw BadValue(value);
            // Each use appends to the values already given: /x:a,b /x:c gives a, b, c. Empty
            // pieces between commas are kept, so "a,,b" adds an empty string.
            Value = StringArray.Concat(value.Split(',')).ToArray();
        }
    }

    /// <summary>An on/off switch: <c>/name</c>, <c>/name:true</c> or <c>/name:false</c>.</summary>
    public class CliBooleanSwitch : CliSwitch
    {
        public CliBooleanSwitch(string shortName, string fullName, string help)
            : base(shortName, fullName, help, false)
        {
        }

        protected override void Parse(string value)
        {
            bool on = true;
            // A bare /name arrives as null and turns the switch on. Any text that bool.TryParse
            // rejects, such as "yes", is an error.
            if (value != null && !bool.TryParse(value, out on))
                throw BadValue(value);
            Value = on;
        }
    }

    /// <summary>
    /// A switch whose value is an enum member, named, given by its <see cref="CliAliasAttribute"/> or
    /// by number; a flags enum takes several, separated by commas.
    /// </summary>
    public class CliEnumSwitch : CliSwitch
    {
        private readonly Type m_enumType;

        public CliEnumSwitch(string shortName, string fullName, string help, Type enumType, object defaultValue)
            : base(shortName, fullName, help, defaultValue)
        {
            m_enumType = enumType;
        }

        private IEnumerable<FieldInfo> Members => m_enumType.GetFields(BindingFlags.Public | BindingFlags.Static);

        protected override void Parse(string value)
        {
            // A missing value becomes a single empty part, which matches no member name and fails
            // the number parse, so a bare /name throws.
            string[] parts = (value ?? string.Empty).Split(',');
            // Commas are allowed only on enums marked [Flags]; a non-flags enum with "a,b" is
            // rejected before any lookup.
            if (parts.Length > 1 && !m_enumType.IsDefined(typeof(FlagsAttribute), false))
                throw BadValue(value);
            long result = 0;
            foreach (string part in parts)
            {
                // Each part matches a member name or any of its aliases, ignoring case.
                FieldInfo member = Members.FirstOrDefault(f => string.Equals(f.Name, part, StringComparison.OrdinalIgnoreCase) ||
                    f.GetCustomAttributes(typeof(CliAliasAttribute), false).Cast<CliAliasAttribute>()
                        .Any(a => string.Equals(a.Alias, part, StringComparison.OrdinalIgnoreCase)));
                long number;
                if (member != null)
                    result |= Convert.ToInt64(member.GetValue(null));
                else if (long.TryParse(part, out number))
                    result |= number;
                else
                    throw BadValue(value);
            }
            // The accumulated bits are converted back to the enum type, so Value holds an enum and
            // not a long.
            Value = Enum.ToObject(m_enumType, result);
        }

        internal override void WriteUsage(StringBuilder text)
        {
            base.WriteUsage(text);
            foreach (FieldInfo member in Members)
            {
                var alias = (CliAliasAttribute)member.GetCustomAttributes(typeof(CliAliasAttribute), false).FirstOrDefault();
                var description = (CliDescriptionAttribute)member.GetCustomAttributes(typeof(CliDescriptionAttribute), false).FirstOrDefault();
                // Prints one line per member: the alias padded to 3 characters, the name padded to
                // 10, then the resource description. A missing alias or description prints as
                // blank.
                text.AppendFormat("          {0,-3} {1,-10} {2}", alias?.Alias, member.Name, description?.Description).AppendLine();
            }
        }
    }
}

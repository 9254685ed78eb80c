// Stand-in for ScintillaNET 2.x: the Scintilla control (text, lexer settings, keyword lists,
// styles, configuration language) on a multiline TextBox. Settings are kept; text is not coloured,
// only the default style's font and colours are shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
    public enum Lexer { Container = 0, Null = 1, Cpp = 3, Sql = 7, VBScript = 28 }

    public class Scintilla : TextBox
    {
        public Scintilla()
        {
            Multiline = true;
            WordWrap = false;
            MaxLength = Int32.MaxValue;
            AcceptsTab = true;
            ScrollBars = ScrollBars.Both;
            Lexing = new Lexing();
            Styles = new StyleCollection(this);
            ConfigurationManager = new ConfigurationManager();
            Styles.Default.Font = new Font(FontFamily.GenericMonospace, 10F);
            Styles.ClearAll();
        }

        public Lexing Lexing { get; private set; }
        public StyleCollection Styles { get; private set; }
        public ConfigurationManager ConfigurationManager { get; private set; }
    }

    public class ConfigurationManager
    {
        /// <summary>The name of the language configuration (an entry of Lexing.LexerLanguageMap).</summary>
        public string Language { get; set; }
    }

    public class Lexing
    {
        private readonly Dictionary<int, string> keywords = new Dictionary<int, string>();

        public Lexing()
        {
            LexerLanguageMap = new Dictionary<string, string>();
            Lexer = Lexer.Container;
        }

        public Lexer Lexer { get; set; }
        public Dictionary<string, string> LexerLanguageMap { get; private set; }

        /// <summary>The keyword list of a set; an empty string for a set never given.</summary>
        public IDictionary<int, string> Keywords
        {
            get
            {
                for (int i = 0; i < 9; i++)
                    if (!keywords.ContainsKey(i))
                        keywords[i] = String.Empty;
                return keywords;
            }
        }

        public void SetKeywords(int keywordSet, string list)
        {
            keywords[keywordSet] = list;
        }
    }

    public class Style
    {
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public float Size { get; set; }

        public void CopyTo(Style target)
        {
            target.ForeColor = ForeColor;
            target.BackColor = BackColor;
            target.Font = Font;
            target.Size = Size;
        }
    }

    /// <summary>Styles by number; Default is 32, LineNumber 33, ControlChar 36, as in Scintilla.</summary>
    public class StyleCollection
    {
        private readonly Scintilla owner;
        private readonly Dictionary<int, Style> styles = new Dictionary<int, Style>();

        internal StyleCollection(Scintilla owner)
        {
            this.owner = owner;
            Default.ForeColor = SystemColors.WindowText;
            Default.BackColor = SystemColors.Window;
            Default.Size = 10F;
        }

        public Style this[int index]
        {
            get
            {
                Style style;
                if (!styles.TryGetValue(index, out style))
                    styles[index] = style = new Style();
                return style;
            }
        }

        public Style Default { get { return this[32]; } }
        public Style LineNumber { get { return this[33]; } }
        public Style ControlChar { get { return this[36]; } }

        /// <summary>Gives every style the default style's settings, and the control its font and colours.</summary>
        public void ClearAll()
        {
            foreach (Style style in styles.Values)
                Default.CopyTo(style);
            owner.ForeColor = Default.ForeColor;
            owner.BackColor = Default.BackColor;
            if (Default.Font != null)
                owner.Font = new Font(Default.Font.FontFamily, Default.Size > 0 ? Default.Size : Default.Font.Size, Default.Font.Style);
        }
    }
}

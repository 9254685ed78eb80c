using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using ScintillaNET;

namespace SelsaRen.Common.UI.Controls
{
    /// <summary>
    /// The languages a SqlEditor can be set up for.
    /// </summary>
    public enum ScriptLanguage
    {
        Sql,
        VBScript
    }

    /// <summary>
    /// A script editor: a Scintilla control set up for the script's language and the skin.
    /// </summary>
    public class SqlEditor : XtraUserControl
    {
        private readonly Scintilla document = new Scintilla { Dock = DockStyle.Fill };
        private ScriptLanguage scriptLanguage;

        public SqlEditor()
        {
            Controls.Add(document);
            ScriptLanguage = ScriptLanguage.Sql;
        }

        public Scintilla Document
        {
            get { return document; }
        }

        public UserLookAndFeel LookAndFeel
        {
            get { return UserLookAndFeel.Default; }
        }

        /// <summary>
        /// Sets the lexer, its keyword lists and the language configuration of the current skin
        /// ("...Dark" for the Visual Studio 2013 Dark skin, "...Light" otherwise).
        /// </summary>
        public ScriptLanguage ScriptLanguage
        {
            get { return scriptLanguage; }
            set
            {
                scriptLanguage = value;
                string name = value == ScriptLanguage.Sql ? "Sql" : "VBScript";
                Lexing lexing = document.Lexing;
                lexing.Lexer = value == ScriptLanguage.Sql ? Lexer.Sql : Lexer.VBScript;
                lexing.LexerLanguageMap[name + "Light"] = lexing.LexerLanguageMap[name + "Dark"] = name.ToLowerInvariant();
                lexing.SetKeywords(0, value == ScriptLanguage.Sql
                    ? "add alter and as asc begin by case check column commit constraint create database declare default delete desc distinct drop else end exec execute exists foreign from function go grant group having if in index insert into is join key like not null on or order primary procedure references return rollback schema select set table then tran transaction trigger union unique update use values view when where while with"
                    : "and as boolean byref byval call case class const dim do each else elseif empty end error exit explicit false for function get if in is let loop mod new next not nothing null on option or private property public redim rem resume select set step sub then to true until wend while with");
                document.ConfigurationManager.Language = name + (LookAndFeel.ActiveSkinName == "Visual Studio 2013 Dark" ? "Dark" : "Light");
            }
        }

        public bool ReadOnly
        {
            get { return document.ReadOnly; }
            set { document.ReadOnly = value; }
        }

        public override string Text
        {
            get { return document.Text; }
            set { document.Text = value; }
        }

        /// <summary>
        /// Selects the next match after the caret (before it when searching up); with wrap the search
        /// goes on from the other end.
        /// </summary>
        public void Find(string text, out bool found, bool matchCase, bool matchWholeWord, bool useRegularExpression, bool searchUp, bool wrap)
        {
            string pattern = useRegularExpression ? text : Regex.Escape(text);
            if (matchWholeWord)
                pattern = @"\b" + pattern + @"\b";
            var regex = new Regex(pattern, (matchCase ? RegexOptions.None : RegexOptions.IgnoreCase) | (searchUp ? RegexOptions.RightToLeft : RegexOptions.None));
            int start = searchUp ? document.SelectionStart : document.SelectionStart + document.SelectionLength;
            Match match = regex.Match(document.Text, start);
            if (!match.Success && wrap)
                match = regex.Match(document.Text, searchUp ? document.TextLength : 0);
            found = match.Success;
            if (found)
            {
                document.Select(match.Index, match.Length);
                document.ScrollToCaret();
            }
        }
    }
}

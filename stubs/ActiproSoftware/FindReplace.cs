// Stand-in for Actipro SyntaxEditor's find and replace: FindReplaceOptions, the view's FindReplace
// (find next, replace, replace all over the document text) and the FindReplaceForm dialog.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
    public class FindReplaceOptions
    {
        public FindReplaceOptions()
        {
            FindText = ReplaceText = String.Empty;
        }

        public string FindText { get; set; }
        public string ReplaceText { get; set; }
        public bool MatchCase { get; set; }
        public bool MatchWholeWord { get; set; }
        public bool SearchUp { get; set; }
    }

    public class FindReplaceResultSet
    {
        internal FindReplaceResultSet(int count, bool pastSearchStartOffset)
        {
            Count = count;
            PastSearchStartOffset = pastSearchStartOffset;
        }

        public int Count { get; private set; }
        /// <summary>True when the search wrapped around the document's end (or start) to find the text.</summary>
        public bool PastSearchStartOffset { get; private set; }
    }

    public class FindReplace
    {
        private readonly SyntaxEditor editor;

        internal FindReplace(SyntaxEditor editor)
        {
            this.editor = editor;
        }

        private MatchCollection Matches(FindReplaceOptions options)
        {
            // The find text is escaped, so this stub only ever matches it literally, whereas
            // SyntaxEditor's find options can also select a regular-expression or wildcard search.
            string pattern = Regex.Escape(options.FindText ?? String.Empty);
            if (options.MatchWholeWord)
                pattern = @"\b" + pattern + @"\b";
            // Every search runs over the whole document text, so a match may be found anywhere,
            // not only inside the current selection.
            return Regex.Matches(editor.Document.Text, pattern, options.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>Selects the next match after the selection (before it when searching up), wrapping round.</summary>
        public FindReplaceResultSet Find(FindReplaceOptions options)
        {
            if (String.IsNullOrEmpty(options.FindText))
                return new FindReplaceResultSet(0, false);
            MatchCollection matches = Matches(options);
            if (matches.Count == 0)
                return new FindReplaceResultSet(0, false);
            int from = options.SearchUp ? editor.SelectionStart : editor.SelectionStart + editor.SelectionLength;
            Match found = null;
            foreach (Match m in matches)
            {
                if (options.SearchUp ? m.Index + m.Length <= from && m.Index < editor.SelectionStart : m.Index >= from)
                {
                    found = m;
                    if (!options.SearchUp)
                        break;
                }
            }
            bool wrapped = found == null;
            if (wrapped)
                found = options.SearchUp ? matches[matches.Count - 1] : matches[0];
            editor.Select(found.Index, found.Length);
            editor.ScrollToCaret();
            return new FindReplaceResultSet(1, wrapped);
        }

        /// <summary>Replaces the selection when it is a match, then finds the next one.</summary>
        public FindReplaceResultSet Replace(FindReplaceOptions options)
        {
            foreach (Match m in Matches(options))
            {
                if (m.Index == editor.SelectionStart && m.Length == editor.SelectionLength)
                    editor.Replace(m.Index, m.Length, options.ReplaceText, false);
            }
            return Find(options);
        }

        public FindReplaceResultSet ReplaceAll(FindReplaceOptions options)
        {
            MatchCollection matches = Matches(options);
            if (String.IsNullOrEmpty(options.FindText) || matches.Count == 0)
                return new FindReplaceResultSet(0, false);
            string text = editor.Document.Text;
            for (int i = matches.Count - 1; i >= 0; i--)
                text = text.Substring(0, matches[i].Index) + options.ReplaceText + text.Substring(matches[i].Index + matches[i].Length);
            editor.Replace(0, editor.Document.Length, text, false);
            return new FindReplaceResultSet(matches.Count, false);
        }
    }

    /// <summary>The find and replace dialog: it works on the editor it is given and the shared options.</summary>
    public class FindReplaceForm : Form
    {
        private readonly FindReplaceOptions options;
        private readonly TextBox findText = new TextBox(), replaceText = new TextBox();
        private readonly CheckBox matchCase = new CheckBox { Text = "Match case" }, wholeWord = new CheckBox { Text = "Match whole word" }, searchUp = new CheckBox { Text = "Search up" };

        public FindReplaceForm(SyntaxEditor syntaxEditor, FindReplaceOptions options) : this(syntaxEditor, options, true)
        {
        }

        protected FindReplaceForm(SyntaxEditor syntaxEditor, FindReplaceOptions options, bool replace)
        {
            SyntaxEditor = syntaxEditor;
            this.options = options;
            Text = replace ? "Find and Replace" : "Find";
            ShowInTaskbar = false;
            ClientSize = new Size(420, replace ? 150 : 120);
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4 };
            layout.Controls.Add(new Label { Text = "Find what:", AutoSize = true });
            layout.Controls.Add(findText);
            layout.SetColumnSpan(findText, 2);
            layout.Controls.Add(Button("Find Next", (s, e) => { Store(); FindNext(); }));
            if (replace)
            {
                layout.Controls.Add(new Label { Text = "Replace with:", AutoSize = true });
                layout.Controls.Add(replaceText);
                layout.Controls.Add(Button("Replace", (s, e) => { Store(); Report(SyntaxEditor.SelectedView.FindReplace.Replace(options)); }));
                layout.Controls.Add(Button("Replace All", (s, e) => { Store(); Report(SyntaxEditor.SelectedView.FindReplace.ReplaceAll(options)); }));
            }
            layout.Controls.AddRange(new Control[] { matchCase, wholeWord, searchUp });
            Controls.Add(layout);
            findText.Text = options.FindText;
            replaceText.Text = options.ReplaceText;
            matchCase.Checked = options.MatchCase;
            wholeWord.Checked = options.MatchWholeWord;
            searchUp.Checked = options.SearchUp;
            AcceptButton = (Button)layout.Controls[2];
        }

        public SyntaxEditor SyntaxEditor { get; set; }

        private Button Button(string text, EventHandler click)
        {
            var button = new Button { Text = text };
            button.Click += click;
            return button;
        }

        private void Store()
        {
            options.FindText = findText.Text;
            options.ReplaceText = replaceText.Text;
            options.MatchCase = matchCase.Checked;
            options.MatchWholeWord = wholeWord.Checked;
            options.SearchUp = searchUp.Checked;
        }

        protected virtual void FindNext()
        {
            Report(SyntaxEditor.SelectedView.FindReplace.Find(options));
        }

        private void Report(FindReplaceResultSet result)
        {
            if (result.Count == 0)
                MessageBox.Show(this, "The specified text was not found.", Text);
        }
    }
}

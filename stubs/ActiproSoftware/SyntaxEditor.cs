// Stand-in for Actipro SyntaxEditor for WinForms (the SyntaxEditor control, its view, caret,
// selection, hit testing, events, IntelliPrompt and printing) on a multiline TextBox that shows the
// Document's text. Margins, outlining, IntelliPrompt popups and coloured text are not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using ActiproSoftware.Drawing;

namespace ActiproSoftware.SyntaxEditor
{
    public enum SyntaxEditorSplitType { None, DualHorizontal, DualVertical, FourWay }
    public enum ScrollBarType { None, Horizontal, Vertical, Both }

    public enum SyntaxEditorHitTestTarget
    {
        None, Document, EmptyTagText, LineModificationMarginAdded, LineModificationMarginModified,
        LineModificationMarginReverted, Space, Tag, Text, LineSelectionMargin
    }

    public delegate void KeyTypedEventHandler(object sender, KeyTypedEventArgs e);
    public delegate void ContextMenuRequestEventHandler(object sender, ContextMenuRequestEventArgs e);
    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
    public delegate void EditorViewMouseEventHandler(object sender, EditorViewMouseEventArgs e);

    public class SyntaxEditor : TextBox
    {
        private Document document;
        private bool syncing, overwriteMode;
        private readonly ToolTip toolTip = new ToolTip();

        public SyntaxEditor()
        {
            Multiline = true;
            AcceptsTab = true;
            WordWrap = false;
            MaxLength = Int32.MaxValue;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 10F);
            SelectedView = new EditorView(this);
            Caret = new Caret(this);
            IntelliPrompt = new IntelliPrompt();
            PrintSettings = new PrintSettings();
            AutoReplace = new AutoReplaceEntryCollection();
            KeyPressTriggersEnabled = true;
            Document = new Document();
        }

        public event ContextMenuRequestEventHandler ContextMenuRequested;
        public event EventHandler OverwriteModeChanged;
        public event SelectionEventHandler SelectionChanged;
        public event EditorViewMouseEventHandler ViewMouseDown;
        public event EditorViewMouseEventHandler ViewMouseHover;
        public event KeyTypedEventHandler KeyTyped;

        public Document Document
        {
            get { return document; }
            set
            {
                if (document != null)
                {
                    document.TextChanged -= Document_TextChanged;
                    document.UndoRedo.Done -= UndoRedo_Done;
                }
                document = value;
                document.TextChanged += Document_TextChanged;
                document.UndoRedo.Done += UndoRedo_Done;
                Document_TextChanged(document, EventArgs.Empty);
            }
        }

        public EditorView SelectedView { get; private set; }
        public Caret Caret { get; private set; }
        public IntelliPrompt IntelliPrompt { get; private set; }
        public PrintSettings PrintSettings { get; private set; }
        public AutoReplaceEntryCollection AutoReplace { get; set; }
        public bool CurrentLineHighlightingVisible { get; set; }
        public bool WhitespaceLineEndsVisible { get; set; }
        /// <summary>
        /// These visibility flags are only stored: this stub draws no whitespace marks, line
        /// numbers, indentation guides, bracket highlights or current-line highlight, unlike
        /// SyntaxEditor, which draws each of them when its flag is set.
        /// </summary>
        public bool WhitespaceSpacesVisible { get; set; }
        public bool WhitespaceTabsVisible { get; set; }
        public bool LineNumberMarginVisible { get; set; }
        public bool IndentationGuidesVisible { get; set; }
        public bool BracketHighlightingVisible { get; set; }
        public bool AutoReplaceTriggersEnabled { get; set; }
        public bool IndicatorMarginVisible { get; set; }
        public bool KeyPressTriggersEnabled { get; set; }
        /// <summary>
        /// The value is only stored, and the editor always keeps one view, whereas SyntaxEditor
        /// splits into two or four panes for the other split types.
        /// </summary>
        public SyntaxEditorSplitType SplitType { get; set; }

        /// <summary>False removes the TextBox's own context menu.</summary>
        public bool DefaultContextMenuEnabled
        {
            get { return ContextMenuStrip == null; }
            set { ContextMenuStrip = value ? null : new ContextMenuStrip(); }
        }

        public ScrollBarType ScrollBarType
        {
            get { return (ScrollBarType)ScrollBars; }
            set { ScrollBars = (ScrollBars)value; }
        }

        /// <summary>
        /// The renderer's text-area fill becomes the background, and the language's first (default)
        /// highlighting style the text colour.
        /// </summary>
        public ISyntaxEditorRenderer Renderer
        {
            get { return renderer; }
            set
            {
                renderer = value;
                var fill = renderer == null ? null : renderer.TextAreaBackgroundFill as SolidColorBackgroundFill;
                BackColor = fill != null ? fill.Color : SystemColors.Window;
                ForeColor = Document.Language.HighlightingStyles[0].ForeColor;
            }
        }
        private ISyntaxEditorRenderer renderer;

        public bool OverwriteMode
        {
            get { return overwriteMode; }
            set
            {
                if (overwriteMode == value)
                    return;
                overwriteMode = value;
                if (OverwriteModeChanged != null)
                    OverwriteModeChanged(this, EventArgs.Empty);
            }
        }

        public void RefreshOutlining()
        {
            // With no outlining in this stub, this only repaints the control, whereas SyntaxEditor
            // recomputes its outlining nodes here.
            Invalidate();
        }

        public HitTestResult HitTest(Point location)
        {
            if (Document.Length == 0 || !ClientRectangle.Contains(location))
                return new HitTestResult(SyntaxEditorHitTestTarget.Document, -1, null);
            int offset = Math.Min(GetCharIndexFromPosition(location), Document.Length);
            var target = offset < Document.Length && Char.IsWhiteSpace(Document.Text[offset]) ? SyntaxEditorHitTestTarget.Space : SyntaxEditorHitTestTarget.Text;
            return new HitTestResult(target, offset, Document.LineAt(offset));
        }

        /// <summary>Prints the text; showDialog asks for the printer first.</summary>
        public void Print(bool showDialog)
        {
            using (var print = CreatePrintDocument())
            {
                using (var dialog = new PrintDialog { Document = print })
                {
                    if (showDialog && dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    print.Print();
                }
            }
        }

        /// <summary>Shows the pages that Print would print.</summary>
        public void PrintPreview()
        {
            using (var print = CreatePrintDocument())
            using (var dialog = new PrintPreviewDialog { Document = print })
                dialog.ShowDialog(this);
        }

        private PrintDocument CreatePrintDocument()
        {
            var print = new PrintDocument { DocumentName = PrintSettings.DocumentTitle };
            int next = 0;
            print.BeginPrint += (s, e) => next = 0;
            print.PrintPage += (s, e) =>
            {
                // Each document line is drawn in black in the editor font, without wrapping, so
                // text wider than the margins is cut off, whereas SyntaxEditor's own printing
                // keeps the highlighting colours.
                float y = e.MarginBounds.Top, h = Font.GetHeight(e.Graphics);
                for (; next < Document.Lines.Count && y + h <= e.MarginBounds.Bottom; next++, y += h)
                    e.Graphics.DrawString(Document.Lines[next].Text, Font, Brushes.Black, e.MarginBounds.Left, y);
                e.HasMorePages = next < Document.Lines.Count;
            };
            return print;
        }

        /// <summary>Replaces a range of the document as one undoable change and puts the caret after it.</summary>
        internal void Replace(int offset, int length, string value, bool selectValue)
        {
            if (Document.ReadOnly)
                return;
            Document.ReplaceText(offset, length, value, true);
            Select(selectValue ? offset : offset + value.Length, selectValue ? value.Length : 0);
        }

        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (syncing)
                return;
            syncing = true;
            int caret = SelectionStart;
            Text = document.Text;
            Select(Math.Min(caret, TextLength), 0);
            syncing = false;
        }

        private void UndoRedo_Done(object sender, CaretEventArgs e)
        {
            Select(Math.Min(e.Offset, TextLength), 0);
            ScrollToCaret();
        }

        /// <summary>Typing changes the document as one undoable change; a read-only document is restored.</summary>
        protected override void OnTextChanged(EventArgs e)
        {
            if (!syncing && document != null)
            {
                string old = document.Text, now = Text;
                if (document.ReadOnly)
                {
                    Document_TextChanged(this, e);
                    return;
                }
                int start = 0, end = 0;
                while (start < old.Length && start < now.Length && old[start] == now[start])
                    start++;
                while (end < old.Length - start && end < now.Length - start && old[old.Length - 1 - end] == now[now.Length - 1 - end])
                    end++;
                syncing = true;
                document.ReplaceText(start, old.Length - start - end, now.Substring(start, now.Length - start - end), true);
                syncing = false;
            }
            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Insert && e.Modifiers == Keys.None)
                OverwriteMode = !OverwriteMode;
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Overwrite mode replaces the next character; an auto-replace trigger character replaces the
        /// word before the caret with its auto-replace entry.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (Document.ReadOnly)
            {
                e.Handled = true;
                return;
            }
            if (OverwriteMode && SelectionLength == 0 && SelectionStart < TextLength && !Char.IsControl(e.KeyChar) && Text[SelectionStart] != '\n')
                SelectionLength = 1;
            if (AutoReplaceTriggersEnabled && KeyPressTriggersEnabled)
                AutoReplaceWord(e.KeyChar);
            base.OnKeyPress(e);
            if (KeyTyped != null)
                KeyTyped(this, new KeyTypedEventArgs(e.KeyChar));
        }

        private void AutoReplaceWord(char c)
        {
            foreach (Trigger t in Document.Language.Triggers)
            {
                var trigger = t as AutoReplaceTrigger;
                if (trigger == null || !trigger.Characters.Contains(c))
                    continue;
                Token word = Document.Tokens.GetTokenAtOffset(Math.Max(0, SelectionStart - 1));
                string text = Document.Text.Substring(word.StartOffset, Math.Max(0, SelectionStart - word.StartOffset));
                AutoReplaceEntry entry = AutoReplace.Find(a => String.Equals(a.Text, text, StringComparison.OrdinalIgnoreCase));
                if (text.Length > 0 && entry != null)
                    Replace(word.StartOffset, text.Length, entry.ReplaceText, false);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            OnSelectionChanged();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (ViewMouseDown != null)
                ViewMouseDown(this, new EditorViewMouseEventArgs(HitTest(e.Location), e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            OnSelectionChanged();
            // Only the release of the right mouse button raises ContextMenuRequested here, so
            // CausedByMouse is always true, whereas SyntaxEditor also raises it from the
            // keyboard's context-menu key.
            if (e.Button == MouseButtons.Right && ContextMenuRequested != null)
                ContextMenuRequested(this, new ContextMenuRequestEventArgs(true, e.Location));
        }

        /// <summary>Hovering shows whatever tooltip text the ViewMouseHover handlers set.</summary>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (ViewMouseHover == null)
                return;
            Point p = PointToClient(MousePosition);
            var args = new EditorViewMouseEventArgs(HitTest(p), new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            ViewMouseHover(this, args);
            toolTip.SetToolTip(this, args.ToolTipText);
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, new SelectionEventArgs());
        }
    }

    /// <summary>The editor's one view: selection, clipboard and line commands.</summary>
    public class EditorView
    {
        private readonly SyntaxEditor editor;

        internal EditorView(SyntaxEditor editor)
        {
            this.editor = editor;
            Selection = new Selection(editor);
            FindReplace = new FindReplace(editor);
        }

        public Selection Selection { get; private set; }
        public FindReplace FindReplace { get; private set; }
        public bool CanPaste { get { return !editor.Document.ReadOnly && Clipboard.ContainsText(); } }
        public DocumentLine CurrentDocumentLine { get { return editor.Document.LineAt(editor.SelectionStart); } }

        public void CopyToClipboard()
        {
            if (editor.SelectionLength > 0)
                Clipboard.SetText(editor.SelectedText);
        }

        public void CutToClipboard()
        {
            CopyToClipboard();
            Delete();
        }

        public void PasteFromClipboard()
        {
            if (Clipboard.ContainsText())
                editor.Replace(editor.SelectionStart, editor.SelectionLength, Clipboard.GetText(), false);
        }

        /// <summary>Deletes the selection, or the character after the caret.</summary>
        public void Delete()
        {
            int length = editor.SelectionLength > 0 ? editor.SelectionLength : Math.Min(1, editor.TextLength - editor.SelectionStart);
            editor.Replace(editor.SelectionStart, length, String.Empty, false);
        }

        public void GoToLine(int line)
        {
            editor.Caret.Offset = editor.Document.Lines[Math.Max(0, Math.Min(line, editor.Document.Lines.Count - 1))].StartOffset;
        }

        public void EnsureVisible(int offset, bool center)
        {
            // Both arguments are ignored: this stub scrolls to the caret rather than to the given
            // offset and never centres it, unlike SyntaxEditor, which brings the given offset into
            // view and centres it when asked.
            editor.ScrollToCaret();
        }

        public void GotoNextLineIndicator(string name)
        {
            GotoLineIndicator(name, 1);
        }

        public void GotoPreviousLineIndicator(string name)
        {
            GotoLineIndicator(name, -1);
        }

        private void GotoLineIndicator(string name, int step)
        {
            int count = editor.Document.Lines.Count, current = CurrentDocumentLine.Index;
            for (int i = 1; i <= count; i++)
            {
                int index = ((current + i * step) % count + count) % count;
                if (editor.Document.Lines[index].LineIndicators.Contains(name))
                {
                    GoToLine(index);
                    return;
                }
            }
        }

        /// <summary>Puts the texts around the selection, which stays selected between them.</summary>
        public void InsertSurroundingText(string preText, string postText)
        {
            int start = editor.SelectionStart;
            string selected = editor.SelectedText;
            editor.Replace(start, selected.Length, preText + selected + postText, false);
            editor.Select(start + preText.Length, selected.Length);
        }

        public void CommentLines()
        {
            string delimiter = editor.Document.Language.LineCommentDelimiter;
            if (!String.IsNullOrEmpty(delimiter))
                ChangeSelectedLines(line => delimiter + line);
        }

        /// <summary>Removes the comment delimiter that follows a line's indentation.</summary>
        public void UncommentLines()
        {
            string delimiter = editor.Document.Language.LineCommentDelimiter;
            if (String.IsNullOrEmpty(delimiter))
                return;
            ChangeSelectedLines(line =>
            {
                string indent = Indentation(line);
                return line.Substring(indent.Length).StartsWith(delimiter) ? indent + line.Substring(indent.Length + delimiter.Length) : line;
            });
        }

        public void Indent()
        {
            string indent = editor.Document.AutoConvertTabsToSpaces ? new string(' ', editor.Document.TabSize) : "\t";
            ChangeSelectedLines(line => indent + line);
        }

        /// <summary>Removes one tab, or up to a tab's width of spaces, from each line's start.</summary>
        public void Outdent()
        {
            ChangeSelectedLines(line =>
            {
                if (line.StartsWith("\t"))
                    return line.Substring(1);
                int n = 0;
                while (n < line.Length && n < editor.Document.TabSize && line[n] == ' ')
                    n++;
                return line.Substring(n);
            });
        }

        public void TabifySelectedLines()
        {
            ChangeSelectedLines(line => ToTabs(Indentation(line)) + line.Substring(Indentation(line).Length));
        }

        public void UntabifySelectedLines()
        {
            ChangeSelectedLines(line => ToSpaces(Indentation(line)) + line.Substring(Indentation(line).Length));
        }

        public void ConvertSpacesToTabs()
        {
            ChangeSelectedLines(ToTabs);
        }

        public void ConvertTabsToSpaces()
        {
            ChangeSelectedLines(ToSpaces);
        }

        private string ToTabs(string text)
        {
            return ToSpaces(text).Replace(new string(' ', editor.Document.TabSize), "\t");
        }

        private string ToSpaces(string text)
        {
            return text.Replace("\t", new string(' ', editor.Document.TabSize));
        }

        private static string Indentation(string line)
        {
            int n = 0;
            while (n < line.Length && (line[n] == ' ' || line[n] == '\t'))
                n++;
            return line.Substring(0, n);
        }

        /// <summary>
        /// Changes each line that the selection touches (or the caret's line) as one undoable change,
        /// then selects those lines. A selection that ends at a line's start leaves that line out.
        /// </summary>
        private void ChangeSelectedLines(Func<string, string> change)
        {
            Document document = editor.Document;
            int start = editor.SelectionStart, end = start + editor.SelectionLength;
            DocumentLine first = document.LineAt(start), last = document.LineAt(end);
            if (last.Index > first.Index && end == last.StartOffset)
                last = document.Lines[last.Index - 1];
            var lines = new List<string>();
            for (int i = first.Index; i <= last.Index; i++)
                lines.Add(change(document.Lines[i].Text));
            editor.Replace(first.StartOffset, last.EndOffset - first.StartOffset, String.Join("\n", lines.ToArray()), true);
        }
    }

    public class Selection
    {
        private readonly SyntaxEditor editor;

        internal Selection(SyntaxEditor editor)
        {
            this.editor = editor;
        }

        public int StartOffset { get { return editor.SelectionStart; } }
        public int EndOffset { get { return editor.SelectionStart + editor.SelectionLength; } }
        public int Length { get { return editor.SelectionLength; } }

        public void SelectAll()
        {
            editor.SelectAll();
        }
    }

    public class Caret
    {
        private readonly SyntaxEditor editor;

        internal Caret(SyntaxEditor editor)
        {
            this.editor = editor;
        }

        public int Offset
        {
            get { return editor.SelectionStart; }
            set
            {
                editor.Select(Math.Max(0, Math.Min(value, editor.TextLength)), 0);
                editor.ScrollToCaret();
            }
        }

        public DocumentPosition DocumentPosition { get { return editor.Document.OffsetToPosition(Offset); } }
    }

    public class HitTestResult
    {
        internal HitTestResult(SyntaxEditorHitTestTarget target, int offset, DocumentLine line)
        {
            Target = target;
            Offset = offset;
            DocumentLine = line;
        }

        public SyntaxEditorHitTestTarget Target { get; private set; }
        public int Offset { get; private set; }
        public DocumentLine DocumentLine { get; private set; }
        /// <summary>The TextBox has no line selection margin.</summary>
        public Rectangle DisplayLineSelectionMarginBounds { get { return Rectangle.Empty; } }
    }

    public class KeyTypedEventArgs : EventArgs
    {
        public KeyTypedEventArgs(char keyChar)
        {
            KeyChar = keyChar;
        }

        public char KeyChar { get; private set; }
    }

    public class ContextMenuRequestEventArgs : EventArgs
    {
        public ContextMenuRequestEventArgs(bool causedByMouse, Point mouseLocation)
        {
            CausedByMouse = causedByMouse;
            MouseLocation = mouseLocation;
        }

        public bool CausedByMouse { get; private set; }
        public Point MouseLocation { get; private set; }
    }

    public class SelectionEventArgs : EventArgs
    {
    }

    public class EditorViewMouseEventArgs : MouseEventArgs
    {
        public EditorViewMouseEventArgs(HitTestResult hitTestResult, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            HitTestResult = hitTestResult;
        }

        public HitTestResult HitTestResult { get; private set; }
        public string ToolTipText { get; set; }
    }

    /// <summary>IntelliPrompt popups; the stand-in shows none, so none is ever open.</summary>
    public class IntelliPrompt
    {
        public IntelliPrompt()
        {
            CodeSnippets = new IntelliPromptPopup();
            ParameterInfo = MemberList = SmartTag = CodeSnippets;
        }

        public IntelliPromptPopup CodeSnippets { get; private set; }
        public IntelliPromptPopup ParameterInfo { get; private set; }
        public IntelliPromptPopup MemberList { get; private set; }
        public IntelliPromptPopup SmartTag { get; private set; }

        /// <summary>Escapes the characters that IntelliPrompt markup reads as tags or entities.</summary>
        public static string EscapeMarkupText(string text)
        {
            return text == null ? null : text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }

    public class IntelliPromptPopup
    {
        public bool IsActive { get { return false; } }
        public bool Visible { get { return false; } }
    }

    /// <summary>The background parser of the .NET add-on; the stand-in parses nothing.</summary>
    public static class SemanticParserService
    {
        public static bool IsRunning { get; private set; }

        public static void Start()
        {
            IsRunning = true;
        }

        public static void Stop()
        {
            IsRunning = false;
        }
    }

    public class PrintSettings
    {
        public string DocumentTitle { get; set; }
    }

    public interface ISyntaxEditorRenderer
    {
        BackgroundFill TextAreaBackgroundFill { get; }
    }

    /// <summary>Colours and borders of the editor parts; only the text-area fill is shown.</summary>
    public class VisualStudio2005SyntaxEditorRenderer : ISyntaxEditorRenderer
    {
        public BackgroundFill TextAreaBackgroundFill { get; set; }
        public BackgroundFill SelectionMarginBackgroundFill { get; set; }
        public BackgroundFill SelectionMarginDisabledBackgroundFill { get; set; }
        public BackgroundFill IndicatorMarginBackgroundFill { get; set; }
        public BackgroundFill ScrollBarBlockBackgroundFill { get; set; }
        public BackgroundFill LineNumberMarginBackgroundFill { get; set; }
        public Border Border { get; set; }
        public Color CurrentLineHighlightBorderColor { get; set; }
        public Color CurrentLineHighlightBackColor { get; set; }
    }
}

namespace ActiproSoftware.Drawing
{
    public enum SimpleBorderStyle { None, Solid }

    public abstract class BackgroundFill
    {
    }

    public class SolidColorBackgroundFill : BackgroundFill
    {
        public SolidColorBackgroundFill(Color color)
        {
            Color = color;
        }

        public Color Color { get; private set; }
    }

    public abstract class Border
    {
    }

    public class SimpleBorder : Border
    {
        public SimpleBorder(SimpleBorderStyle style, Color color)
        {
            Style = style;
            Color = color;
        }

        public SimpleBorderStyle Style { get; private set; }
        public Color Color { get; private set; }
    }
}

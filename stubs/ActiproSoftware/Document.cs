// Stand-in for Actipro SyntaxEditor's document model (Document, lines, line and span indicators,
// tokens, undo/redo, outlining): plain text held in a string, lines split on '\n'.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ActiproSoftware.SyntaxEditor
{
    public enum LineTerminator { CarriageReturnNewline, Newline }

    /// <summary>Holds the text, its lines, indicators and undo history; shown by a SyntaxEditor.</summary>
    public class Document
    {
        private string text = String.Empty;
        private readonly List<DocumentLine> lines = new List<DocumentLine>();
        private readonly Stack<TextChange> undo = new Stack<TextChange>(), redo = new Stack<TextChange>();
        private SyntaxLanguage language = SyntaxLanguage.PlainText;

        internal event EventHandler TextChanged;

        public Document()
        {
            Lines = new DocumentLineCollection(lines);
            LineIndicators = new LineIndicatorCollection(this, null);
            SpanIndicatorLayers = new SpanIndicatorLayerCollection();
            Tokens = new TokenCollection(this);
            UndoRedo = new UndoRedoState(this);
            Outlining = new OutliningManager();
            TabSize = 4;
            SplitLines(0, 0, text);
        }

        public bool ReadOnly { get; set; }
        /// <summary>
        /// Only stored here, and nothing in this stub reads it; in Actipro SyntaxEditor this flag
        /// turns on or off the lexical parsing that produces the document's tokens.
        /// </summary>
        public bool LexicalParsingEnabled { get; set; }
        /// <summary>
        /// Only stored here, with no effect; in Actipro SyntaxEditor it turns on or off the
        /// language's semantic parsing of the document.
        /// </summary>
        public bool SemanticParsingEnabled { get; set; }
        public bool AutoCaseCorrectEnabled { get; set; }
        /// <summary>
        /// Only stored here; this stub marks no modified lines, while Actipro SyntaxEditor uses
        /// this flag to show which lines were changed.
        /// </summary>
        public bool LineModificationMarkingEnabled { get; set; }
        public bool AutoConvertTabsToSpaces { get; set; }
        public int TabSize { get; set; }
        public object LanguageData { get; set; }
        public string HeaderText { get; set; }
        public string FooterText { get; set; }
        public bool Modified { get; set; }
        public DocumentLineCollection Lines { get; private set; }
        public LineIndicatorCollection LineIndicators { get; private set; }
        public SpanIndicatorLayerCollection SpanIndicatorLayers { get; private set; }
        public TokenCollection Tokens { get; private set; }
        public UndoRedoState UndoRedo { get; private set; }
        public OutliningManager Outlining { get; private set; }
        public bool HasContent { get { return text.Length > 0; } }
        public int Length { get { return text.Length; } }

        public SyntaxLanguage Language
        {
            get { return language; }
            set { language = value ?? SyntaxLanguage.PlainText; }
        }

        /// <summary>Setting the text loads it: the undo history is cleared and Modified is reset.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                lines.Clear();
                ReplaceText(0, text.Length, value ?? String.Empty, false);
                undo.Clear();
                redo.Clear();
                Modified = false;
            }
        }

        public void AppendText(string value)
        {
            ReplaceText(text.Length, 0, value, false);
        }

        public string GetText(LineTerminator terminator)
        {
            string t = text.Replace("\r\n", "\n");
            return terminator == LineTerminator.Newline ? t : t.Replace("\n", "\r\n");
        }

        public void SaveFile(string path, LineTerminator terminator)
        {
            SaveFile(path, Encoding.UTF8, terminator);
        }

        public void SaveFile(string path, Encoding encoding, LineTerminator terminator)
        {
            File.WriteAllText(path, GetText(terminator), encoding);
            Modified = false;
        }

        public int PositionToOffset(DocumentPosition position)
        {
            DocumentLine line = lines[Math.Max(0, Math.Min(position.Line, lines.Count - 1))];
            return line.StartOffset + Math.Min(position.Character, line.Length);
        }

        public DocumentPosition OffsetToPosition(int offset)
        {
            DocumentLine line = LineAt(offset);
            return new DocumentPosition(line.Index, offset - line.StartOffset);
        }

        internal DocumentLine LineAt(int offset)
        {
            int i = lines.Count - 1;
            while (i > 0 && lines[i].StartOffset > offset)
                i--;
            return lines[i];
        }

        /// <summary>Removes trailing spaces and tabs from every line, as one undoable change.</summary>
        public void TrimTrailingWhitespace()
        {
            string[] parts = text.Split('\n');
            for (int i = 0; i < parts.Length; i++)
            {
                bool cr = parts[i].EndsWith("\r");
                parts[i] = parts[i].TrimEnd('\r').TrimEnd(' ', '\t') + (cr ? "\r" : "");
            }
            ReplaceText(0, text.Length, String.Join("\n", parts), true);
        }

        /// <summary>
        /// The one place where the text changes. Lines before and after the changed range keep their
        /// objects (and so their tags and indicators); the lines in between are new.
        /// </summary>
        internal void ReplaceText(int offset, int length, string value, bool undoable)
        {
            string removed = text.Substring(offset, length);
            if (removed == value && lines.Count > 0)
                return;
            text = text.Substring(0, offset) + value + text.Substring(offset + length);
            if (undoable)
            {
                undo.Push(new TextChange(offset, removed, value));
                redo.Clear();
            }
            Modified = true;
            SplitLines(offset, length, value);
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        private void SplitLines(int offset, int length, string value)
        {
            string[] parts = text.Split('\n');
            int first = 0, start = 0;
            while (first < lines.Count - 1 && lines[first + 1].StartOffset <= offset)
                first++;
            int keepAfter = lines.Count == 0 ? 0 : lines.Count - 1 - LineAtOld(offset + length);
            var next = new List<DocumentLine>();
            for (int i = 0; i < parts.Length; i++)
            {
                DocumentLine line;
                if (i <= first && first < lines.Count)
                    line = lines[i];
                else if (i >= parts.Length - keepAfter)
                    line = lines[lines.Count - (parts.Length - i)];
                else
                    line = new DocumentLine(this);
                line.Index = i;
                line.StartOffset = start;
                line.Text = parts[i].TrimEnd('\r');
                start += parts[i].Length + 1;
                next.Add(line);
            }
            lines.Clear();
            lines.AddRange(next);
        }

        private int LineAtOld(int offset)
        {
            int i = lines.Count - 1;
            while (i > 0 && lines[i].StartOffset > offset)
                i--;
            return i;
        }

        internal int Undo(Stack<TextChange> from, Stack<TextChange> to)
        {
            TextChange c = from.Pop();
            ReplaceText(c.Offset, c.Inserted.Length, c.Removed, false);
            to.Push(new TextChange(c.Offset, c.Inserted, c.Removed));
            return c.Offset + c.Removed.Length;
        }

        internal Stack<TextChange> UndoStack { get { return undo; } }
        internal Stack<TextChange> RedoStack { get { return redo; } }
    }

    internal class TextChange
    {
        public readonly int Offset;
        public readonly string Removed, Inserted;

        public TextChange(int offset, string removed, string inserted)
        {
            Offset = offset;
            Removed = removed;
            Inserted = inserted;
        }
    }

    /// <summary>Undo and redo of the document's changes.</summary>
    public class UndoRedoState
    {
        private readonly Document document;

        internal UndoRedoState(Document document)
        {
            this.document = document;
        }

        internal event EventHandler<CaretEventArgs> Done;

        public bool CanUndo { get { return document.UndoStack.Count > 0; } }
        public bool CanRedo { get { return document.RedoStack.Count > 0; } }

        public void Undo()
        {
            if (CanUndo)
                Moved(document.Undo(document.UndoStack, document.RedoStack));
        }

        public void Redo()
        {
            if (CanRedo)
                Moved(document.Undo(document.RedoStack, document.UndoStack));
        }

        private void Moved(int offset)
        {
            if (Done != null)
                Done(this, new CaretEventArgs(offset));
        }
    }

    internal class CaretEventArgs : EventArgs
    {
        public readonly int Offset;

        public CaretEventArgs(int offset)
        {
            Offset = offset;
        }
    }

    public struct DocumentPosition
    {
        public DocumentPosition(int line, int character) : this()
        {
            Line = line;
            Character = character;
        }

        public int Line { get; private set; }
        public int Character { get; private set; }
    }

    public struct TextRange
    {
        public TextRange(int startOffset, int endOffset) : this()
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
    }

    public class DocumentLine
    {
        internal DocumentLine(Document document)
        {
            LineIndicators = new LineIndicatorCollection(document, this);
        }

        public int Index { get; internal set; }
        public int StartOffset { get; internal set; }
        public string Text { get; internal set; }
        public int Length { get { return Text.Length; } }
        public int EndOffset { get { return StartOffset + Length; } }
        public object Tag { get; set; }
        public LineIndicatorCollection LineIndicators { get; private set; }
        internal readonly List<LineIndicator> Indicators = new List<LineIndicator>();
    }

    public class DocumentLineCollection : IEnumerable
    {
        private readonly List<DocumentLine> lines;

        internal DocumentLineCollection(List<DocumentLine> lines)
        {
            this.lines = lines;
        }

        public int Count { get { return lines.Count; } }
        public DocumentLine this[int index] { get { return lines[index]; } }

        public IEnumerator GetEnumerator()
        {
            return lines.GetEnumerator();
        }
    }

    public class LineIndicator
    {
        public LineIndicator(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class BookmarkLineIndicator : LineIndicator
    {
        public const string DefaultName = "Bookmark";

        public BookmarkLineIndicator() : base(DefaultName)
        {
        }
    }

    /// <summary>The indicators of one line, or (with no line) of the whole document.</summary>
    public class LineIndicatorCollection
    {
        private readonly Document document;
        private readonly DocumentLine line;

        internal LineIndicatorCollection(Document document, DocumentLine line)
        {
            this.document = document;
            this.line = line;
        }

        private IEnumerable<DocumentLine> Lines
        {
            get
            {
                if (line != null)
                    return new[] { line };
                var all = new List<DocumentLine>();
                foreach (DocumentLine l in document.Lines)
                    all.Add(l);
                return all;
            }
        }

        public bool Contains(string name)
        {
            foreach (DocumentLine l in Lines)
                if (l.Indicators.Exists(i => i.Name == name))
                    return true;
            return false;
        }

        public void Clear(string name)
        {
            foreach (DocumentLine l in Lines)
                l.Indicators.RemoveAll(i => i.Name == name);
        }

        public void Add(LineIndicator indicator)
        {
            line.Indicators.Add(indicator);
        }

        public void Add(LineIndicator indicator, int lineIndex)
        {
            document.Lines[lineIndex].Indicators.Add(indicator);
        }
    }

    public class SpanIndicator
    {
        public SpanIndicator(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public object Tag { get; set; }
    }

    public class CompilerErrorSpanIndicator : SpanIndicator
    {
        public const string DefaultName = "CompilerError";

        public CompilerErrorSpanIndicator() : base(DefaultName)
        {
        }
    }

    /// <summary>Span indicators of one kind, each over a text range.</summary>
    public class SpanIndicatorLayer
    {
        private readonly List<KeyValuePair<SpanIndicator, TextRange>> spans = new List<KeyValuePair<SpanIndicator, TextRange>>();

        public SpanIndicatorLayer(string key, int displayPriority)
        {
            Key = key;
            DisplayPriority = displayPriority;
        }

        public string Key { get; private set; }
        public int DisplayPriority { get; private set; }
        public int Count { get { return spans.Count; } }
        public SpanIndicator this[int index] { get { return spans[index].Key; } }

        public TextRange GetRange(int index)
        {
            return spans[index].Value;
        }

        public void Add(SpanIndicator indicator, TextRange range)
        {
            spans.Add(new KeyValuePair<SpanIndicator, TextRange>(indicator, range));
        }

        public bool OverlapsWith(TextRange range)
        {
            return spans.Exists(s => s.Value.StartOffset < range.EndOffset && range.StartOffset < s.Value.EndOffset);
        }

        /// <summary>The index of the indicator whose range holds the offset, or -1.</summary>
        public int IndexOf(int offset)
        {
            return spans.FindIndex(s => s.Value.StartOffset <= offset && offset < s.Value.EndOffset);
        }

        public void Clear()
        {
            spans.Clear();
        }
    }

    public class SpanIndicatorLayerCollection
    {
        private readonly List<SpanIndicatorLayer> layers = new List<SpanIndicatorLayer>();

        /// <summary>Null when no layer has the key.</summary>
        public SpanIndicatorLayer this[string key] { get { return layers.Find(l => l.Key == key); } }

        public void Add(SpanIndicatorLayer layer)
        {
            layers.Add(layer);
        }
    }

    /// <summary>
    /// A token is a run of word characters, a run of white space, or one other character; past the
    /// text, the document end.
    /// </summary>
    public class Token
    {
        internal Token(SyntaxLanguage language, int start, int end, bool documentEnd)
        {
            Language = language;
            StartOffset = start;
            EndOffset = end;
            IsDocumentEnd = documentEnd;
        }

        public SyntaxLanguage Language { get; private set; }
        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public bool IsDocumentEnd { get; private set; }
    }

    public class TokenCollection
    {
        private readonly Document document;

        internal TokenCollection(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// Tokens here come only from character classes (word characters, spaces and tabs, anything
        /// else) and ignore the Language except to tag the token, unlike Actipro SyntaxEditor,
        /// where tokens come from the lexical parse made by the document's language. For example,
        /// in "ab cd" offset 1 gives the token 0 to 2, offset 2 gives the space token 2 to 3, and
        /// offset 5 or more gives a document-end token.
        /// </summary>
        public Token GetTokenAtOffset(int offset)
        {
            string t = document.Text;
            if (offset >= t.Length)
                return new Token(document.Language, t.Length, t.Length, true);
            Func<char, int> kind = c => Char.IsLetterOrDigit(c) || c == '_' ? 0 : (c == ' ' || c == '\t' ? 1 : 2);
            int k = kind(t[offset]), start = offset, end = offset + 1;
            if (k < 2)
            {
                while (start > 0 && kind(t[start - 1]) == k)
                    start--;
                while (end < t.Length && kind(t[end]) == k)
                    end++;
            }
            return new Token(document.Language, start, end, false);
        }
    }

    public enum OutliningMode { None, Manual, Automatic }

    /// <summary>
    /// Outlining state. The stand-in builds no outlining nodes (a TextBox cannot fold text), so the
    /// root node stays empty.
    /// </summary>
    public class OutliningManager
    {
        public OutliningManager()
        {
            Mode = OutliningMode.Automatic;
            RootNode = new OutliningNode(0, Int32.MaxValue);
        }

        public OutliningMode Mode { get; set; }
        public OutliningNode RootNode { get; private set; }

        public void Clear()
        {
            RootNode.Children.Clear();
        }
    }

    public class OutliningNode
    {
        internal readonly List<OutliningNode> Children = new List<OutliningNode>();

        internal OutliningNode(int start, int end)
        {
            StartOffset = start;
            EndOffset = end;
            Expanded = true;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public bool Expanded { get; set; }
        public int Count { get { return Children.Count; } }
        public OutliningNode this[int index] { get { return Children[index]; } }

        /// <summary>The deepest descendant that holds the offset, or null.</summary>
        public OutliningNode FindNodeRecursive(int offset)
        {
            foreach (OutliningNode child in Children)
            {
                if (child.StartOffset <= offset && offset < child.EndOffset)
                    return child.FindNodeRecursive(offset) ?? child;
            }
            return null;
        }

        public void CollapseDescendants()
        {
            SetExpanded(false);
        }

        public void ExpandDescendants()
        {
            SetExpanded(true);
        }

        private void SetExpanded(bool value)
        {
            foreach (OutliningNode child in Children)
            {
                child.Expanded = value;
                child.SetExpanded(value);
            }
        }
    }
}

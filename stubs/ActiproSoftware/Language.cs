// Stand-in for Actipro SyntaxEditor's languages (SyntaxLanguage, highlighting styles, triggers,
// auto-replace) and its .NET Languages add-on (C# and VB languages, DotNetProjectResolver).
// No lexer or IntelliPrompt engine: a language is its key, comment delimiter, colours and triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace ActiproSoftware.SyntaxEditor
{
    public interface ILexicalState
    {
        string Key { get; }
        ILexicalState LexicalStateTransitionLexicalState { get; }
    }

    internal class LexicalState : ILexicalState
    {
        public LexicalState(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
        public ILexicalState LexicalStateTransitionLexicalState { get { return null; } }
    }

    public class HighlightingStyle
    {
        public HighlightingStyle(string key, Color foreColor)
        {
            Key = key;
            ForeColor = foreColor;
        }

        public string Key { get; private set; }
        public Color ForeColor { get; set; }
    }

    public class SyntaxLanguage
    {
        internal static readonly SyntaxLanguage PlainText = new SyntaxLanguage("PlainText", null, new HighlightingStyle("DefaultStyle", Color.Black));
        private readonly LexicalState defaultState = new LexicalState("DefaultState");

        protected SyntaxLanguage(string key, string lineCommentDelimiter, params HighlightingStyle[] styles)
        {
            Key = key;
            LineCommentDelimiter = lineCommentDelimiter;
            HighlightingStyles = new List<HighlightingStyle>(styles);
            Triggers = new TriggerCollection();
        }

        public string Key { get; private set; }
        public string LineCommentDelimiter { get; private set; }
        public bool IsUpdating { get; set; }
        public IList<HighlightingStyle> HighlightingStyles { get; private set; }
        public TriggerCollection Triggers { get; private set; }
        public ILexicalState DefaultLexicalState { get { return defaultState; } }
        /// <summary>
        /// Only the single default state is listed here, whereas a real SyntaxEditor language lists
        /// every lexical state that its lexer defines, such as states for comments and strings.
        /// </summary>
        public IEnumerable<ILexicalState> LexicalStates { get { return new ILexicalState[] { defaultState }; } }
    }

    public class Trigger
    {
        protected Trigger(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>Fires the editor's auto-replace when one of its characters is typed.</summary>
    public class AutoReplaceTrigger : Trigger
    {
        public AutoReplaceTrigger(string key, CharClass characters) : base(key)
        {
            Characters = characters;
            ValidLexicalStates = new List<ILexicalState>();
        }

        public CharClass Characters { get; private set; }
        public bool AllowGlobalLookup { get; set; }
        public IList<ILexicalState> ValidLexicalStates { get; private set; }
    }

    public class CharClass
    {
        private readonly List<char> chars = new List<char>();

        public void Add(char c)
        {
            chars.Add(c);
        }

        public bool Contains(char c)
        {
            return chars.Contains(c);
        }
    }

    public class TriggerCollection : IEnumerable
    {
        private readonly List<Trigger> triggers = new List<Trigger>();

        public Trigger this[string key] { get { return triggers.Find(t => t.Key == key); } }

        public bool Contains(string key)
        {
            return this[key] != null;
        }

        public void Add(Trigger trigger)
        {
            triggers.Add(trigger);
        }

        public void Remove(Trigger trigger)
        {
            triggers.Remove(trigger);
        }

        public IEnumerator GetEnumerator()
        {
            return triggers.GetEnumerator();
        }
    }

    public class AutoReplaceEntry
    {
        public AutoReplaceEntry(string text, string replaceText)
        {
            Text = text;
            ReplaceText = replaceText;
        }

        public string Text { get; private set; }
        public string ReplaceText { get; private set; }
    }

    public class AutoReplaceEntryCollection : List<AutoReplaceEntry>
    {
    }
}

namespace ActiproSoftware.SyntaxEditor.Addons.DotNet.Dom
{
    /// <summary>Base of the C# and VB languages.</summary>
    public abstract class DotNetSyntaxLanguage : SyntaxLanguage
    {
        protected DotNetSyntaxLanguage(string key, string lineCommentDelimiter)
            : base(key, lineCommentDelimiter,
                new HighlightingStyle("DefaultStyle", Color.Black),
                new HighlightingStyle("ReservedWordStyle", Color.Blue),
                new HighlightingStyle("CommentStyle", Color.Green),
                new HighlightingStyle("StringStyle", Color.Maroon),
                new HighlightingStyle("CharacterStyle", Color.Maroon),
                new HighlightingStyle("NumberStyle", Color.Black))
        {
        }
    }

    /// <summary>
    /// Collects the assemblies that IntelliPrompt would read; the stand-in has no IntelliPrompt and
    /// keeps no cache.
    /// </summary>
    public class DotNetProjectResolver : IDisposable
    {
        private readonly List<string> references = new List<string>();

        public string CachePath { get; set; }

        public void AddExternalReferenceForMSCorLib()
        {
            references.Add(typeof(object).Assembly.Location);
        }

        public void AddExternalReferenceForSystemAssembly(string assemblyName)
        {
            references.Add(assemblyName);
        }

        public void AddExternalReference(string path)
        {
            references.Add(path);
        }

        /// <summary>
        /// PruneCache does nothing here and CachePath is never read, whereas the .NET add-on keeps
        /// parsed assembly data under CachePath and this call removes stale entries from that
        /// cache.
        /// </summary>
        public void PruneCache()
        {
        }

        public void Dispose()
        {
            references.Clear();
        }
    }
}

namespace ActiproSoftware.SyntaxEditor.Addons.CSharp
{
    public class CSharpSyntaxLanguage : Addons.DotNet.Dom.DotNetSyntaxLanguage
    {
        public CSharpSyntaxLanguage() : base("C#", "//")
        {
        }
    }
}

namespace ActiproSoftware.SyntaxEditor.Addons.VB
{
    public class VBSyntaxLanguage : Addons.DotNet.Dom.DotNetSyntaxLanguage
    {
        public VBSyntaxLanguage() : base("VB", "'")
        {
        }
    }
}

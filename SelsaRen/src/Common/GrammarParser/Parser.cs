using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SelsaRen.Common.GrammarParser
{
    /// <summary>
    /// Turns a T-SQL script into the XML parse tree ("sticks") that the SqlScript classes read.
    /// <para>The root element holds one <c>batch</c> element per batch (split at GO); each element carries
    /// <c>text</c> (the exact source slice), <c>pos</c> (offset from the start of the script), <c>line</c> and
    /// <c>col</c> (both 1-based). Comments become <c>comment</c> elements, input that cannot be parsed becomes
    /// <c>error</c> elements. Tokenising and parsing are done by ScriptDom; only the shapes the statements read
    /// are emitted, and empty optional parts are left out.</para>
    /// </summary>
    public sealed partial class Parser
    {
        private readonly string src;
        private readonly XmlDocument doc = new XmlDocument();
        private readonly List<int> lineStarts = new List<int> { 0 };

        /// <summary>
        /// Offset of the parsed piece in the script; fragment and token offsets are relative to it.
        /// </summary>
        private int pieceOffset;
        private IList<TSqlParserToken> toks;

        private static readonly HashSet<string> statementWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "EXEC", "EXECUTE", "DECLARE", "SET", "IF", "WHILE", "BEGIN",
            "CREATE", "ALTER", "DROP", "PRINT", "RAISERROR", "USE", "GOTO", "RETURN", "WAITFOR", "OPEN", "FETCH", "CLOSE",
            "DEALLOCATE", "COMMIT", "ROLLBACK", "DBCC", "TRUNCATE"
        };

        private Parser(string script)
        {
            src = script;
            for (int i = 0; i < src.Length; i++)
                if (src[i] == '\n')
                    lineStarts.Add(i + 1);
        }

        /// <summary>
        /// Parses the script; the document element is the script's stick.
        /// </summary>
        public static XmlDocument Parse(string script)
        {
            var parser = new Parser(script ?? "");
            parser.Run();
            return parser.doc;
        }

        private void Run()
        {
            var root = doc.CreateElement("script");
            doc.AppendChild(root);
            SetPosition(root, 0, src.Length);
            IList<ParseError> errors;
            var tokens = new TSql160Parser(true).GetTokenStream(new StringReader(src), out errors);
            int batchStart = -1, batchEnd = 0;
            var comments = new List<TSqlParserToken>();
            foreach (var t in tokens)
            {
                if (t.TokenType == TSqlTokenType.Go)
                {
                    if (batchStart >= 0)
                        Batch(root, batchStart, batchEnd);
                    batchStart = -1;
                    continue;
                }
                if (t.TokenType == TSqlTokenType.WhiteSpace || t.TokenType == TSqlTokenType.EndOfFile)
                    continue;
                if (t.TokenType == TSqlTokenType.SingleLineComment || t.TokenType == TSqlTokenType.MultilineComment)
                    comments.Add(t);
                if (batchStart < 0)
                    batchStart = t.Offset;
                batchEnd = t.Offset + t.Text.Length;
            }
            // Text the tokenizer gave up on (an open quote, say) still belongs to the last batch.
            if (src.TrimEnd().Length > batchEnd)
            {
                if (batchStart < 0)
                    batchStart = batchEnd + (src.Length - batchEnd - src.Substring(batchEnd).TrimStart().Length);
                batchEnd = src.TrimEnd().Length;
            }
            if (batchStart >= 0)
                Batch(root, batchStart, batchEnd);
            foreach (var c in comments)
            {
                var host = root;
                for (bool deeper = true; deeper;)
                {
                    deeper = false;
                    foreach (XmlElement child in host.ChildNodes)
                    {
                        int pos = int.Parse(child.GetAttribute("pos"));
                        if (pos <= c.Offset && c.Offset + c.Text.Length <= pos + child.GetAttribute("text").Length)
                        {
                            host = child;
                            deeper = true;
                            break;
                        }
                    }
                }
                var el = doc.CreateElement("comment");
                el.SetAttribute("kind", c.TokenType == TSqlTokenType.SingleLineComment ? "line" : "block");
                SetPosition(el, c.Offset, c.Offset + c.Text.Length);
                host.InsertBefore(el, host.ChildNodes.Cast<XmlElement>().FirstOrDefault(x => int.Parse(x.GetAttribute("pos")) > c.Offset));
            }
        }

        private void Batch(XmlElement root, int start, int end)
        {
            var batch = doc.CreateElement("batch");
            root.AppendChild(batch);
            SetPosition(batch, start, end);
            ParseRange(batch, start, end);
        }

        /// <summary>
        /// Parses [start, end) of the script into statements under the batch. When neither the current nor the
        /// older grammar accepts it, the statement around the first error becomes an error element and the text
        /// before and after it is parsed again.
        /// </summary>
        private void ParseRange(XmlElement batch, int start, int end)
        {
            string text = src.Substring(start, end - start);
            if (text.Trim() == "")
                return;
            IList<ParseError> firstErrors = null;
            foreach (TSqlParser parser in new TSqlParser[] { new TSql160Parser(true), new TSql100Parser(true) })
            {
                IList<ParseError> errors;
                var script = parser.Parse(new StringReader(text), out errors) as TSqlScript;
                if (errors.Count == 0 && script != null)
                {
                    pieceOffset = start;
                    toks = script.ScriptTokenStream;
                    foreach (var b in script.Batches)
                        foreach (var st in b.Statements)
                            WalkStatement(batch, st, b);
                    return;
                }
                firstErrors = firstErrors ?? errors;
            }

            IList<ParseError> tokenErrors;
            var bounds = new List<int>();
            int depth = 0;
            foreach (var t in new TSql160Parser(true).GetTokenStream(new StringReader(text), out tokenErrors))
            {
                if (t.TokenType == TSqlTokenType.LeftParenthesis) depth++;
                if (t.TokenType == TSqlTokenType.RightParenthesis) depth--;
                if (depth == 0 && t.TokenType == TSqlTokenType.Semicolon) bounds.Add(start + t.Offset + 1);
                if (depth == 0 && statementWords.Contains(t.Text)) bounds.Add(start + t.Offset);
            }
            int at = start + Math.Max(0, Math.Min(firstErrors[0].Offset, text.Length));
            int prev = bounds.Where(x => x <= at).DefaultIfEmpty(start).Max();
            int next = bounds.Where(x => x > Math.Max(at, prev)).DefaultIfEmpty(end).Min();
            if (prev > start)
                ParseRange(batch, start, prev);
            string bad = src.Substring(prev, next - prev);
            int lead = bad.Length - bad.TrimStart().Length;
            if (bad.Trim() != "")
            {
                var el = doc.CreateElement("error");
                el.SetAttribute("message", firstErrors[0].Message);
                batch.AppendChild(el);
                SetPosition(el, prev + lead, prev + bad.TrimEnd().Length);
            }
            if (next < end)
                ParseRange(batch, next, end);
        }

        /// <summary>
        /// A statement whose tree cannot be made becomes an error element, so that the rest of the script is kept.
        /// </summary>
        private void WalkStatement(XmlElement batch, TSqlStatement statement, TSqlBatch owner)
        {
            int count = batch.ChildNodes.Count;
            try
            {
                Walk(batch, statement, owner);
            }
            catch (Exception e)
            {
                while (batch.ChildNodes.Count > count)
                    batch.RemoveChild(batch.LastChild);
                Add(batch, "error", statement).SetAttribute("message", e.Message);
            }
        }

        private void SetPosition(XmlElement el, int start, int end)
        {
            int line = lineStarts.BinarySearch(start);
            if (line < 0)
                line = ~line - 1;
            el.SetAttribute("text", src.Substring(start, end - start));
            el.SetAttribute("pos", start.ToString());
            el.SetAttribute("line", (line + 1).ToString());
            el.SetAttribute("col", (start - lineStarts[line] + 1).ToString());
        }

        /// <summary>
        /// Adds an element over [start, end) of the parsed piece.
        /// </summary>
        private XmlElement Add(XmlElement parent, string name, int start, int end)
        {
            var el = doc.CreateElement(name);
            parent.AppendChild(el);
            SetPosition(el, pieceOffset + start, pieceOffset + Math.Max(start, end));
            return el;
        }

        private XmlElement Add(XmlElement parent, string name, TSqlFragment from, TSqlFragment to = null)
        {
            return Add(parent, name, from.StartOffset, End(to ?? from));
        }

        private static int End(TSqlFragment f)
        {
            return f.StartOffset + f.FragmentLength;
        }

        private int TokenEnd(int i)
        {
            return toks[i].Offset + toks[i].Text.Length;
        }

        private XmlElement Token(XmlElement parent, string name, int i)
        {
            return Add(parent, name, toks[i].Offset, TokenEnd(i));
        }

        /// <summary>
        /// Index of the next (step 1) or previous (step -1) token that is neither white space nor a comment.
        /// </summary>
        private int Skip(int i, int step)
        {
            for (i += step; i > 0 && i < toks.Count - 1; i += step)
            {
                var type = toks[i].TokenType;
                if (type != TSqlTokenType.WhiteSpace && type != TSqlTokenType.SingleLineComment && type != TSqlTokenType.MultilineComment)
                    break;
            }
            return i;
        }

        /// <summary>
        /// First token of the fragment whose text is one of the words, or -1.
        /// </summary>
        private int FindToken(TSqlFragment f, params string[] words)
        {
            for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++)
                if (words.Contains(toks[i].Text, StringComparer.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>
        /// A name as written (<paramref name="el"/>, usually object_name) with one object_name_base per part.
        /// </summary>
        private XmlElement Name(XmlElement parent, string el, TSqlFragment name, IEnumerable<Identifier> parts)
        {
            if (name == null)
                return null;
            var e = Add(parent, el, name);
            foreach (var id in parts.Where(x => x != null))
                Add(e, "object_name_base", id);
            return e;
        }

        private XmlElement Name(XmlElement parent, string el, MultiPartIdentifier name)
        {
            return Name(parent, el, name, name?.Identifiers ?? new List<Identifier>());
        }

        private XmlElement Name(XmlElement parent, string el, Identifier name)
        {
            return Name(parent, el, name, new[] { name });
        }

        private static readonly Dictionary<Type, PropertyInfo[]> childProperties = new Dictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Walks every child fragment of f in source order.
        /// </summary>
        private void Kids(XmlElement parent, TSqlFragment f)
        {
            PropertyInfo[] props;
            lock (childProperties)
                if (!childProperties.TryGetValue(f.GetType(), out props))
                    childProperties[f.GetType()] = props = f.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(TSqlFragment)
                            && (typeof(TSqlFragment).IsAssignableFrom(p.PropertyType)
                                || (p.PropertyType.IsGenericType && typeof(TSqlFragment).IsAssignableFrom(p.PropertyType.GetGenericArguments()[0])))).ToArray();
            var kids = new List<TSqlFragment>();
            foreach (var p in props)
            {
                var value = p.GetValue(f);
                if (value is TSqlFragment)
                    kids.Add((TSqlFragment)value);
                else if (value is IEnumerable)
                    kids.AddRange(((IEnumerable)value).OfType<TSqlFragment>());
            }
            foreach (var k in kids.OrderBy(k => k.StartOffset))
                Walk(parent, k, f);
        }

        /// <summary>
        /// A search condition (WHERE, HAVING, IF, WHILE, JOIN ... ON, MERGE ... ON).
        /// </summary>
        private void Condition(XmlElement parent, BooleanExpression condition, TSqlFragment owner)
        {
            if (condition != null)
                Walk(Add(parent, "all_search_condition", condition), condition, owner);
        }

        /// <summary>
        /// The statements of a module (procedure, function, trigger, view) under a module_body element.
        /// </summary>
        private void Body(XmlElement parent, TSqlFragment body)
        {
            var list = body as StatementList;
            if (body == null || (list != null && list.Statements.Count == 0))
                return;
            var e = body.StartOffset < 0 ? Add(parent, "module_body", list.Statements[0], list.Statements.Last()) : Add(parent, "module_body", body);
            if (list != null)
                Kids(e, body);
            else
                Walk(e, body, null);
        }
    }
}

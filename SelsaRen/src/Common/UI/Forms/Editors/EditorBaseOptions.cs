/*
 * Holds editor settings that are saved as XML: tab handling, bracket highlighting, IntelliPrompt,
 * font and auto-replace entries. The font lives in two linked fields, a Font object and its string
 * form, and each getter fills one from the other on demand so only the string is serialized.
 * Auto-replace pairs are serialized through the AutoReplaceValues array and validated again when
 * read back.
 */
using System;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SelsaRen.Common.UI.Forms.Editors
{
	[Serializable]
	public class EditorBaseOptions
	{
		public const int MinTabSize = 1;
		public const int MaxTabSize = 16;

		private string editorFont = string.Empty;
		private const int DefaultTabSize = 4;
		private static Font defaultEditorFont;

		private Font font;
		private bool autoConvertTabsToSpaces;
		private bool bracketHighlighting;
		private int tabSize;
		private readonly AutoReplaceEntries autoReplaceEntries = new AutoReplaceEntries();
		private bool enableAutoReplace;
	    private bool intelliPromptEnabled;

		public EditorBaseOptions()
		{
			Reset();
		}

		/// <summary>
		/// Copies each setting from another instance. The auto-replace pairs pass through the
		/// Values array, so they land in this instance's own map rather than a shared one.
		/// </summary>
		internal void Init(EditorBaseOptions o)
		{
			autoConvertTabsToSpaces = o.autoConvertTabsToSpaces;
			bracketHighlighting = o.bracketHighlighting;
			tabSize = o.tabSize;
			enableAutoReplace = o.enableAutoReplace;
		    intelliPromptEnabled = o.intelliPromptEnabled;
			editorFont = o.editorFont;
			font = o.font;
			AutoReplaceValues = o.AutoReplaceValues;
		}

		/// <summary>
		/// Leaves the auto-replace entries as they are; only the flags, tab size and font return to
		/// defaults.
		/// </summary>
		public void Reset()
		{
			autoConvertTabsToSpaces = false;
			bracketHighlighting = false;
			enableAutoReplace = false;
		    intelliPromptEnabled = true;
			tabSize = DefaultTabSize;
			editorFont = string.Empty;
			font = null;
		}

		[DefaultValue(false)]
		public bool AutoConvertTabsToSpaces
		{
			get { return autoConvertTabsToSpaces; }
			set { autoConvertTabsToSpaces = value; }
		}

		[DefaultValue(false)]
		public bool BracketHighlighting
		{
			get { return bracketHighlighting; }
			set { bracketHighlighting = value; }
		}

        [DefaultValue(true)]
        public bool IntelliPropmtEnabled
        {
            get { return intelliPromptEnabled; }
            set { intelliPromptEnabled = value; }
        }

        [XmlIgnore]
		public Font Font
		{
			get
			{
				// Parses the saved string on first read. If parsing throws, the string is cleared
				// so later reads fall back to DefaultEditorFont without trying again.
				if (font == null && !string.IsNullOrEmpty(editorFont))
				{
					try
					{
						var converter = new FontConverter();
						font = (Font)converter.ConvertFrom(editorFont);
					}
					catch (Exception)
					{
						editorFont = string.Empty;
					}
				}

				if (font == null)
					return DefaultEditorFont;

				return font;
			}
			set
			{
				// Clearing the string makes EditorFont rebuild it from the new font on its next
				// read.
				editorFont = string.Empty;
				font = value;
			}
		}

		public string EditorFont
		{
			get
			{
				// Returns an empty string when the font equals DefaultEditorFont, so the default
				// is not written out.
				if (string.IsNullOrEmpty(editorFont) && font != null && !font.Equals(DefaultEditorFont))
				{
					try
					{
						var converter = new FontConverter();
						editorFont = (string)converter.ConvertTo(font, typeof(string));
					}
					catch (Exception)
					{
					}
				}

				return editorFont;
			}
			set { editorFont = value; }
		}

		[DefaultValue(DefaultTabSize)]
		public int TabSize
		{
			get { return tabSize; }
			set
			{
				// Clamps to MinTabSize..MaxTabSize, so 0 becomes 1 and 20 becomes 16.
				if (value < MinTabSize)
					tabSize = MinTabSize;
				else if (value > MaxTabSize)
					tabSize = MaxTabSize;
				else
					tabSize = value;
			}
		}

		public static Font DefaultEditorFont
		{
			get
			{
				if (defaultEditorFont == null)
				{
					using (var editor = new SyntaxEditor())
					{
						defaultEditorFont = editor.Font;
					}
				}

				return defaultEditorFont;
			}
		}

		[XmlArrayItem("Entry")]
		public AutoReplaceEntry[] AutoReplaceValues
		{
			get { return AutoReplaceEntries.Values; }
			set { AutoReplaceEntries.Values = value; }
		}

		[XmlIgnore]
		public AutoReplaceEntries AutoReplaceEntries
		{
			get { return autoReplaceEntries; }
		}

		[DefaultValue(false)]
		public bool EnableAutoReplace
		{
			get { return enableAutoReplace; }
			set { enableAutoReplace = value; }
		}
	}
}

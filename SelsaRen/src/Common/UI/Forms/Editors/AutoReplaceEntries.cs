/*
 * Keeps a case-insensitive map from find text to replacement text and exposes it to XML
 * serialization as an array of key/value pairs. Entries come in through the indexer or the Values
 * setter. Both run Validate first and silently drop any pair it rejects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SelsaRen.Common.UI.Forms.Editors
{
	[Serializable]
	public struct AutoReplaceEntry
	{
		private string findText;

		private string replaceText;

		public AutoReplaceEntry(string textToFind, string textToReplace)
		{
			findText = textToFind;
			replaceText = textToReplace;
		}

		[XmlAttribute("Key")]
		public string FindText
		{
			get { return findText; }
			set { findText = value; }
		}

		[XmlElement("Value")]
		public string ReplaceText
		{
			get { return replaceText; }
			set { replaceText = value; }
		}
	}

	public class AutoReplaceEntries
	{
		/// <summary>
		/// Keys compare with OrdinalIgnoreCase, so "Foo" and "foo" are the same entry.
		/// </summary>
		private readonly Dictionary<string, string> dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		[XmlIgnore]
		public string this[string key]
		{
			// Returns an empty string for a null, empty or unknown key instead of throwing.
			get
			{
				var value = String.Empty;
				if (!String.IsNullOrEmpty(key) && dic.ContainsKey(key))
				{
					value = dic[key];
					if (value == null)
						value = String.Empty;
				}

				return value;
			}
			set
			{
				try
				{
					Validate(key, value);
					dic[key] = value;
				}
				catch (ArgumentException)
				{
				}
			}
		}

		public AutoReplaceEntry[] Values
		{
			get
			{
                var values = new AutoReplaceEntry[dic.Count];
                var index = 0;
				foreach (var key in dic.Keys)
				{
					values[index] = new AutoReplaceEntry(key, dic[key]);
					index++;
				}

				return values;
			}
			// Replaces all entries, and a null array just empties the map. A pair whose key is
			// already present, ignoring case, makes Add throw and is skipped, so the first such
			// pair wins.
			set
			{
                dic.Clear();
				if (value == null) return;

				foreach (var entry in value)
				{
					try
					{
						Validate(entry.FindText, entry.ReplaceText);
						dic.Add(entry.FindText, entry.ReplaceText);
					}
					catch (ArgumentException)
					{
					}
				}
			}
		}

		[XmlIgnore]
		public ICollection<String> Keys
		{
			get { return dic.Keys; }
		}

		public int Count
		{
			get { return dic.Count; }
		}

		public void Clear()
		{
			dic.Clear();
		}

		/// <summary>
		/// A key must be non-empty and contain no whitespace, so "fo o" and "a\tb" both fail.
		/// </summary>
		public static void ValidateKey(string findText)
		{
			if (String.IsNullOrEmpty(findText))
				throw new ArgumentException("Text to find must not be empty.");

			for (var i = 0; i < findText.Length; i++)
			{
				if (Char.IsWhiteSpace(findText[i]))
					throw new ArgumentException("Text to find must not contain a white space.");
			}
		}

		public static void ValidateValue(string replaceText)
		{
			if (String.IsNullOrEmpty(replaceText))
				throw new ArgumentException("Text to replace must not be empty.");
		}

		public static void Validate(string findText, string replaceText)
		{
			ValidateKey(findText);
			ValidateValue(replaceText);
		}
	}
}

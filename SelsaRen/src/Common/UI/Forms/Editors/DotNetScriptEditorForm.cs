/*
 * Hosts a C# or VB.NET script editor with IntelliPrompt support from a project resolver. The
 * UseCSharp setter, run once by the constructor, assigns the language given by CurrentLanguage.
 * OnLoad assigns it again, together with the resolver as the document's language data. Both
 * language objects are static and created on first use, so every instance of the form shares them,
 * and each read of CurrentLanguage rewrites their highlight colors for the current skin. The
 * reference methods feed the resolver only while IntelliPrompt is enabled in the shared editor
 * options, and Dispose prunes its cache and releases it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using ActiproSoftware.SyntaxEditor;
using ActiproSoftware.ComponentModel;
using ActiproSoftware.SyntaxEditor.IO;
using ActiproSoftware.SyntaxEditor.Addons.CSharp;
using ActiproSoftware.SyntaxEditor.Addons.DotNet.Dom;
using ActiproSoftware.SyntaxEditor.Addons.VB;
using SelsaRen.Enforce.Legacy.Editors;
using DevExpress.LookAndFeel;

namespace SelsaRen.Common.UI.Forms.Editors
{
	public partial class DotNetScriptEditorForm: SdiEditorFormDevX
	{
	    private const string LanguagePanelKey = "Lang";
		private const string LanguagePanelFmt = "Language: {0}";

		/// <summary>
		/// Supplies the language data for the editor document; Dispose sets it to null.
		/// </summary>
		private DotNetProjectResolver resolver = new DotNetProjectResolver();

		private bool useCSharp;
		private static CSharpSyntaxLanguage languageCSharp;
		private static VBSyntaxLanguage languageVB;
		/// <summary>
		/// Shared by every instance; OnLoad passes it to the resolver only when it is non-empty.
		/// </summary>
		private static string resolverCachePath;

		public DotNetScriptEditorForm()
		{
			InitializeComponent();
			UseCSharp = true;
		}

		public static string ResolverCachePath
		{
			get { return resolverCachePath; }
			// Stores an absolute path, so a relative value is resolved against the current
			// directory at the time of the set.
			set { resolverCachePath = new DirectoryInfo(value).FullName; }
		}

		DotNetSyntaxLanguage CurrentLanguage
		{
			// Has a side effect: every read reapplies highlight colors through SetHighlighting.
			get
			{
				if (UseCSharp)
				{
					if (languageCSharp == null)
						languageCSharp = new CSharpSyntaxLanguage();

					SetHighlighting(languageCSharp);

					return languageCSharp;
				}

				if (languageVB == null)
					languageVB = new VBSyntaxLanguage();

				SetHighlighting(languageVB);
				return languageVB;
			}
		}

		private void SetHighlighting(DotNetSyntaxLanguage lang)
		{
			if (UserLookAndFeel.Default.SkinName == "Visual Studio 2013 Dark")
			{
				//Override colors that are set for default light theme
				lang.HighlightingStyles[0].ForeColor = Color.FromArgb(220, 220, 220); // e.g. {}()
				lang.HighlightingStyles[1].ForeColor = Color.FromArgb(255, 86, 156, 214); // keywords
				lang.HighlightingStyles[2].ForeColor = Color.FromArgb(87, 166, 74); // comments
				lang.HighlightingStyles[3].ForeColor = Color.LightGray; // string
				lang.HighlightingStyles[4].ForeColor = Color.FromArgb(214, 157, 133); // chars
				lang.HighlightingStyles[5].ForeColor = Color.FromArgb(181, 206, 168); // numbers
			}
			else
			{
				// Outside the dark skin, colors are copied from a fresh language instance because
				// the shared instance may still hold dark colors from an earlier read.
				if (UseCSharp)
				{
					var defaultColorsLang = new CSharpSyntaxLanguage();

					lang.HighlightingStyles[0].ForeColor = defaultColorsLang.HighlightingStyles[0].ForeColor; // e.g. {}()
					lang.HighlightingStyles[1].ForeColor = defaultColorsLang.HighlightingStyles[1].ForeColor; // keywords
					lang.HighlightingStyles[2].ForeColor = defaultColorsLang.HighlightingStyles[2].ForeColor; // comments
					lang.HighlightingStyles[3].ForeColor = defaultColorsLang.HighlightingStyles[3].ForeColor; // string
					lang.HighlightingStyles[4].ForeColor = defaultColorsLang.HighlightingStyles[4].ForeColor; // chars
					lang.HighlightingStyles[5].ForeColor = defaultColorsLang.HighlightingStyles[5].ForeColor; // numbers
				}
				else
				{
					var defaultColorsLang = new VBSyntaxLanguage();

					lang.HighlightingStyles[0].ForeColor = defaultColorsLang.HighlightingStyles[0].ForeColor; // e.g. {}()
					lang.HighlightingStyles[1].ForeColor = defaultColorsLang.HighlightingStyles[1].ForeColor; // keywords
					lang.HighlightingStyles[2].ForeColor = defaultColorsLang.HighlightingStyles[2].ForeColor; // comments
					lang.HighlightingStyles[3].ForeColor = defaultColorsLang.HighlightingStyles[3].ForeColor; // string
					lang.HighlightingStyles[4].ForeColor = defaultColorsLang.HighlightingStyles[4].ForeColor; // chars
					lang.HighlightingStyles[5].ForeColor = defaultColorsLang.HighlightingStyles[5].ForeColor; // numbers
				}
			}
		}

		#region Overrides
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (resolver == null)
				resolver = new DotNetProjectResolver();
			// Without IntelliPrompt the resolver gets no cache path or references, yet it is still
			// assigned as language data below.
			if (EditorBaseFormDevX.CurrentBaseOptions.IntelliPropmtEnabled)
			{
				if (!String.IsNullOrEmpty(resolverCachePath))
				{
					resolver.CachePath = resolverCachePath;
					if (!Directory.Exists(resolver.CachePath))
					{
						// A failure to create the cache directory is ignored and loading
						// continues.
						try
						{
							Directory.CreateDirectory(resolver.CachePath);
						}
						catch (Exception)
						{
						}
					}
				}

				resolver.AddExternalReferenceForMSCorLib();
				resolver.AddExternalReferenceForSystemAssembly("System.dll");
			}

			// Reassigning the language also refreshes its colors for the skin that is active at
			// load.
			editor.Document.Language = CurrentLanguage;
			editor.Document.LanguageData = resolver;
		}
		#endregion

		#region Properties
		public bool UseCSharp
		{
			get { return useCSharp; }
			set
			{
				useCSharp = value;
				editor.Document.Language = CurrentLanguage;
			}
		}

		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string HeaderText
		{
			get { return editor.Document.HeaderText; }
			set { editor.Document.HeaderText = value; }
		}

		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string FooterText
		{
			get { return editor.Document.FooterText; }
			set { editor.Document.FooterText = value; }
		}
		#endregion

		#region Public Methods

		public void AddExternalReferenceForSystemAssembly(string assemblyName)
		{
			// Does nothing when IntelliPrompt is disabled in the shared options.
			if (EditorBaseFormDevX.CurrentBaseOptions.IntelliPropmtEnabled)
			{
				resolver.AddExternalReferenceForSystemAssembly(assemblyName);
			}
		}

		public void AddReferenceAssembly(string assemblyName)
		{
			if (EditorBaseFormDevX.CurrentBaseOptions.IntelliPropmtEnabled)
			{
				resolver.AddExternalReference(assemblyName);
			}
		}

		public void PruneCache()
		{
			// Does nothing once Dispose has cleared the resolver.
			if (resolver != null)
			{
				resolver.PruneCache();
			}
		}

		#endregion

		#region Overrides
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (resolver != null)
				{
					// The cache is pruned before the resolver is disposed, and the field is
					// cleared so PruneCache and OnLoad see null afterwards.
					resolver.PruneCache();
					resolver.Dispose();
					resolver = null;
				}
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion
	}
}

/*
 * Serves as a static hub for the Enforce GUI. It maps string command keys to small toolbar and
 * menu images and caches severity images by index. It answers activation questions, keeps
 * process-wide UI memory such as last-opened tab pages and recent-project slot keys, and restyles
 * SQL editors and grid skins for the active skin. Image lookups go through GetImage, whose switch
 * is keyed by the string constants declared further down; several static image fields are filled
 * from it once during type initialization and are handed out as shared instances. CheckActivation
 * and IsActivated read the same DllActivationManager singleton but test it differently, and
 * CheckActivation carries a private static flag between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelsaRen.Activation;
using SelsaRen.Enforce.Legacy;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Logging;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using SelsaRen.Common.UI.Classes;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Controls;
using Image = System.Drawing.Image;
using ImageCollection = DevExpress.Utils.ImageCollection;

namespace SelsaRen.Enforce.Gui.Utils
{
    /// <summary>
    /// Every member is static, so every field here is shared by the whole process and by every form
    /// that touches it; assigning to any of the non-constant fields changes it for all later
    /// callers.
    /// </summary>
    public static class GuiHelper
    {
        #region Properties

        /// <summary>
        /// Resolved on each access rather than stored, so it always returns whatever
        /// DllActivationManager currently exposes as the Enforce2019ActivationManager instance;
        /// CheckActivation fetches that same singleton directly.
        /// </summary>
        internal static ActivationManager ActivationManager => DllActivationManager<Enforce2019ActivationManager>.Instance;
        /// <summary>
        /// Filled lazily by GetSeverityImage with the images of SeverityImages, keyed by their
        /// zero-based position, so key 0 is the first image, key 1 the second, and so on; once it
        /// holds any entry it is never refilled.
        /// </summary>
        internal static SortedDictionary<int, Image> SeverityImageCollection = new SortedDictionary<int, Image>();
        /// <summary>
        /// Only the Activated state counts here; Evaluation and EvaluationExpired both yield false.
        /// This is a different test from CheckActivation, which requires non-empty
        /// RegistrationInformation and asks RaldeBexVersionController instead of comparing the
        /// state.
        /// </summary>
        public static bool IsActivated
        {
            get
            {
                if (ActivationManager.State != ActivationState.Activated)
                    return false;

                return true;
            }
        }

        #endregion

        #region Internal

        /// <summary>
        /// These fields are initialized once, in declaration order, when the type is first used;
        /// all but this one go through GetImage, so GetRunResultImage and GetCheckGreenImage always
        /// hand out these same shared Image objects, and disposing or altering one affects every
        /// other user.
        /// </summary>
        static Image imageError = Images.Instance[Png16.FAIL];
        /// <summary>
        /// CMD_OK resolves to Png16.PASS, the same image that CHECK resolves to for imageCheckGreen
        /// below.
        /// </summary>
        static Image imageOK = GetImage(GuiHelper.CMD_OK);
        static Image imageCancel = GetImage(GuiHelper.CMD_CANCEL);
        static Image imageIgnore = GetImage(GuiHelper.IGNORE_RESULT);
        static Image imageUnignore = GetImage(GuiHelper.UNIGNORE_RESULT);
        static Image imageWrongServerVersion = GetImage(GuiHelper.SERVER);
        static Image imageCheckGreen = GetImage(GuiHelper.CHECK);

        /// <summary>
        /// On the first call with an empty cache it copies every image of SeverityImages under its
        /// index, then looks the key up in the dictionary. Example: with three severity images the
        /// keys are 0, 1 and 2, and a key of 1 returns the second image. A key outside that range
        /// throws KeyNotFoundException rather than returning null; if SeverityImages is empty
        /// nothing is cached, the fill runs again on each call, and every lookup throws.
        /// </summary>
        internal static Image GetSeverityImage(int key)
        {
            Image image = null;
            // The Count test is what limits the fill to one pass; since Add throws on a duplicate
            // key, running the loop over an already filled dictionary would fail on key 0.
            if (SeverityImageCollection.Count == 0)
                for (int i = 0; i < SeverityImages.Images.Count; i++)
                {
                    image = SeverityImages.Images[i];
                    SeverityImageCollection.Add(i, image);
                }

            image = SeverityImageCollection[key];

            return image;
        }

        /// <summary>
        /// Pass, Cancel, Ignore and Unignore each map to their own shared image; every other
        /// RunResultScope value, including any failure value, falls through to the error image, so
        /// this never returns null as long as those fields loaded.
        /// </summary>
        internal static Image GetRunResultImage(RunResultScope aRunResult)
        {
            Image image = null;

            if (aRunResult == RunResultScope.Pass)
                image = imageOK;
            else if (aRunResult == RunResultScope.Cancel)
                image = imageCancel;
            else if (aRunResult == RunResultScope.Ignore)
                image = imageIgnore;
            else if (aRunResult == RunResultScope.Unignore)
                image = imageUnignore;
            else
                image = imageError;

            return image;
        }

        /// <summary>
        /// Returns the Png16.PASS image built once at type initialization, the same object on every
        /// call rather than a fresh copy.
        /// </summary>
        internal static Image GetCheckGreenImage()
        {
            return imageCheckGreen;
        }

        /// <summary>
        /// Returns true without any notice when registration information is present and
        /// RaldeBexVersionController reports activation. Otherwise it may show the trial notice,
        /// and returns whatever the notice returns. On any exception it logs, shows a message box
        /// and returns false.
        /// </summary>
        public static bool CheckActivation()
        {
            try
            {
                // Taken from the singleton directly; it is the same instance the ActivationManager
                // property returns.
                var activationManager = DllActivationManager<Enforce2019ActivationManager>.Instance;
                // The version is resolved before the activation test, which uses
                // RaldeBexVersionController.IsActivated.
                RaldeBexVersionController.EnforceVersion = RaldeBexVersionController.GetEnforceVersion(activationManager);

                // A registered and activated product leaves here without any UI, so neither the
                // trial notice nor the s_shownUnderEvaluation flag is touched on this path.
                if (!string.IsNullOrEmpty(activationManager.RegistrationInformation) && RaldeBexVersionController.IsActivated)
                {
                    return true;
                }

                bool canContinue = true;
                // Decides whether the trial notice is shown. While the flag is false, as on the
                // first call, the notice is always shown. After a notice has returned true, it is
                // shown again only while the state is Evaluation or EvaluationExpired. Example:
                // flag true and state Activated but with empty registration text gives canContinue
                // false and an immediate true result.
                if (!s_shownUnderEvaluation)
                {
                    canContinue = true;
                }
                else
                {
                    canContinue = activationManager.State == ActivationState.EvaluationExpired ||
                        activationManager.State == ActivationState.Evaluation;
                }


                // Returning true here means only that no notice was needed; it does not mean
                // RaldeBexVersionController considers the product activated.
                if (!canContinue)
                    return true;

                // The notice result overwrites the static flag, so a notice that returns false
                // leaves the flag false and the next call shows the notice again whatever the
                // state is.
                s_shownUnderEvaluation = SelsaRen.Common.UI.Classes.ActivationUI.ShowTrialNotice(null, activationManager, null);
                // The version is resolved a second time because the notice may have changed the
                // activation state, keeping EnforceVersion consistent with the state after the
                // notice closes.
                RaldeBexVersionController.EnforceVersion = RaldeBexVersionController.GetEnforceVersion(activationManager);
                return s_shownUnderEvaluation;
            }
            catch (Exception ex)
            {
                // Any exception from the version lookup or the notice ends up here: it is logged,
                // shown in a message box, and the caller gets false; s_shownUnderEvaluation keeps
                // whatever value it had before the failing step.
                Logger.Exception(ex);
                MessageBox.Show("Error while performing the activation." + Environment.NewLine + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Each of these remembers, as a zero-based tab index, which page its form showed last,
        /// shared across every instance of that form for the rest of the process; the starting
        /// value 0 selects the first page.
        /// </summary>
        internal static int RuleFormLastAccessedTabPage = 0;
        internal static int OptionsFormLastAccessedTabPage = 0;
        internal static int RulebasePropertiesFormLastAccessedTabPage = 0;
        /// <summary>
        /// Starts true; as a plain static field any code in the assembly can change it, and the
        /// change lasts for the rest of the process.
        /// </summary>
        internal static bool IsGUIMode = true;

        /// <summary>
        /// Sets both the number of recent-project slots and the length of RecentProjectKeys; with
        /// 15 the keys run from project_0 to project_14.
        /// </summary>
        internal const int MaximumRecentProjects = 15;

        #endregion

        #region Public

        /// <summary>
        /// Returns the small image for a command key from the Constants region, matched by exact,
        /// case-sensitive string comparison. Keys without a case, plus RULE_EXPORT, RULE_IMPORT and
        /// APEX_ONLINE, return null, so callers must accept a missing image. Most cases index
        /// Images.Instance by a Png16 name, some compose an icon through IconsExtensions.Small, and
        /// LOGO decodes an embedded bitmap. Several keys share one image, for example CONNECT and
        /// SERVER both give Png16.SERVER.
        /// </summary>
        public static Image GetImage(string key)
        {
            Image image = null;

            switch (key)
            {
                case GuiHelper.RULE_EDIT_CONDITION:
                    image = Images.Instance[Png16.CONDITION];
                break;

                case GuiHelper.RULEBASE:
                    image = Images.Instance[Png16.RULEBASE];
                    break;

                case GuiHelper.OPEN_SQL_SCRIPT:
                    image = Images.Instance[Png16.OPEN_TEMPLATE_FILE];
                    break;

                case GuiHelper.LOGO:
                    // Unlike the other cases this decodes the embedded Logo.bmp stream again on
                    // every call, so each caller receives a separate Image object.
                    image = Image.FromStream(Images.GetCommonEmbeddedResource("SelsaRen.Enforce.Gui.Images.Logo.bmp"));
                break;

                case GuiHelper.CMD_OK:
                    image = Images.Instance[Png16.PASS];
                    break;

                case GuiHelper.CMD_CANCEL:
                    image = Images.Instance[Png16.WINDOW_CLOSE];
                    break;

                case GuiHelper.IGNORE_RESULT:
                    image = Images.Instance[Png16.IGNORED_RESULT];
                    break;

                case GuiHelper.EDIT_RESULT:
                    image = Images.Instance[Png16.TABLE_EDIT];
                    break;

                case GuiHelper.IGNORE_OBJECT:
                    image = Images.Instance[Png16.OBJECT_TABLE_LOCK];
                    break;

                case GuiHelper.UNIGNORE_RESULT:
                    // Composed from the ignore-list icon with a remove overlay docked at the
                    // bottom right, so unignore shows a variant of the ignore-list icon rather
                    // than a separate picture.
                    image = IconsExtensions.Small(Icons.IgnoreList, Overlays.Remove, OverlayDock.BottomRight, OverlaySize.Small, BackColorType.Default);
                    break;

                case GuiHelper.EXPORT_IGNORED:
                    image = IconsExtensions.Small(Icons.Export, BackColorType.Default);
                    break;

                case GuiHelper.RULE_NEW:
                    image = IconsExtensions.Small(Icons.RuleAdd, BackColorType.Default);
                    break;

                case GuiHelper.RULE_EDIT:
                    image = IconsExtensions.Small(Icons.RuleEdit, BackColorType.Default);
                    break;

                case GuiHelper.RULE_DELETE:
                    image = IconsExtensions.Small(Icons.RuleDelete, BackColorType.Default);
                    break;

                case GuiHelper.RULE_CLONE:
                    image = IconsExtensions.Small(Icons.RuleClone, BackColorType.Default);
                    break;


                case GuiHelper.CATEGORIES:                    
                    image = Images.Instance[Png16.CATEGORIES];
                    break;

                // Explicit cases that assign null, giving the same result as an unknown key.
                case GuiHelper.RULE_EXPORT:
                    image = null;
                    break;

                case GuiHelper.RULE_IMPORT:
                    image = null;
                    break;

                case GuiHelper.VIEW_OBJECT_TYPE:
                    image = Images.Instance[Png16.RESULTS_GRID];
                    break;

                case GuiHelper.PROJECT:
                    image = Images.Instance[Png16.PROJECT];
                    break;

                case GuiHelper.PROJECT_NEW:
                    image = Images.Instance[Png16.PROJECT_NEW];
                    break;

                case GuiHelper.PROJECT_EDIT:
                    image = Images.Instance[Png16.PROJECT_EDIT];
                    break;

                case GuiHelper.PROJECT_SAVE:
                    image = Images.Instance[Png16.SAVE];
                    break;

                case GuiHelper.REPORT_XML:
                    image = Images.Instance[Png16.XML];
                    break;

                case GuiHelper.REPORT_HTML:
                    image = Images.Instance[Png16.HTML];
                    break;


                case GuiHelper.REPORT_TRACE_LOG:
                    image = Images.Instance[Png16.LOG_HISTORY];
                    break;

                case GuiHelper.VIEW_DDL:
                    image = Images.Instance[Png16.SCRIPT];
                    break;

                case GuiHelper.LOG_ENABLE:
                    image = Images.Instance[Png16.LOG_HISTORY];
                    break;

                case GuiHelper.LOG_OPEN_FOLDER:
                    image = Images.Instance[Png16.FOLDER_OPEN];
                    break;

                case GuiHelper.SEVERITIES:
                    image = Images.Instance[Png16.SEVERITY_RED];
                    break;

                case GuiHelper.CONNECT:
                    image = Images.Instance[Png16.SERVER];
                    break;

                case GuiHelper.USER:
                    image = Images.Instance[Png16.OBJECT_USER];
                    break;

                // Stacked case labels share one body, so DATABASE and VIEW_SELECT_DB return the
                // same image.
                case GuiHelper.DATABASE:
                case GuiHelper.VIEW_SELECT_DB:
                    image = Images.Instance[Png16.DATABASE];
                    break;

                case GuiHelper.TABLE:
                    image = Images.Instance[Png16.OBJECT_TABLE];
                    break;

                case GuiHelper.OPTIONS:
                    image = Images.Instance[Png16.OPTIONS];
                    break;

                case GuiHelper.RUN_RULE:
                    image = Images.Instance[Png16.RUN];
                    break;

                case GuiHelper.RUN_ALL:
                    image = IconsExtensions.Small(Icons.Rules, Overlays.Run, OverlayDock.BottomRight, OverlaySize.Small, BackColorType.Default);
                    break;

                case GuiHelper.RUN_OBJECT_TYPE:
                    image = Images.Instance[Png16.RUN];
                    break;

                case GuiHelper.RUN_STOP:
                    image = Images.Instance[Png16.STOP];
                    break;

                case GuiHelper.REFRESH:
                    image = Images.Instance[Png16.REFRESH];
                    break;

                case GuiHelper.CSHARP:
                    image = Images.Instance[Png16.CSHARP];
                    break;

                case GuiHelper.VBNET:
                    image = Images.Instance[Png16.VB];
                    break;

                case GuiHelper.SERVER:
                    image = Images.Instance[Png16.SERVER];
                break;

                case GuiHelper.CHECK:
                    image = Images.Instance[Png16.PASS];
                    break;

                case GuiHelper.SELECT_ALL:
                    image = IconsExtensions.Small(Icons.SelectAll, BackColorType.Default);
                    break;

                case GuiHelper.OBJECT_TYPE_CHECK_ALL:
                case GuiHelper.CHECK_ALL:
                    image = Images.Instance[Png16.CHECK_ALL];
                    break;

                case GuiHelper.CHECK_SELECTED:
                    image = Images.Instance[Png16.CHECK_SELECTED];
                    break;

                case GuiHelper.UNCHECK_SELECTED:
                    image = Images.Instance[Png16.UNCHECK_SELECTED];
                    break;

                case GuiHelper.OBJECT_TYPE_UNCHECK_ALL:
                case GuiHelper.UNCHECK_ALL:
                    image = Images.Instance[Png16.UNCHECK_ALL];
                    break;

                case GuiHelper.EXPAND_GROUPS:
                    image = Images.Instance[Png16.GRID_GROUP_EXPAND];
                    break;

                case GuiHelper.COLLAPSE_GROUPS:
                    image = Images.Instance[Png16.GRID_GROUP_COLLAPSE];
                    break;

                case GuiHelper.FILTER_ROW:
                    image = Images.Instance[Png16.FILTER_NORMAL];
                    break;

                case GuiHelper.GROUP_BY:
                    image = Images.Instance[Png16.GRID_GROUP];
                    break;

                case GuiHelper.SHOW_TIP:
                    image = Images.Instance[Png16.TOOLTIP];
                    break;

                case GuiHelper.ACTIVATE_PRODUCT:
                    image = Images.Instance[Png16.SETTINGS];
                    break;

                // Every web-link key in this run of cases maps to the same HTML image.
                case GuiHelper.APEX_NEWS_ADONET:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_NEWS_SQLCLIENT:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_NEWS_SQLPROGRAMMING:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_NEWS_SQLSERVER:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_NEWS_SQLTOOLS:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_WEB:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.APEX_SUPPORT:
                    image = Images.Instance[Png16.HTML];
                    break;

                case GuiHelper.RESULTSET_CLOSE:
                    image = IconsExtensions.Small(Icons.Window, Overlays.Close, OverlayDock.BottomRight, OverlaySize.Small, BackColorType.Default);
                    break;

                case GuiHelper.RESULTSET_CLOSE_ALL:
                    image = IconsExtensions.Small(Icons.Windows, Overlays.Close, OverlayDock.BottomRight, OverlaySize.Small, BackColorType.Default);
                    break;

                case GuiHelper.RESULTSET_CLOSE_ALL_EXCEPT_CURRENT:
                    image = IconsExtensions.Small(Icons.WindowsExceptCurrent, Overlays.Close, OverlayDock.BottomRight, OverlaySize.Small, BackColorType.Default);
                    break;

                // Matched explicitly but assigns nothing, so the null set at the start of the
                // method is returned.
                case GuiHelper.APEX_ONLINE:
                    break;
            }

            return image;
        }

        /// <summary>
        /// Builds a new Icon from the embedded App.ico stream on every read; Icon is disposable and
        /// each read yields an independent object, so repeated reads allocate repeatedly.
        /// </summary>
        public static System.Drawing.Icon AppIcon
        {
            get { return new System.Drawing.Icon(Images.GetCommonEmbeddedResource("SelsaRen.Enforce.Gui.Images.App.ico")); }
        }

        /// <summary>
        /// This method is used for changing the syntax editor vb.net lexer in order to fit the app skins.
        /// </summary>
        /// <param name="Editor">SqlEditor control.</param>
        public static void SetModifiedLexerVB(SqlEditor Editor)
        {
            //Create an editor for getting configured lexes
            SqlEditor _source = new SqlEditor();
            // A scratch editor set to VBScript serves as the template: the lexer map entry,
            // language, keyword sets and styles below are all copied from it into Editor, so
            // Editor ends up lexing like a VBScript editor.
            _source.ScriptLanguage = ScriptLanguage.VBScript;

            // Only the map entry for the active skin is copied: the exact skin name Visual Studio
            // 2013 Dark picks the VBScriptDark entry, and any other skin name, light or custom,
            // picks VBScriptLight.
            if (Editor.LookAndFeel.ActiveSkinName == "Visual Studio 2013 Dark")
                Editor.Document.Lexing.LexerLanguageMap["VBScriptDark"] = _source.Document.Lexing.LexerLanguageMap["VBScriptDark"];
            else
                Editor.Document.Lexing.LexerLanguageMap["VBScriptLight"] = _source.Document.Lexing.LexerLanguageMap["VBScriptLight"];

            // The language is copied before the keyword sets, and the seven sets with indexes 0
            // through 6 are copied one by one in ascending order.
            Editor.Document.ConfigurationManager.Language = _source.Document.ConfigurationManager.Language;
            Editor.Document.Lexing.SetKeywords(0, _source.Document.Lexing.Keywords[0]);
            Editor.Document.Lexing.SetKeywords(1, _source.Document.Lexing.Keywords[1]);
            Editor.Document.Lexing.SetKeywords(2, _source.Document.Lexing.Keywords[2]);
            Editor.Document.Lexing.SetKeywords(3, _source.Document.Lexing.Keywords[3]);
            Editor.Document.Lexing.SetKeywords(4, _source.Document.Lexing.Keywords[4]);
            Editor.Document.Lexing.SetKeywords(5, _source.Document.Lexing.Keywords[5]);
            Editor.Document.Lexing.SetKeywords(6, _source.Document.Lexing.Keywords[6]);
            // The chained assignment sets both the document fore colour and the default style fore
            // colour to Gainsboro regardless of skin, before the numbered styles are copied over
            // from the template.
            Editor.Document.ForeColor = Editor.Document.Styles.Default.ForeColor = Color.Gainsboro;

            // Copies the line-number style, the listed numbered styles and the control-character
            // style from the template; numbered styles not listed here keep whatever Editor
            // already had.
            _source.Document.Styles.LineNumber.CopyTo(Editor.Document.Styles.LineNumber);
            _source.Document.Styles[0].CopyTo(Editor.Document.Styles[0]);
            _source.Document.Styles[1].CopyTo(Editor.Document.Styles[1]);
            _source.Document.Styles[2].CopyTo(Editor.Document.Styles[2]);
            _source.Document.Styles[3].CopyTo(Editor.Document.Styles[3]);
            _source.Document.Styles[4].CopyTo(Editor.Document.Styles[4]);
            _source.Document.Styles[5].CopyTo(Editor.Document.Styles[5]);
            _source.Document.Styles[16].CopyTo(Editor.Document.Styles[16]);
            _source.Document.Styles[6].CopyTo(Editor.Document.Styles[6]);
            _source.Document.Styles[7].CopyTo(Editor.Document.Styles[7]);
            _source.Document.Styles[13].CopyTo(Editor.Document.Styles[13]);
            _source.Document.Styles[12].CopyTo(Editor.Document.Styles[12]);
            _source.Document.Styles[10].CopyTo(Editor.Document.Styles[10]);
            _source.Document.Styles[9].CopyTo(Editor.Document.Styles[9]);
            _source.Document.Styles.ControlChar.CopyTo(Editor.Document.Styles.ControlChar);
        }
        /// <summary>
        /// This method is used for changing the syntax editor lexer in order to fit the app skins.
        /// </summary>
        /// <param name="Editor">SqlEditor control.</param>
        /// <param name="CSharp">CSharp by default, false - VB.NET.</param>
        public static void SetModifiedLexer(SqlEditor Editor, bool CSharp = true)
        {
            // For C#, colours are chosen per skin and the C++ lexer is then loaded with C# keyword
            // lists; for VB.NET the method only switches ScriptLanguage to VBScript and leaves the
            // styles alone.
            if (CSharp)
            {
                // Uses the same exact skin-name test as SetModifiedLexerVB; the dark branch only
                // recolours, keeping the current language and font settings, whereas the light
                // branch also sets the language and a font and clears all styles first.
                if (Editor.LookAndFeel.ActiveSkinName == "Visual Studio 2013 Dark")
                {
                    Editor.Document.Styles[0].ForeColor = Color.Silver;
                    // Indexes that share a colour come in groups in both branches: 1 and 2, 5 and
                    // 16, and 6, 7 and 13 each receive one colour, while 12 changes only its back
                    // colour.
                    Editor.Document.Styles[1].ForeColor = Color.FromArgb(255, 87, 166, 74);
                    Editor.Document.Styles[2].ForeColor = Color.FromArgb(255, 87, 166, 74);
                    Editor.Document.Styles[3].ForeColor = Color.FromArgb(128, 128, 128);
                    Editor.Document.Styles[4].ForeColor = Color.Olive;
                    Editor.Document.Styles[5].ForeColor = Color.FromArgb(255, 86, 156, 214);
                    Editor.Document.Styles[16].ForeColor = Color.FromArgb(255, 86, 156, 214);
                    Editor.Document.Styles[6].ForeColor = Color.FromArgb(214, 157, 133);
                    Editor.Document.Styles[7].ForeColor = Color.FromArgb(214, 157, 133);
                    Editor.Document.Styles[13].ForeColor = Color.FromArgb(214, 157, 133);
                    Editor.Document.Styles[12].BackColor = Color.Pink;
                    Editor.Document.Styles[10].ForeColor = Color.Silver;
                    Editor.Document.Styles[9].ForeColor = Color.Maroon;
                }
                else
                {
                    // The light branch sets the language to cs and a Consolas font on style 0,
                    // then calls ClearAll; the colours are assigned only after ClearAll, so it
                    // cannot reset them.
                    Editor.Document.ConfigurationManager.Language = "cs";
                    Editor.Document.Styles[0].Size = 10;
                    Editor.Document.Styles[0].Font = new Font("Consolas", 6, FontStyle.Regular);
                    Editor.Document.Styles.ClearAll();

                    Editor.Document.Styles[0].ForeColor = Color.Silver;
                    Editor.Document.Styles[1].ForeColor = Color.FromArgb(0, 128, 0);
                    Editor.Document.Styles[2].ForeColor = Color.FromArgb(0, 128, 0);
                    Editor.Document.Styles[3].ForeColor = Color.FromArgb(128, 128, 128);
                    Editor.Document.Styles[4].ForeColor = Color.Olive;
                    Editor.Document.Styles[5].ForeColor = Color.Blue;
                    Editor.Document.Styles[16].ForeColor = Color.Blue;
                    Editor.Document.Styles[6].ForeColor = Color.FromArgb(163, 21, 21);
                    Editor.Document.Styles[7].ForeColor = Color.FromArgb(163, 21, 21);
                    Editor.Document.Styles[13].ForeColor = Color.FromArgb(163, 21, 21);
                    Editor.Document.Styles[12].BackColor = Color.Pink;
                    Editor.Document.Styles[10].ForeColor = Color.Black;
                    Editor.Document.Styles[9].ForeColor = Color.Maroon;
                }

                // The lexer is switched to the C++ lexer after the styles in either skin branch;
                // keyword set 0 receives the C# statement keywords and set 1 the type keywords.
                Editor.Document.Lexing.Lexer = ScintillaNET.Lexer.Cpp;
                Editor.Document.Lexing.SetKeywords(0, "partial abstract as base break case catch checked continue default delegate do else event explicit extern false finally fixed for foreach goto if implicit in interface internal is lock namespace new null object operator out override params private protected public readonly ref return sealed sizeof stackalloc switch this throw true try typeof unchecked unsafe using virtual while");
                Editor.Document.Lexing.SetKeywords(1, "bool byte char class const decimal double enum float int long sbyte short static string struct uint ulong ushort void");
            }
            else
                Editor.ScriptLanguage = ScriptLanguage.VBScript;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Command keys: each string identifies a command and, where GetImage has a matching case,
        /// selects its image; the values used as case labels in GetImage must stay distinct,
        /// because the compiler rejects duplicate case labels.
        /// </summary>
        public const string VIEW_CUSTOMIZE = "view_customize";
        public const string ACTIVATE_PRODUCT = "activate_product";
        public const string RULE_EXPORT = "rule_export";
        public const string RULE_IMPORT = "rule_import";

        //Help Menu
        public const string HELP_CONTENTS = "help_contents";
        public const string HELP_INDEX = "help_index";
        public const string RELEASE_NOTES = "release_notes";
        public const string CHECK_FOR_UPDATES = "check_for_updates";
        public const string APEX_ONLINE = "apex_online";
        public const string CONTACT_US = "contact_us";
        public const string SHOW_TIP = "show_tip";
        public const string ABOUT = "about";
        public const string APEX_WEB = "apex_web";
        public const string APEX_SUPPORT = "apex_support";
        public const string APEX_PURCHASE = "apex_purchase";
        public const string APEX_NEWS_SQLCLIENT = "apex_news_sqlclient";
        public const string APEX_NEWS_SQLPROGRAMMING = "apex_news_sqlprogramming";
        public const string APEX_NEWS_SQLSERVER = "apex_news_sqlserver";
        public const string APEX_NEWS_SQLTOOLS = "apex_news_sqltools";
        public const string APEX_NEWS_ADONET = "apex_news_adonet";

        // File Menu
        public const String PROJECT_WIZARD = "project_wizard";
        public const String PROJECT_NEW = "project_new";
        public const String PROJECT_OPEN = "project_open";
        public const String PROJECT_EDIT = "project_edit";
        public const String PROJECT_SAVE = "project_save";
        public const String PROJECT_SAVEAS = "project_saveas";

        public const string PRINT_PREVIEW = "print_preview";
        public const string PAGE_UP = "cmdPageUp";
        public const string PAGE_DOWN = "cmdPageDown";
        public const string ACTUAL_SIZE = "cmdActualSize";
        public const string ONE_PAGE = "cmdOnePage";
        public const string TWO_PAGES = "cmdTwoPages";
        public const string PAGE_SETUP = "cmdPageSetup";
        public const string PRINT = "cmdPrint";
        public const string CLOSE = "cmdClose";

        /// <summary>
        /// Prefix for recent-project slot keys; RecentProjectKeys appends the slot index to it, and
        /// RecentProject0 spells out the first of those keys as a public constant.
        /// </summary>
        private const string RecentProject = "project_";
        public const string RecentProject0 = "project_0";

        public const string EXPAND_GROUPS = "expand_groups";
        public const string COLLAPSE_GROUPS = "collapse_groups";
        public const string GROUP_BY = "group_by";
        public const string MULTI_COL_GROUP = "multi_col_group";
        public const string MULTI_COL_SORT = "multi_col_sort";
        public const string COLUMN_CHOOSER = "column_chooser";
        public const string FILTER_ROW = "filter_row";

        // Common Constants
        public const string NONE = " ";
        public const string RESULT = "result";
        public const string TIME_ELAPSED = "time_elapsed";
        public const string OBJECT_TYPE = "objectType";
        public const string SQL_OBJECT = "sqlObject";
        public const string RULEBASE = "rulebase";
        public const string RULE = "rule";
        public const string CATEGORY = "category";
        public const string SEVERITY = "severity";
        public const string SEVERITY_IMPACT = "severity_impact";

        // TaskList Command Constants
        public const string RULE_NEW = "rule_new";
        public const string RULE_NEW_OBJTYPE = "rule_new_objtype";
        public const string RULE_EDIT = "rule_edit";
        public const string RULE_EDIT_CONDITION = "rule_edit_condition";
        public const string RULE_DELETE = "rule_del";
        public const string RULE_CLONE = "rule_clone2";
        public const string OBJTYPE = "objtype";
        public const string OBJTYPE_DESIGNER = "objtype_designer";
        public const string RULE_PROPERTIES = "rule_properties";
        public const string CMD_ADD = "add";
        public const string CMD_EDIT = "edit";
        public const string CMD_DELETE = "del";
        public const string COL_RULES_COUNT = "rulesCount";

        public const int COL_SELECTOR_MIN_WIDTH = 40;

        public const string PROJECT = "project";
        public const string CONNECT = "connect";
        public const string USER = "user";
        public const string DATABASE = "database";
        public const string TABLE = "table";
        public const string OPTIONS = "options";
        public const string EXIT = "exit";

        // View Menu
        public const string CATEGORIES = "categories";
        public const string SEVERITIES = "severities";

        // Run Menu
        public const string RUN_ALL = "run_all";
        public const string RUN_OBJECT_TYPE = "run_ctx_type";
        public const string RUN_CHECKED_OBJECT_TYPE_RULES = "run_checked_objtype_rules";
        public const string RUN_RULE = "run_rule";
        public const string RUN_STOP = "run_stop";
        public const string REFRESH_AND_RUN = "run_metadata_refresh_and_run";
        public const string REFRESH = "refresh";

        // Run ReportPreview ToolBar
        public const string REPORT_PREVIEW = "report_preview";
        public const string REPORT_PRINT = "report_print";
        public const string REPORT_XML = "report_xml";
        public const string REPORT_TRACE_LOG = "report_trace_log";
        public const string REPORT_HTML = "report_html";
        public const string REPORT_FIXSQL = "report_fixsql";

        // Run ResultSummary ToolBar
        public const string RESULT_SUMMARY = "result_summary";

        // Run ResultSet ToolBar
        public const string RESULTSET_CLOSE = "resultset_close2";
        public const string RESULTSET_CLOSE_ALL = "resultset_close_all2";
        public const string RESULTSET_CLOSE_ALL_EXCEPT_CURRENT = "resultset_close_all_except_this1";

        // ResultDetails Form
        public const string VIEW_DDL = "view_ddl";

        // Log File Extension
        public const string LOG_ENABLE = "log_enable";
        /// <summary>
        /// Includes the leading dot, whereas PROJECT_FILE_EXTENSION below does not, so the two must
        /// be joined to file names differently.
        /// </summary>
        public const string LOG_FILE_EXTENSION = ".log";

        // Log open folder
        public const string LOG_OPEN_FOLDER = "log_open_folder";

        // Project File Extension
        public const string PROJECT_FILE_EXTENSION = "axrb";
        /// <summary>
        /// These follow the FileDialog.Filter format of description and pattern pairs separated by
        /// pipes; the rulebase filter has one pair, while the XML and HTML filters add an all-files
        /// pair.
        /// </summary>
        public const string RULEBASE_FILENAME_FILTER = "Rulebase (*.axrb)|*.axrb";
        public const string XML_FILENAME_FILTER = "XML (*.xml)|*.xml|All files (*.*)|*.*";
        public const string HTML_FILENAME_FILTER = "HTML (*.html)|*.html|All files (*.*)|*.*";

        // DesignTask Pane
        public const string LOGO = "logo";
        public const string CSHARP = "csharp";
        public const string VBNET = "vbnet";
        public const string DESCRIPTION = "description";
        public const string ADVICE = "advice";

        // DesignTask Buttons
        public const string CMD_OK = "ok";
        public const string CMD_CANCEL = "cancel";

        // Results Form
        public const string IGNORE_RESULT = "ignore_result";
        public const string IGNORE_OBJECT = "ignore_object";
        public const string UNIGNORE_RESULT = "unignore_result";
        public const string EXPORT_IGNORED = "export_ignored";
        public const string EDIT_RESULT = "edit_result";

        // ObjectExplorer
        public const string SERVER = "server";
        public const string WRONG_SERVER_VERSION = "wrong_server_version";
        public const string CHECK_SELECTED = "check_selected";
        public const string UNCHECK_SELECTED = "uncheck_selected";

        /// <summary>
        /// The value is pass rather than check, so comparisons must use the constant rather than a
        /// string spelled after its name.
        /// </summary>
        public const string CHECK = "pass";

        public const string TRACK_BACK = "track_back";
        public const string CHECK_ALL = "check_all";
        /// <summary>
        /// The context-menu variants share the images of CHECK_ALL and UNCHECK_ALL through stacked
        /// case labels in GetImage.
        /// </summary>
        public const string OBJECT_TYPE_CHECK_ALL = "ctx_check_all";
        public const string UNCHECK_ALL = "uncheck_all";
        public const string OBJECT_TYPE_UNCHECK_ALL = "ctx_uncheck_all";
        public const string SELECT_ALL = "select_all";

        public const string VIEW_RESULT_DETAILS = "view_result_details";
        public const string VIEW_STATUS_BAR = "view_status_bar";
        public const string VIEW_OBJECT_TYPE = "view_object_type";
        public const string VIEW_OBJECT_TYPE_ONLY = "view_objtype_rules_only";
        public const string VIEW_SELECT_DB = "view_select_db";

        // Options Form
        public const string LOCAL_SERVERS = "local_servers";

        public const string OFFICE_XP = "officexp";
        public const string OFFICE_2003 = "office2003";
        public const string STATUS_BAR = "status_bar";
        public const string OPEN_SQL_SCRIPT = "open_sql-script";

        /// <summary>
        /// Holds the result of the last trial notice shown by CheckActivation; starting false means
        /// the first call that fails the registered-and-activated test always shows the notice.
        /// </summary>
        private static bool s_shownUnderEvaluation = false;

        #endregion
        #region XtraScrollableControl RecentProject Keys

        /// <summary>
        /// Built on the first read of RecentProjectKeys and reused afterwards; every read returns
        /// this same array, so writing into an element changes it for all callers.
        /// </summary>
        private static string[] recentProjectKeys;
        internal static string[] RecentProjectKeys
        {
            get
            {
                // Example: with MaximumRecentProjects at 15 the loop yields project_0, project_1
                // and so on through project_14, the first of which equals RecentProject0.
                if (recentProjectKeys == null)
                {
                    recentProjectKeys = new string[MaximumRecentProjects];
                    for (int i = 0; i < MaximumRecentProjects; i++)
                    {
                        recentProjectKeys[i] = RecentProject + i.ToString();
                    }
                }
                return recentProjectKeys;
            }
        }

        #endregion

        /// <summary>
        /// Changing group header fore color
        /// </summary>
        public static void ChangeGroupHeader()
        {
            // Copies the grid header's fore colour onto the group panel element of the grid skin
            // for the current default look and feel, so group panel text matches the column
            // headers. The change is made on the shared skin object and so reaches every grid
            // using that skin; since another skin has its own elements, it has to be called again
            // after the active skin changes.
            string groupPanelElementName = GridSkins.SkinGridGroupPanel;
            string headerElementName = GridSkins.SkinHeader;

            // retrieve an initialized skin
            Skin skin = GridSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel);

            //Change the group header label

            SkinElement skinHeader = skin[headerElementName];
            // The look-and-feel change notification raised after this assignment is what lets open
            // controls pick up the altered skin element.
            skin[groupPanelElementName].Color.ForeColor = skinHeader.Color.ForeColor;

            //Refresh the look and feel by calling this method:
            LookAndFeelHelper.ForceDefaultLookAndFeelChanged();
        }

        /// <summary>
        /// SeverityImages collection
        /// </summary>
        internal static ImageCollection SeverityImages = new ImageLibrary().Severities;
    }
}

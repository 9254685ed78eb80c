using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using DevExpress.XtraBars;

namespace SelsaRen.Common.UI.Forms.Editors
{
    /// <summary>
    ///     Defines a class that provides editor commands.
    /// </summary>
	public class EditorCommands
	{
        #region Constants
		///<summary>The command identifier for the bookmark toggle command</summary>
		public const string BookmarkToggle = "cmdBookmarkToggle";
		///<summary>The command identifier for the bookmark next command</summary>
		public const string BookmarkNext = "cmdBookmarkNext";
		///<summary>The command identifier for the bookmark prev command</summary>
		public const string BookmarkPrev = "cmdBookmarkPrev";
		///<summary>The command identifier for the bookmark clear command</summary>
		public const string BookmarkClear = "cmdBookmarkClear";
		///<summary>The command identifier for the undo command</summary>
		public const string Undo = "cmdUndo";
		///<summary>The command identifier for the redo command</summary>
		public const string Redo = "cmdRedo";
		///<summary>The command identifier for the cut command</summary>
		public const string Cut = "cmdCut";
		///<summary>The command identifier for the copy command</summary>
		public const string Copy = "cmdCopy";
		///<summary>The command identifier for the copy all command</summary>
		public const string CopyAll = "cmdCopyAll";
		///<summary>The command identifier for the find command</summary>
		public const string Find = "cmdFind";
		///<summary>The command identifier for the find next command</summary>
		public const string FindNext = "cmdFindNext";
		///<summary>The command identifier for the find prev command</summary>
		public const string FindPrev = "cmdFindPrev";
		///<summary>The command identifier for the go to command</summary>
		public const string GoTo = "cmdGoTo";
		///<summary>The command identifier for the paste command</summary>
		public const string Paste = "cmdPaste";
		///<summary>The command identifier for the replace command</summary>
		public const string Replace = "cmdReplace";
		///<summary>The command identifier for the delete command</summary>
		public const string Delete = "cmdDelete";
		///<summary>The command identifier for the select all command</summary>
		public const string SelectAll = "cmdSelectAll";
		///<summary>The command identifier for the indent increase command</summary>
		public const string IndentIncrease = "cmdIndentIncrease";
		///<summary>The command identifier for the indent decrease command</summary>
		public const string IndentDecrease = "cmdIndentDecrease";
		///<summary>The command identifier for the comment command</summary>
		public const string Comment = "cmdComment";
		///<summary>The command identifier for the uncomment command</summary>
		public const string Uncomment = "cmdUncomment";
		///<summary>The command identifier for the case auto correct command</summary>
		public const string CaseAutoCorrect = "cmdCaseAutoCorrect";
		///<summary>The command identifier for the mark line modifications command</summary>
		public const string MarkLineModifications = "cmdMarkLineModifications";
		///<summary>The command identifier for the show indentation guides command</summary>
		public const string ShowIndentationGuides = "cmdShowIndentationGuides";
		///<summary>The command identifier for the show line end markers command</summary>
		public const string ShowLineEndMarkers = "cmdShowLineEndMarkers";
		///<summary>The command identifier for the show line numbers command</summary>
		public const string ShowLineNumbers = "cmdShowLineNumbers";
		///<summary>The command identifier for the show whitespaces command</summary>
		public const string ShowWhitespaces = "cmdShowWhitespaces";
		///<summary>The command identifier for the trim trailing whitespaces command</summary>
		public const string TrimTrailingWhitespaces = "cmdTrimTrailingWhitespaces";
		///<summary>The command identifier for the tabify selected lines command</summary>
		public const string TabifySelectedLines = "cmdTabifySelectedLines";
		///<summary>The command identifier for the untabify selected lines command</summary>
		public const string UntabifySelectedLines = "cmdUntabifySelectedLines";
		///<summary>The command identifier for the convert spaces to tabs command</summary>
		public const string ConvertSpacesToTabs = "cmdConvertSpacesToTabs";
		///<summary>The command identifier for the convert tabs to spaces command</summary>
		public const string ConvertTabsToSpaces = "cmdConvertTabsToSpaces";
		///<summary>The command identifier for the highlight current line command</summary>
		public const string HighlightCurrentLine = "cmdHighlightCurrentLine";
		///<summary>The command identifier for the toggle outlining command</summary>
		public const string EditToggleOutlining = "cmdToggleOutlining";
		///<summary>The command identifier for the start outlining command</summary>
		public const string EditStartOutlining = "cmdStartOutlining";
		///<summary>The command identifier for the stop outlining command</summary>
		public const string EditStopOutlining = "cmdStopOutlining";
		///<summary>The command identifier for the run menu</summary>
		public const string MenuRun = "mnuRun";
		///<summary>The command identifier for the run command</summary>
		public const string Run = "cmdRun";
		///<summary>The command identifier for the compile command</summary>
		public const string Compile = "cmdCompile";
		///<summary>The command identifier for the help topic command</summary>
		public const string HelpTopic = "cmdHelpTopic";
		#endregion
		#region Functions

		/// <summary>
		///     Sets the glyphs of the main menu commands within the
		///     <see cref="BarManager" />.
		/// </summary>
		private static void ApplyImages(BarManager commandManager)
		{
			//Main menu commands
			commandManager.Items[Delete].Glyph = SelsaRen.Enforce.Legacy.Images.Instance[SelsaRen.Enforce.Legacy.Png16.DELETE];
			// The BarManager must hold items keyed by these identifiers, or the indexer will not
			// find them.
			commandManager.Items[Run].Glyph = SelsaRen.Enforce.Legacy.Images.Instance[SelsaRen.Enforce.Legacy.Png16.RUN];
			commandManager.Items[Compile].Glyph = SelsaRen.Enforce.Legacy.Images.Instance[SelsaRen.Enforce.Legacy.Png16.COMPILE];
		}

		#endregion

		#region Build Commands

		/// <summary>
		///     Applies the command images and walks the items of the specified
		///     command manager's <see cref="BarManager.Items" /> property.
		/// </summary>
		/// <param name = "commandManager">The command manager to initialize.</param>
		internal static void InitializeCommands(BarManager commandManager)
		{
			// Images are applied before the item loop. No other setup happens here.
			ApplyImages(commandManager);

			foreach (BarItem item in commandManager.Items)
			{
				var subItem = item as BarSubItem;
				if (subItem != null)
				{
					var linkCount = subItem.ItemLinks.Count;
				}
			}
		}

		#endregion
	}
}

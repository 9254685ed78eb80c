/*
 * Base ribbon window for script editors built on SyntaxEditor controls, with much of its state
 * static and shared across every open editor form: display options, overwrite mode, one find
 * dialog and one find/replace dialog with a common search-options object, and the auto-replace and
 * base option models. OnLoad registers the form in a static list and applies the shared options to
 * the form's editors, and OnClosed removes it again, disposing the shared dialogs once the last
 * form closes. Clicks on both the ribbon and the bar-manager items reach ExecuteCommandInternal,
 * which dispatches on each item's Tag string and passes unknown tags to the virtual
 * ExecuteCommand. On every application idle pass the form refreshes its caption and each bar
 * item's enabled or checked state through UpdateCommand. Derived forms supply the editors, pick
 * one as CurrentEditor, and fill in the virtual hooks for saving, running, compiling and help.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Legacy.Editors
{
	using SelsaRen.Common.UI.Forms.Editors;
	using ActiproSoftware.SyntaxEditor;
	using System.CodeDom.Compiler;
	using System.ComponentModel;
	using System.Drawing.Printing;
	using System.Text;
	using DevExpress.LookAndFeel;
	using DevExpress.Skins;
	using DevExpress.Skins.XtraForm;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Ribbon;
	using DevExpress.XtraLayout.Utils;
	using SelsaRen.Common.UI;
	using SelsaRen.Common.UI.Forms;

	/// <summary>
	/// The base class for the editor form.
	/// </summary>
	public class EditorBaseFormDevX : RibbonForm
	{
		/// <summary>
		/// The editor that commands, the shared dialogs and error tooltips act on; assign it only
		/// through CurrentEditor so the event handlers follow it from one editor to the next.
		/// </summary>
		private   ActiproSoftware.SyntaxEditor.SyntaxEditor currentEditor;
		/// <summary>
		/// Every SyntaxEditor on this form; the option Set methods, font methods,
		/// SetBaseOptionsInternal and UpdateOverwriteMode loop over it, so an editor left out keeps
		/// its own settings, and each loop casts to SyntaxEditor, so any other element type throws
		/// InvalidCastException.
		/// </summary>
		protected readonly ArrayList editors = new ArrayList();

		private const string CaretPositionFmt = "Ln: {0,-7} Col: {1, -7} Lines: {2, -7}";

		/// <summary>
		/// Error code always returned by the framework if current operation is canceled.
		/// </summary>
		private const int ERROR_CANCELLED = 1223;
		/// <summary>
		/// One overwrite state for the whole process: whichever editor toggles it updates this
		/// value, and it is then pushed into the editors of every registered form.
		/// </summary>
		private static bool overwriteMode = false;
		/// <summary>
		/// Holds every form between OnLoad and OnClosed; forms in design mode are never added, and
		/// all static Handle and SetFont methods reach open windows only through this list.
		/// </summary>
		private static readonly ArrayList listEditorForms = new ArrayList();
		/// <summary>
		/// Read-only view of the same list handed out by OpenedForms, so derived code can enumerate
		/// but not add or remove; it follows later changes, and enumerating it while a form loads
		/// or closes throws, as ArrayList enumerators do after modification.
		/// </summary>
		private static readonly ArrayList listEditorFormsRO = ArrayList.ReadOnly(listEditorForms);	
		/// <summary>
		/// Shared display options; the Options setter and the Handle methods change it and then
		/// reapply it to every registered form.
		/// </summary>
		private static EditorOptions options = new EditorOptions();
		/// <summary>
		/// One options object for all forms, shared like the find and replace dialogs, and by the
		/// find-next/previous commands. Search text and flags therefore carry over between them.
		/// </summary>
		private static ActiproSoftware.SyntaxEditor.FindReplaceOptions m_objFindReplaceOptions = new ActiproSoftware.SyntaxEditor.FindReplaceOptions();
		/// <summary>
		/// Single find dialog for all forms, created lazily by OpenFind, re-owned and retargeted in
		/// OnActivated, and disposed when the last editor form closes.
		/// </summary>
		private static  FindFormDevX findForm = null;
		/// <summary>
		/// Single find/replace dialog for all forms; opening it closes the find dialog and the
		/// reverse, so at most one of the two is shown at a time.
		/// </summary>
		private static  FindReplaceForm findReplaceForm = null;
		/// <summary>
		/// Readonly reference, so the same collection object is kept for the process and
		/// ApplyBaseOptions only clears and refills it.
		/// </summary>
		private static readonly AutoReplaceEntryCollection autoReplaceCollection = new AutoReplaceEntryCollection();
		/// <summary>
		/// Created on first read of CurrentBaseOptions; its setter copies values into this instance
		/// with Init rather than replacing the reference.
		/// </summary>
		private static EditorBaseOptions currentBaseOptions = null;

		/// <summary>
		/// Initializes a new instance of the EditorBaseForm class.
		/// </summary>
		protected EditorBaseFormDevX()
		{			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Starts with no editor; a derived form picks one through CurrentEditor, which is what
			// attaches the event handlers.
			currentEditor = null;
		}

		/// <summary>
		/// Gets the command manager.
		/// </summary>
		/// <value>The command manager.</value>
		protected BarManager CommandManager { get { return barManager1; } }
		/// <summary>
		/// Gets the opened forms.
		/// </summary>
		/// <value>The opened forms.</value>
		protected static IEnumerable OpenedForms { get { return listEditorFormsRO; } }

		/// <summary>
		/// Gets a value indicating whether we are in overwrite mode.
		/// </summary>
		/// <value>
		/// <c>true</c> if we are in overwrite mode; otherwise, <c>false</c>.
		/// </value>
		public static bool OverwriteMode { get { return overwriteMode; } }

		/// <summary>
		/// Gets or set the options.
		/// </summary>
		/// <value>The options.</value>
		public static EditorOptions Options
		{
			get { return options; }
			set
			{
				// A null value resets the existing object in place instead of storing null, so
				// options never becomes null and readers always get an instance.
				if (value == null)
				{
					options.Reset();
				}
				else
				{
					options = value;
				}
				// Each Handle call writes the flag back into options and reapplies it to every
				// editor of every registered form, so an assignment changes windows that are
				// already open, not just ones loaded later.
				HandleCaseAutoCorrect(options.AutoCorrectCase);
				HandleHighlightCurrentLine(options.HighlightCurrentLine);
				HandleMarkLineModification(options.MarkLineModifications);
				HandleShowIndentationGuides(options.ShowIndentationGuides);
				HandleShowLineEndMarkers(options.ShowLineEndMarkers);
				HandleShowLineNumbers(options.ShowLineNumbers);
				HandleShowWhitespaces(options.ShowWhitespaces);
			}
		}

		/// <summary>
		/// Gets or set the current editor.
		/// </summary>
		/// <value>The current editor.</value>
		protected ActiproSoftware.SyntaxEditor.SyntaxEditor CurrentEditor
		{
			get { return currentEditor; }
			set
			{
				// Detach from the previous editor first so it stops raising events into this form;
				// assigning the same editor again detaches and then reattaches, leaving one
				// subscription of each handler.
				if (currentEditor != null)
				{
					currentEditor.ContextMenuRequested -= currentEditor_ContextMenuRequested;
					currentEditor.OverwriteModeChanged -= currentEditor_OverwriteModeChanged;
					CurrentEditor.SelectionChanged -= CurrentEditor_SelectionChanged;
					currentEditor.ViewMouseDown -= currentEditor_ViewMouseDown;
					currentEditor.ViewMouseHover -= currentEditor_ViewMouseHover;
				}
				currentEditor = value;
				// Assigning null leaves no editor subscribed.
				if (currentEditor != null)
				{
					currentEditor.ContextMenuRequested += currentEditor_ContextMenuRequested;
					currentEditor.OverwriteModeChanged += currentEditor_OverwriteModeChanged;
					CurrentEditor.SelectionChanged += CurrentEditor_SelectionChanged;
					currentEditor.ViewMouseDown += currentEditor_ViewMouseDown;
					currentEditor.ViewMouseHover += currentEditor_ViewMouseHover;
				}
			}
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);
			// The shared dialogs are rebound to whichever form was activated last, so a find
			// dialog opened from one window searches the current editor of the window now in
			// front, and its close handler later selects this form.
			if ((findForm != null) && (!findForm.IsDisposed))
			{
				findForm.Owner = this;
				findForm.SyntaxEditor = currentEditor;
			}
			if ((findReplaceForm != null) && (!findReplaceForm.IsDisposed))
			{
				findReplaceForm.Owner = this;
				findReplaceForm.SyntaxEditor = currentEditor;
			}
		}
		
		/// <summary>
		/// Occurred on loading.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// In the designer the form is neither registered nor hooked to Application.Idle, and
			// the shared options are not applied.
			if (DesignMode)
				return;
			this.MinimumSize = new Size(300, 200);
			// Registration makes the form reachable by the static Handle methods, SetFont and
			// ApplyBaseOptions.
			listEditorForms.Add(this);
			// These apply the shared options only to editors already in the editors list; an
			// editor added after load keeps its own settings until options next change.
			SetCaseAutoCorrect();
			SetHighlightCurrentLine();
			SetMarkLineModification();
			SetShowIndentationGuides();
			SetShowLineEndMarkers();
			SetShowLineNumbers();
			SetShowWhitespaces();
			// barLineNumbers is a ribbon item and not among barManager1.Items, so UpdateCommands
			// never refreshes it; this class sets its check mark only here.
			barLineNumbers.Checked = options.ShowLineNumbers;
			UpdateCapsLockPanel();
			UpdateOverwritePanel();
			// The ribbon's item clicks go to the same handler that InitializeComponent attaches to
			// barManager1, so ribbon buttons and popup-menu items dispatch through the same Tag
			// strings.
			ribbon.ItemClick += barManager1_CommandClick;
			// Application.Idle is a static event, so OnClosed must remove this handler or the
			// event would keep calling into the closed form.
			Application.Idle += Application_Idle;
		}

		protected override void OnShown(EventArgs e)
		{
			// A null sender matches no editor, so every editor on this form takes the shared
			// overwrite mode before the Shown event is raised.
			UpdateOverwriteMode(null);
			base.OnShown(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Escape closes only a top-level window, only when nothing handled the key first and
			// no IntelliPrompt snippet, parameter info, member list or smart tag is open, so the
			// first Escape dismisses those popups instead; CurrentEditor must be set for this
			// test.
			if (!e.Handled && (e.KeyData == Keys.Escape) && MdiParent == null &&
				!CurrentEditor.IntelliPrompt.CodeSnippets.IsActive &&
				!CurrentEditor.IntelliPrompt.ParameterInfo.Visible &&
				!CurrentEditor.IntelliPrompt.MemberList.Visible &&
				!CurrentEditor.IntelliPrompt.SmartTag.Visible)
			{
				Close();
			}
		}

		private static void barManager1_VisualStyleChanged(object sender, EventArgs e)
		{
			if (findForm != null)
			{
				if (!findForm.IsDisposed)
				{
				}
			}
			if (findReplaceForm != null)
			{
				if (!findReplaceForm.IsDisposed)
				{
				}
			}
		}
		
		#region UI Event Handlers

		/// <summary>
		/// Occurred on command click.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private void barManager1_CommandClick(object sender, ItemClickEventArgs e)
		{
			// The using block ends the WaitingOperation through Dispose even when the command
			// throws.
			using (new WaitingOperation(this))
			{
			  ExecuteCommandInternal(e.Item);
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Occurred on closing.
		/// </summary>
		/// <param name="e">The event args.</param>
		protected override void OnClosed(EventArgs e)
		{
			// Remove first so the count reflects the remaining forms; when it reaches zero the
			// shared dialogs are disposed and nulled, and the next OpenFind or OpenFindReplace
			// builds a new one.
			listEditorForms.Remove(this);
			if (listEditorForms.Count == 0)
			{
				if (findForm != null)
				{
					if (!findForm.IsDisposed)
					{
						findForm.Dispose();
					}
					findForm = null;
				}
				if (findReplaceForm != null)
				{
					if (!findReplaceForm.IsDisposed)
					{
						findReplaceForm.Dispose();
					}
					findReplaceForm = null;
				}
			}
			// Unsubscribing here matters because Application.Idle is static and would otherwise
			// keep this form reachable.
			Application.Idle -= Application_Idle;
			base.OnClosed(e);
		}

		/// <summary>
		/// Occurred on help request.
		/// </summary>
		/// <param name="hevent">The event that raised this event.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// F1 help goes to the virtual ShowHelp; marking the event handled stops any further
			// help processing.
			ShowHelp();
			hevent.Handled = true;
		}
		#endregion

		/// <summary>
		/// Occurred on application idle.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>      
		private void Application_Idle(object sender, EventArgs e)
		{
			// Idle can still fire while the form is being torn down or in the designer, so both
			// cases are skipped.
			if (Disposing || DesignMode)
				return;
			// The base GetFormCaption returns an empty string, which leaves Text alone, so only a
			// derived form that overrides it retitles the window.
			string caption = GetFormCaption();
			if (!String.IsNullOrEmpty(caption))
			{
				Text = caption;
			}
			// Runs on every idle pass, so all command states are recomputed often and
			// UpdateCommand overrides should stay cheap.
			UpdateCommands();
			UpdateCapsLockPanel();
		}

		/// <summary>
		/// Gets the command run.
		/// </summary>
		/// <value>The command run.</value>
		protected BarItem CmdRun
		{
			get { return barManager1.Items["cmdRun"]; }
		}

		/// <summary>
		/// Gets the command compile.
		/// </summary>
		/// <value>The command compile.</value>
		protected BarItem CmdCompile
		{
			get { return barManager1.Items["cmdCompile"]; }
		}
		
		/// <summary>
		/// Gets the command help.
		/// </summary>
		/// <value>The command help.</value>
		protected BarItem CmdHelp
		{
			get { return barManager1.Items["cmdHelpTopic"]; }
		}		
		
		/// <summary>
		/// Runs the script.
		/// </summary>		
		protected virtual void Run()
		{
		}
		
		/// <summary>
		/// Compiles the script.
		/// </summary>	
		protected virtual void Compile()
		{
		}		
        
		/// <summary>
		/// Comments the lines.
		/// </summary>
		protected virtual void CommentLines()
		{
			// Uses the line comment delimiter of the current language; CanCommentLines decides
			// whether the command is enabled at all.
			CurrentEditor.SelectedView.CommentLines();
		}

		/// <summary>
		/// Uncomments the lines.
		/// </summary>
		protected virtual void UncommentLines()
		{
			CurrentEditor.SelectedView.UncommentLines();
		}

		/// <summary>
		/// Determines whether this instance can comment lines.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can comment lines; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool CanCommentLines()
		{
			// Disabled with no editor or a read-only document.
			if ((CurrentEditor == null) || CurrentEditor.Document.ReadOnly)
				return false;
			// The language is taken from the token at the selection start, so in a document that
			// mixes languages the decision follows where the selection begins; an empty delimiter
			// disables comment and uncomment.
			var token = CurrentEditor.Document.Tokens.GetTokenAtOffset(CurrentEditor.SelectedView.Selection.StartOffset);
			return !String.IsNullOrEmpty(token.Language.LineCommentDelimiter);
		}
        
		/// <summary>
		/// Shows the help.
		/// </summary>
		protected virtual void ShowHelp()
		{
		}
		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="cmd">The cmd.</param>
		protected virtual void ExecuteCommand(BarItem cmd)
		{
		}
		/// <summary>
		/// Gets the form caption.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetFormCaption()
		{
			// Empty means no caption change; Application_Idle ignores null or empty results.
			return String.Empty;
		}
		
		/// <summary>
		/// Copies the content to the clipboard.
		/// </summary>
		private void CopyAllToClipboard()
		{
			try
			{
				// Text is taken with LineTerminator.Newline line ends, and passing true keeps the
				// data on the clipboard after the application exits; a clipboard held by another
				// process raises ExternalException, a SystemException, which is reported to the
				// user.
				Clipboard.SetDataObject(CurrentEditor.Document.GetText(LineTerminator.Newline), true);
			}
			catch (SystemException ex)
			{
				MetroMessage.Exception(this, ex);
			}
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="cmd">The cmd.</param>
		private void ExecuteCommandInternal(BarItem cmd)
		{
			// Dispatch is on the Tag string, not the item name, so a ribbon button and a bar item
			// with the same tag, such as barSave and cmdSave, run the same action; a null Tag
			// matches no case and goes to ExecuteCommand.
			switch ((string)cmd.Tag)
			{
				case "cmdSave":
					Save();
					break;
				case "cmdRun":
					Run();
					break;
				case "cmdCompile":
					Compile();
					break;
				case "cmdSelectAll":
					CurrentEditor.SelectedView.Selection.SelectAll();
					break;
				case "cmdRedo":
					CurrentEditor.Document.UndoRedo.Redo();
					break;
				case "cmdUndo":
					CurrentEditor.Document.UndoRedo.Undo();
					break;
				case "cmdCut":
					CurrentEditor.SelectedView.CutToClipboard();
					break;
				case "cmdDelete":
					CurrentEditor.SelectedView.Delete();
					break;
				case "cmdPaste":
					CurrentEditor.SelectedView.PasteFromClipboard();
					break;
				case "cmdCopy":
					// Copy is skipped when there is no editor or no selected view.
					if ((CurrentEditor == null) || (CurrentEditor.SelectedView == null))
						break;
					CurrentEditor.SelectedView.CopyToClipboard();
					break;
				case "cmdCopyAll":
					CopyAllToClipboard();
					break;
				case "cmdReplace":
					// The editor is handed to a dialog only when it is first created; after that
					// the dialog is retargeted by OnActivated.
					OpenFindReplace(CurrentEditor);
					break;
				case "cmdFind":
					OpenFind(CurrentEditor);
					break;
				case "cmdFindNext":
					// false searches down and true searches up; the search text and other flags
					// come from the shared options.
					HandleFindNext(false);
					break;
				case "cmdFindPrev":
					HandleFindNext(true);
					break;
				case "cmdGoTo":
					HandleGoToLine();
					break;
				case "cmdIndentIncrease":
					CurrentEditor.SelectedView.Indent();
					break;
				case "cmdIndentDecrease":
					CurrentEditor.SelectedView.Outdent();
					break;
				case "cmdComment":
					CommentLines();
					break;
				case "cmdUncomment":
					UncommentLines();
					break;
				case "cmdBookmarkToggle":
					HandleBookmarkToggle();
					break;
				case "cmdBookmarkNext":
					HandleBookmarkNext();
					break;
				case "cmdBookmarkPrev":
					HandleBookmarkPrev();
					break;
				case "cmdBookmarkClear":
					HandleBookmarksClear();
					break;
				case "cmdCaseAutoCorrect":
					// Toggles read the current editor's state and invert it; the Handle method
					// then stores the result in the shared options and applies it to every editor
					// in every form, so hiding line numbers in one editor hides them everywhere.
					HandleCaseAutoCorrect(!CurrentEditor.Document.AutoCaseCorrectEnabled);
					break;
				case "cmdMarkLineModifications":
					HandleMarkLineModification(!CurrentEditor.Document.LineModificationMarkingEnabled);
					break;
				case "cmdShowIndentationGuides":
					HandleShowIndentationGuides(!CurrentEditor.IndentationGuidesVisible);
					break;
				case "cmdShowLineEndMarkers":
					HandleShowLineEndMarkers(!CurrentEditor.WhitespaceLineEndsVisible);
					break;
				case "cmdShowWhitespaces":
					HandleShowWhitespaces(!CurrentEditor.WhitespaceSpacesVisible);
					break;
				case "cmdShowLineNumbers":
					HandleShowLineNumbers(!CurrentEditor.LineNumberMarginVisible);
					break;
				case "cmdHighlightCurrentLine":
					HandleHighlightCurrentLine(!CurrentEditor.CurrentLineHighlightingVisible);
					break;
				case "cmdTrimTrailingWhitespaces":
					if (CurrentEditor == null)
						break;
					CurrentEditor.Document.TrimTrailingWhitespace();
					break;
				case "cmdTabifySelectedLines":
					CurrentEditor.SelectedView.TabifySelectedLines();
					break;
				case "cmdUntabifySelectedLines":
					CurrentEditor.SelectedView.UntabifySelectedLines();
					break;
				case "cmdConvertSpacesToTabs":
					CurrentEditor.SelectedView.ConvertSpacesToTabs();
					break;
				case "cmdConvertTabsToSpaces":
					CurrentEditor.SelectedView.ConvertTabsToSpaces();
					break;
				case "cmdStartOutlining":
					HandleStartOutlining();
					break;
				case "cmdStopOutlining":
					HandleStopOutlining();
					break;
				case "cmdToggleOutlining":
					HandleToggleOutlining();
					break;
				case "cmdHelpTopic":
					ShowHelp();
					break;
				default:
					// Tags with no case here, including cmdViewOutput from barOutput and untagged
					// items, reach the virtual ExecuteCommand for derived forms.
					ExecuteCommand(cmd);
					break;
			}
		}
		/// <summary>
		/// Updates the commands.
		/// </summary>
		protected virtual void UpdateCommands()
		{
			// Only barManager1.Items are refreshed; ribbon items such as barUndo or barCut are not
			// enabled or disabled by this loop.
			foreach (BarItem cmd in barManager1.Items)
				UpdateCommand(cmd);
		}

		/// <summary>
		/// Updates the command.
		/// </summary>
		/// <param name="cmd">The cmd.</param>
        /// <returns>True, if command successfully updated</returns> 
		protected virtual bool UpdateCommand(BarItem cmd)
		{
			// The return value tells an override whether the base recognised the tag: every known
			// tag returns true after setting state, and any other tag returns false without
			// touching the item.
			switch ((string)cmd.Tag)
			{
				case "cmdUndo":
					// Undo and redo also require the editor to have focus, so they turn off while
					// another control or dialog holds focus.
					cmd.Enabled = ((CurrentEditor != null) && CurrentEditor.Focused && CurrentEditor.Document.UndoRedo.CanUndo);
					break;
				case "cmdRedo":
					cmd.Enabled = ((CurrentEditor != null) && CurrentEditor.Focused && CurrentEditor.Document.UndoRedo.CanRedo);
					break;
				case "cmdCopy":
					cmd.Enabled = ((CurrentEditor != null) && (CurrentEditor.SelectedView != null) && (CurrentEditor).Focused);
					break;
				case "cmdCut":
				case "cmdDelete":
					// Cut and delete need an editable document and a non-empty selection; copy
					// only needs a selected view and focus.
					cmd.Enabled = ((CurrentEditor != null) && (!CurrentEditor.Document.ReadOnly) &&
								   (CurrentEditor.SelectedView != null) && (CurrentEditor.SelectedView.Selection != null) &&
								   CurrentEditor.Focused && (CurrentEditor.SelectedView.Selection.Length > 0));
					break;
				case "cmdPaste":
					cmd.Enabled = ((CurrentEditor != null) && (CurrentEditor.SelectedView != null) &&
								   (!CurrentEditor.Document.ReadOnly) && (CurrentEditor.SelectedView.CanPaste));
					break;
				case "cmdSelectAll":
					// Select all follows the same editor, read-only and focus rules as cut,
					// without needing a selection.
					cmd.Enabled = ((CurrentEditor != null) && (!CurrentEditor.Document.ReadOnly) &&
								   (CurrentEditor.SelectedView != null) && (CurrentEditor.SelectedView.Selection != null) &&
								   CurrentEditor.Focused);
					break;
				case "cmdConvertSpacesToTabs":
				case "cmdConvertTabsToSpaces":
				case "cmdIndentDecrease":
				case "cmdIndentIncrease":
				case "cmdReplace":
				case "cmdTabifySelectedLines":
				case "cmdUntabifySelectedLines":
				case "cmdTrimTrailingWhitespaces":
					// Commands that change text, plus replace, are enabled whenever an editor
					// exists and its document is writable.
					cmd.Enabled = ((CurrentEditor != null) && (!CurrentEditor.Document.ReadOnly));
					break;
				case "cmdComment":
				case "cmdUncomment":
					cmd.Enabled = CanCommentLines();
					break;
				case "cmdBookmarkNext":
				case "cmdBookmarkPrev":
				case "cmdBookmarkClear":
					// Next, previous and clear are enabled only while the document holds at least
					// one bookmark; toggle is always enabled.
					cmd.Enabled = CurrentEditor != null && CurrentEditor.Document.LineIndicators.Contains(BookmarkLineIndicator.DefaultName);
					break;
				case "cmdCaseAutoCorrect":
					{
						cmd.Enabled = ((CurrentEditor != null) && (!CurrentEditor.Document.ReadOnly));
						// The item carrying this tag must be a BarCheckItem, because the result of
						// the as cast is used without a null test.
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = (CurrentEditor != null && CurrentEditor.Document.AutoCaseCorrectEnabled);
					}
					break;
				case "cmdShowLineNumbers":
					{
						// barLineNumbers carries this tag but sits in the ribbon's items, so this
						// case runs only for a matching item in barManager1.Items.
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = (CurrentEditor != null && CurrentEditor.LineNumberMarginVisible);
						cmd.Enabled = CurrentEditor != null;
					}
					break;
				case "cmdMarkLineModifications":
					{
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						// For these four cases the check mark mirrors the current editor's own
						// state, not the shared options; they match after a Handle method has
						// applied the options.
						barCheckItem.Checked = CurrentEditor.Document.LineModificationMarkingEnabled;
						cmd.Enabled = true;
					}
					break;
				case "cmdShowIndentationGuides":
					{
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = CurrentEditor.IndentationGuidesVisible;
						cmd.Enabled = true;
					}
					break;
				case "cmdShowLineEndMarkers":
					{
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = CurrentEditor.WhitespaceLineEndsVisible;
						cmd.Enabled = true;
					}
					break;
				case "cmdShowWhitespaces":
					{
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = CurrentEditor.WhitespaceSpacesVisible;
						cmd.Enabled = true;
					}
					break;
				case "cmdHighlightCurrentLine":
					{
						BarCheckItem barCheckItem = cmd as BarCheckItem;
						barCheckItem.Checked = CurrentEditor.CurrentLineHighlightingVisible;
						cmd.Enabled = true;
					}
					break;
				case "cmdBookmarkToggle":
				case "cmdStartOutlining":
				case "cmdStopOutlining":
				case "cmdToggleOutlining":
				case "cmdFind":
				case "cmdFindNext":
				case "cmdFindPrev":
					// These stay enabled regardless of editor or read-only state.
					cmd.Enabled = true;
					break;
				default:
					{
                        // Unknown tag: the item is left unchanged.
                        return false;
					}
			}
            return true;
		}

		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		protected void SaveDocument(string fileName)
		{
			// Saved with LineTerminator.Newline line ends; the overload below does the same with
			// an explicit encoding.
			CurrentEditor.Document.SaveFile(fileName, LineTerminator.Newline);
		}

		/// <summary>
		/// Saves the current document.
		/// </summary>
		protected virtual void Save()
		{
		}

		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <param name="encoding">The encoding of the file.</param>
		protected void SaveDocument(string fileName, Encoding encoding)
		{
			CurrentEditor.Document.SaveFile(fileName, encoding, LineTerminator.Newline);
		}

		/// <summary>
		/// Prints the content.
		/// </summary>
		/// <param name="preview">if set to <c>true</c> opens the printer dialog.</param>
		protected void Print(bool preview)
		{
			int printerCount;
			try
			{
				// Enumerating installed printers can throw Win32Exception when the list cannot be
				// read, which is reported and ends the call.
				printerCount = PrinterSettings.InstalledPrinters.Count;
			}
			catch (Win32Exception ex)
			{
				MetroMessage.Exception(this, ex);
				return;
			}
			// With no printers a warning is shown and the editor is never touched.
			if (printerCount == 0)
			{
				MetroMessage.Warning(this, "No printers are installed.", MessageBoxButtons.OK);
				return;
			}
			if (CurrentEditor == null)
				return;
			// The document title is cleared before every print or preview.
			CurrentEditor.PrintSettings.DocumentTitle = String.Empty;
			try
			{
				if (!preview)
				{
					CurrentEditor.Print(true);
				}
				else
				{
					CurrentEditor.PrintPreview();
				}
			}
			catch (Win32Exception ex)
			{
				// A Win32Exception carrying ERROR_CANCELLED is dropped silently so canceling the
				// print dialog shows nothing; any other native error, and any other exception, is
				// reported.
				if (ex.NativeErrorCode != ERROR_CANCELLED)
				{
					MetroMessage.Exception(this, ex);
				}
			}
			catch (Exception ex)
			{
				MetroMessage.Exception(this, ex);
			}
		}
		/// <summary>
		/// Handles the goto event.
		/// </summary>
		private void HandleGoToLine()
		{
			// Without a selected view the dialog is not shown.
			var editorView = CurrentEditor.SelectedView;
			if(editorView == null)
				return;
			using (GotoFormDevX form = new GotoFormDevX())
			{
				int lineCount = CurrentEditor.Document.Lines.Count;
			    var lineIndex = CurrentEditor.SelectedView.CurrentDocumentLine.Index;
                // The prompt shows the valid range and starts at the caret's 1-based line; with
                // the caret on index 9 of a 50-line document it reads "Line number (1 - 50):" with
                // value 10.
                form.Caption = $"Line number (1 - {lineCount}):";
                form.Value = (uint)lineIndex + 1;
				if (DialogResult.OK == form.ShowDialog())
				{
					// The entry is clamped to 1..lineCount. On a 50-line document, 80 becomes 50 and
					// 0 becomes 1. The value is unsigned, so a negative entry cannot reach here.
					if (form.Value > lineCount)
					{
						form.Value = (uint)lineCount;
					}
					if (form.Value == 0)
					{
						form.Value = 1;
					}
					// Converts the 1-based entry back to a line index, so 10 goes to index 9, and
					// then returns focus to the editor.
					CurrentEditor.SelectedView.GoToLine((int)form.Value - 1);
					CurrentEditor.Select();
				}
			}
		}

        /// <summary>
        /// Whether it is possible to show the error.
        /// </summary>
        /// <param name="error">The compiler error.</param>
        /// <returns>Whether it is possible to show the error.</returns>
        protected bool CanShowError(CompilerError error)
        {
            return ((CurrentEditor.Document.Lines.Count >= error.Line) && (error.Line > 0));
        }

        /// <summary>
        /// Highlights the specified error.
        /// </summary>
        /// <param name="error">The compiler error.</param>
        /// <param name="goToLine">Whether to go to the line.</param>
        protected void ShowError(CompilerError error, bool goToLine)
        {
            if (CanShowError(error))
            {
                try
                {
                    var document = CurrentEditor.Document;
                    var documentLine = document.Lines[error.Line - 1];
                    if (goToLine)
                    {
                        CurrentEditor.SelectedView.GoToLine(documentLine.Index);
                        CurrentEditor.SelectedView.EnsureVisible(documentLine.StartOffset, true);
                        CurrentEditor.Focus();
                    }
                    int start;
                    int len = 0;
                    bool emptyLineWithDocumentEnd = false;
                    // With no column the whole line is marked and the error is also stored in the
                    // line's Tag.
                    if (error.Column <= 0)
                    {
                        start = documentLine.StartOffset;
                        len = documentLine.Length;
                        documentLine.Tag = error;
                    }
                    else
                    {
                        DocumentPosition position;
                        // A column past the line end is clamped to the end of the line: column 40
                        // on a 25-character line becomes position 25, while column 3 becomes
                        // character index 2.
                        if (documentLine.Length < error.Column)
                        {
                            position = new DocumentPosition(documentLine.Index, documentLine.Length);
                        }
                        else
                        {
                            position = new DocumentPosition(documentLine.Index, error.Column - 1);
                        }
                        start = document.PositionToOffset(position);
                        // The mark runs from the error position to the end of the token found
                        // there; at the document end there is no token to measure, so the length
                        // stays 0.
                        var token = document.Tokens.GetTokenAtOffset(start);
                        if (token.IsDocumentEnd)
                        {
                            emptyLineWithDocumentEnd = true;
                        }
                        else
                        {
                            len = token.EndOffset - start;
                        }
                    }
                    // The caret moves only when the caller asked to go to the line.
                    if (goToLine)
                    {
                        CurrentEditor.Caret.Offset = start;
                    }
                    // An error at the very end of the document with nothing to mark adds no
                    // indicator.
                    if (emptyLineWithDocumentEnd && (len <= 0))
                    {
                        return;
                    }
                    // Any other zero-length range, such as a whole-line error on an empty line, is
                    // widened to one character so it stays visible.
                    if (len <= 0)
                    {
                        len = 1;
                    }
                    string spanIndicatorLayerName = CompilerErrorSpanIndicator.DefaultName;
                    // The error layer is looked up by name and created once per document on the
                    // first error; ClearErrors empties the same layer.
                    var spanIndicatorLayer = document.SpanIndicatorLayers[spanIndicatorLayerName];
                    if (spanIndicatorLayer == null)
                    {
                        spanIndicatorLayer = new SpanIndicatorLayer(spanIndicatorLayerName, 300);
                        document.SpanIndicatorLayers.Add(spanIndicatorLayer);
                    }
                    var range = new TextRange(start, start + len);
                    // A range that overlaps an existing mark is not added, so repeated calls do
                    // not stack marks, and only the first of two overlapping errors gets the hover
                    // tooltip.
                    if (!spanIndicatorLayer.OverlapsWith(range))
                    {
                        var indicator = new CompilerErrorSpanIndicator { Tag = error };
                        spanIndicatorLayer.Add(indicator, range);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
		/// <summary>
		/// Shows parser errors in the document.
		/// </summary>
		/// <param name="errors">The errors.</param>
		protected void ShowErrors(CompilerErrorCollection errors)
		{
			// Marks every error without moving the caret or focus.
			foreach (CompilerError error in errors)
			{
				ShowError(error, false);
			}
		}

		/// <summary>
		/// Clears the displayed errors.
		/// </summary>
		protected void ClearErrors()
		{
			var spanIndicatorLayer = CurrentEditor.Document.SpanIndicatorLayers[CompilerErrorSpanIndicator.DefaultName];
			// The layer is kept and only emptied, so later errors reuse it.
			if (spanIndicatorLayer != null)
			{
				spanIndicatorLayer.Clear();
			}
		}
		/// <summary>
		/// Update the overlay of all the editors.
		/// </summary>
		/// <param name="sender">Event sender</param>
		private void UpdateOverwriteMode(object sender)
		{
			// The sender already has the new mode, so it is skipped; a null sender updates every
			// editor on this form.
			foreach (SyntaxEditor editor in editors)
			{
				if (editor != sender)
					editor.OverwriteMode = overwriteMode;
			}
		}

		#region Editor Events handling
		/// <summary>
		/// Shows ContextMenu 
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void currentEditor_ContextMenuRequested(object sender, ContextMenuRequestEventArgs e)
		{
			// For mouse requests over text or document areas this handler shows nothing; for other
			// hit targets, and for requests not caused by the mouse, it shows popupMenu1.
			if (e.CausedByMouse)
			{
				SyntaxEditor editor = sender as SyntaxEditor;
				if (editor != null)
				{
					switch (editor.HitTest(e.MouseLocation).Target)
					{
						case SyntaxEditorHitTestTarget.Document :
						case SyntaxEditorHitTestTarget.EmptyTagText :
						case SyntaxEditorHitTestTarget.LineModificationMarginAdded :
						case SyntaxEditorHitTestTarget.LineModificationMarginModified :
						case SyntaxEditorHitTestTarget.LineModificationMarginReverted :
						case SyntaxEditorHitTestTarget.Space :
						case SyntaxEditorHitTestTarget.Tag :
						case SyntaxEditorHitTestTarget.Text :						
							return;
					}
				}
			}
			// Shows the designer's popupMenu1 at the current mouse position.
			popupMenu1.ShowPopup(Control.MousePosition);
		}

		/// <summary>
		/// Overlay mode changed
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event arguments</param>
		private void currentEditor_OverwriteModeChanged(object sender, EventArgs e)
		{
			// Pressing Insert in one editor sets the shared mode from CurrentEditor and pushes it
			// to every editor of every registered form except the one that raised the change.
			overwriteMode = CurrentEditor.OverwriteMode;
			foreach (EditorBaseFormDevX form in listEditorForms)
			{
				form.UpdateOverwriteMode(sender);
				foreach (SyntaxEditor editor in form.editors)
				{
					if (editor != sender)
						editor.OverwriteMode = overwriteMode;
				}
			}
			UpdateOverwritePanel();
		}

		/// <summary>
		/// Occurred when the selection has changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private void CurrentEditor_SelectionChanged(object sender, SelectionEventArgs e)
		{
		}
		/// <summary>
		/// Occurred when the mouse button is pressed
		/// </summary>
		/// <param name="sender">The sender.</param> 
		/// <param name="e">The event arguments.</param>
		private static void currentEditor_ViewMouseDown(object sender, EditorViewMouseEventArgs e)
		{
			// A left click in the line selection margin toggles a bookmark on that line; the
			// handler is static and uses only the event arguments.
			if ((e.HitTestResult.Target == SyntaxEditorHitTestTarget.LineSelectionMargin) &&
				(e.Button == MouseButtons.Left))
			{
				SyntaxEditor editor = sender as SyntaxEditor;
				if (editor != null)
				{
					// Clicks below the bottom of the margin bounds of the hit line are ignored.
					if (e.HitTestResult.DisplayLineSelectionMarginBounds.Bottom < e.Y)
						return;
					if (e.HitTestResult.DocumentLine.LineIndicators.Contains(BookmarkLineIndicator.DefaultName))
					{
						e.HitTestResult.DocumentLine.LineIndicators.Clear(BookmarkLineIndicator.DefaultName);
					}
					else
					{
						e.HitTestResult.DocumentLine.LineIndicators.Add(new BookmarkLineIndicator());
					}
				}
			}
		}
		/// <summary>
		/// Show ToolTip for compilers error
		/// </summary>
		/// <param name="sender">The sender.</param> 
		/// <param name="e">The event arguments.</param>
		void currentEditor_ViewMouseHover(object sender, EditorViewMouseEventArgs e)
		{
			// The error layer is read from CurrentEditor's document, not the sender's; without a
			// layer no tooltip is set.
			var spanIndicatorLayer = CurrentEditor.Document.SpanIndicatorLayers[CompilerErrorSpanIndicator.DefaultName];
			if (spanIndicatorLayer == null)
			{
				return;
			}
			// IndexOf returns a negative index when no indicator covers the hovered offset.
			int index = spanIndicatorLayer.IndexOf(e.HitTestResult.Offset);
			if (index >= 0)
			{
				var indicator = spanIndicatorLayer[index];
				if (indicator.Tag is CompilerError)
				{
					// The error text is escaped because tooltip text is read as IntelliPrompt
					// markup, so characters such as '<' in a message show literally.
					e.ToolTipText = IntelliPrompt.EscapeMarkupText(((CompilerError)(indicator.Tag)).ErrorText);
				}
			}			
		}
		#endregion

		/// <summary>
		/// Apply the case auto correct option to all the editors.
		/// </summary>
		private void SetCaseAutoCorrect()
		{
			// Each Set method copies one shared option onto this form's editors; OnLoad calls them
			// once and the matching Handle methods call them for every registered form.
			foreach (SyntaxEditor editor in editors)
			{
				editor.Document.AutoCaseCorrectEnabled = options.AutoCorrectCase;
			}
		}
	    /// <summary>
	    /// Sets the font.
	    /// </summary>
	    /// <param name="font">The font.</param>
	    protected void SetFontInternal(Font font)
	    {
	    	// Applies the font to this form's editors only; SetFont calls it for every registered
	    	// form.
	    	foreach (SyntaxEditor editor in editors)
	    	{
	    		editor.Font = font;
	    	}
	    }

	    /// <summary>
	    /// Sets the default font.
	    /// </summary>
	    protected void SetDefaultFontInternal()
	    {
	    	foreach (SyntaxEditor editor in editors)
	    	{
	    		// ResetFont returns each editor to its ambient default font.
	    		editor.ResetFont();
	    	}
	    }
        /// <summary>
        /// Apply the highlight current line option to all the editors.
        /// </summary>
        private void SetHighlightCurrentLine()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.CurrentLineHighlightingVisible = options.HighlightCurrentLine;
            }
        }
        /// <summary>
        /// Apply the case mark line to all the editors.
        /// </summary>
        private void SetMarkLineModification()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.Document.LineModificationMarkingEnabled = options.MarkLineModifications;
            }
        }
        /// <summary>
        /// Apply the Whitespaces at the end of line option to all the editors.
        /// </summary>
        private void SetShowLineEndMarkers()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.WhitespaceLineEndsVisible = options.ShowLineEndMarkers;
            }
        }
        /// <summary>
        /// Apply the case show line numbers option to all the editors.
        /// </summary>
        private void SetShowLineNumbers()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.LineNumberMarginVisible = options.ShowLineNumbers;
            }
        }

        /// <summary>
        /// Apply the case Indentation guides option to all the editors.
        /// </summary>
        private void SetShowIndentationGuides()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.IndentationGuidesVisible = options.ShowIndentationGuides;
            }
        }

        /// <summary>
        /// Apply the case spaces option to all the editors.
        /// </summary>
        private void SetShowWhitespaces()
        {
            foreach (SyntaxEditor editor in editors)
            {
                editor.WhitespaceSpacesVisible = options.ShowWhitespaces;
                // One option controls both spaces and tabs, while the toggle command reads only
                // WhitespaceSpacesVisible to decide the new value.
                editor.WhitespaceTabsVisible = options.ShowWhitespaces;
            }
        }

		/// <summary>
		/// Applies the case auto correct choice.
		/// </summary>
		private static void HandleCaseAutoCorrect(bool enabled)
		{
			// Stores the choice in the shared options, then applies it to every registered form;
			// forms loaded later pick it up in OnLoad.
			options.AutoCorrectCase = enabled;
			foreach (EditorBaseFormDevX form in listEditorForms)
			{
				form.SetCaseAutoCorrect();
			}
		}
        /// <summary>
        /// Change the highlight current line option to all opened intsances.
        /// </summary>
        private static void HandleHighlightCurrentLine(bool show)
        {
            options.HighlightCurrentLine = show;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetHighlightCurrentLine();
            }
        }
        /// <summary>
        /// Change the mark line on all opened intsances.
        /// </summary>
        private static void HandleMarkLineModification(bool mark)
        {
            options.MarkLineModifications = mark;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetMarkLineModification();
            }
        }
        /// <summary>
        /// Change the show whitespaces at the end of lines option to all opened intsances.
        /// </summary>
        private static void HandleShowLineEndMarkers(bool show)
        {
            options.ShowLineEndMarkers = show;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetShowLineEndMarkers();
            }
        }
	    /// <summary>
	    /// Change the font on all opened intsances.
	    /// </summary>
	    public static void SetFont(Font font)
	    {
	    	// Nothing is stored, so a form loaded after this call keeps its own font unless the
	    	// call is repeated.
	    	foreach (EditorBaseFormDevX form in listEditorForms)
	    	{
	    		form.SetFontInternal(font);
	    	}
	    }

	    /// <summary>
	    /// Change the font on all opened intsances to default one.
	    /// </summary>
	    public static void SetDefaultFont()
	    {
	    	foreach (EditorBaseFormDevX form in listEditorForms)
	    	{
	    		form.SetDefaultFontInternal();
	    	}
	    }
	    /// <summary>
        /// Change the indentation guides on all opened intsances.
        /// </summary>
        private static void HandleShowIndentationGuides(bool show)
        {
            options.ShowIndentationGuides = show;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetShowIndentationGuides();
            }
        }
        /// <summary>
        /// Change the line numbers option on all opened intsances.
        /// </summary>
        private static void HandleShowLineNumbers(bool show)
        {
            options.ShowLineNumbers = show;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetShowLineNumbers();
            }
        }
        /// <summary>
        /// Change the show spaces option on all opened intsances.
        /// </summary>
        private static void HandleShowWhitespaces(bool show)
        {
            options.ShowWhitespaces = show;
            foreach (EditorBaseFormDevX form in listEditorForms)
            {
                form.SetShowWhitespaces();
            }
        }

		/// <summary>
		/// Inserts/Removes a bookmark.
		/// </summary>
		private void HandleBookmarkToggle()
		{
			if (CurrentEditor == null)
				return;
			// Both branches act on the caret line: an existing bookmark is removed, otherwise one
			// is added at the caret's line.
			if (CurrentEditor.SelectedView.CurrentDocumentLine.LineIndicators.Contains(BookmarkLineIndicator.DefaultName))
			{
				CurrentEditor.SelectedView.CurrentDocumentLine.LineIndicators.Clear(BookmarkLineIndicator.DefaultName);
			}
			else
			{
				CurrentEditor.Document.LineIndicators.Add(new BookmarkLineIndicator(),
					CurrentEditor.Caret.DocumentPosition.Line);
			}
		}

		/// <summary>
		/// Moves the caret to the next bookmark.
		/// </summary>
		private void HandleBookmarkNext()
		{
			if (CurrentEditor == null)
				return;
			// Moves to the next line holding a bookmark indicator; UpdateCommand enables this only
			// while bookmarks exist.
			CurrentEditor.SelectedView.GotoNextLineIndicator(BookmarkLineIndicator.DefaultName);
		}

		/// <summary>
		/// Moves the caret to the previous bookmark.
		/// </summary>
		private void HandleBookmarkPrev()
		{
			if (CurrentEditor == null)
				return;
			CurrentEditor.SelectedView.GotoPreviousLineIndicator(BookmarkLineIndicator.DefaultName);
		}

		/// <summary>
		/// Removes all the bookmarks.
		/// </summary>
		private void HandleBookmarksClear()
		{
			if (CurrentEditor == null)
				return;
			CurrentEditor.Document.LineIndicators.Clear(BookmarkLineIndicator.DefaultName);
		}

		private void HandleStartOutlining()
		{
			// Automatic mode lets the document build outline nodes itself.
			CurrentEditor.Document.Outlining.Mode = OutliningMode.Automatic;
		}

		private void HandleStopOutlining()
		{
			// Nodes are cleared before the mode is set to None, and RefreshOutlining then updates
			// the view.
			CurrentEditor.Document.Outlining.Clear();
			CurrentEditor.Document.Outlining.Mode = OutliningMode.None;
			CurrentEditor.RefreshOutlining();
		}

		private void HandleToggleOutlining()
		{
			// The expanded state that decides the action comes from the node at the caret, else
			// the node just before the caret, else the first top-level node, else defaults to
			// true.
			bool expanded = true;
			if (CurrentEditor.Document.Outlining.RootNode.Count > 0)
				expanded = CurrentEditor.Document.Outlining.RootNode[0].Expanded;
			var node = CurrentEditor.Document.Outlining.RootNode.FindNodeRecursive(CurrentEditor.Caret.Offset);
			if (node != null)
			{
				expanded = node.Expanded;
			}
			else if (CurrentEditor.Caret.Offset > 0)
			{
				// Checking one offset back catches a caret sitting right after a region's end.
				node = CurrentEditor.Document.Outlining.RootNode.FindNodeRecursive(CurrentEditor.Caret.Offset - 1);
				if (node != null)
				{
					expanded = node.Expanded;
				}
			}
			// The action covers all descendants of the root, not just the node found: if that node
			// was expanded everything collapses, otherwise everything expands.
			if (expanded)
			{
				CurrentEditor.Document.Outlining.RootNode.CollapseDescendants();
			}
			else
			{
				CurrentEditor.Document.Outlining.RootNode.ExpandDescendants();
			}
		}

		/// <summary>
		/// Updates the caps lock panel.
		/// </summary>
		private void UpdateCapsLockPanel()
		{
		}

		/// <summary>
		/// Updates the overwrite panel.
		/// </summary>
		private void UpdateOverwritePanel()
		{
		}

		#region Find, advanced find and replace
		/// <summary>
		/// Determines whether the specified form is alive (i.e. non-null and non-disposed).
		/// </summary>
		/// <param name="form">The Form object to the test. Can be <see langword="null"/>.</param>
		/// <returns>
		/// 	<c>true</c> if the specified form is alive; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsFormAlive(Form form)
		{
			// A modeless dialog closed by the user is disposed while the static field still refers
			// to it, so this test makes the open methods build a new one.
			return ((form != null) && (!form.IsDisposed));
		}
		/// <summary>
		/// Opens the find dialog.
		/// </summary>
		private void OpenFind(SyntaxEditor editor)
		{
			// The dialog is made only when none is alive; its Closed handler returns focus to its
			// owner.
			if (!IsFormAlive(findForm))
			{
				// The dialog is created once and reused for every form, with the shared options.
				findForm = new FindFormDevX(editor, m_objFindReplaceOptions);
				findForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				findForm.TopLevel = true;
                findForm.Owner = this;
				findForm.Closed += findForm_Closed;
			}
			// The other dialog is closed so only one of the two is open.
			if (IsFormAlive(findReplaceForm))
			{
				findReplaceForm.Close();
			}
			// Show and Select bring an existing dialog to the front and give it focus.
			findForm.Show();
			findForm.Select();
		}
		
		/// <summary>
		/// Opens the find/replace dialog.
		/// </summary>
		private void OpenFindReplace(SyntaxEditor editor)
		{
			if (!IsFormAlive(findReplaceForm))
			{
				// Built with the same shared options as the find dialog, so search text and flags
				// carry over between them.
				findReplaceForm = new FindReplaceForm(editor, m_objFindReplaceOptions);
				findReplaceForm.TopLevel = true;
                findReplaceForm.Owner = this;
				findReplaceForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				findReplaceForm.Closed += findForm_Closed;
			}
			if (IsFormAlive(findForm))
			{
				findForm.Close();
			}
			findReplaceForm.Show();
			findReplaceForm.Select();
		}


		/// <summary>
		/// Occurs when the find dialog is closed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private static void findForm_Closed(object sender, EventArgs e)
		{
			// Focus goes back to the dialog's owner, which OnActivated keeps set to the editor
			// form activated most recently.
			if ((sender != null) && (sender is Form))
			{
                Form dialog = (Form)sender;
				if (dialog.Owner != null)
				{
					dialog.Owner.Select();
				}
			}
		}
		/// <summary>
		/// Handles the find next/previous commands.
		/// </summary>
		/// <param name="searchUp">if set to <c>true</c> search up, otherwise search down.</param>
		private void HandleFindNext(bool searchUp)
		{
			// The dialog's own direction is saved, overridden for this one search, and restored
			// afterwards.
			bool searchUpFlag = m_objFindReplaceOptions.SearchUp;
			m_objFindReplaceOptions.SearchUp = searchUp;
			FindFormDevX.Find(currentEditor, m_objFindReplaceOptions);
			m_objFindReplaceOptions.SearchUp = searchUpFlag;
		}
		#endregion
		/// <summary>
		/// Inserts the surrounding text to the selected area.
		/// </summary>
		/// <param name="preText">The pre text.</param>
		/// <param name="postText">The post text.</param>
		protected void InsertSurroundingText(string preText, string postText)
		{
			CurrentEditor.SelectedView.InsertSurroundingText(preText, postText);
		}

		/// <summary>
		/// Starts the semantic parser service.
		/// </summary>
		public static void StartSemanticParserService()
		{
			// Starts and stops a static service, not one bound to this form.
			SemanticParserService.Start();
		}

		/// <summary>
		/// Stops the semantic parser service.
		/// </summary>
		public static void StopSemanticParserService()
		{
			SemanticParserService.Stop();
		}

		/// <summary>
		/// Gets or sets the current CES options model.
		/// </summary>
		/// <value>The current options model.</value>
		protected internal static EditorBaseOptions CurrentBaseOptions
		{
			get
			{
				// Created on first read, so this getter never returns null.
				if (currentBaseOptions == null)
				{
					currentBaseOptions = new EditorBaseOptions();
				}
				return currentBaseOptions;
			}
			set
			{
				// Null resets the held instance if there is one; otherwise the values are copied
				// into the held instance with Init, creating it first if needed.
				if (value == null)
				{
					if (currentBaseOptions != null)
					{
						currentBaseOptions.Reset();
					}
				}
				else
				{
					if (currentBaseOptions == null)
					{
						currentBaseOptions = new EditorBaseOptions();
					}
					currentBaseOptions.Init(value);
				}
			}
		}

		/// <summary>
		/// Gets the auto replace linear collection.
		/// </summary>
		/// <value>The auto replace collection.</value>
		protected static AutoReplaceEntryCollection AutoReplaceCollection
		{
			get
			{
				return autoReplaceCollection;
			}
		}

		/// <summary>
		/// Applies the current CES options model to all opened instances.
		/// </summary>
		/// <param name="o">The options model to apply.</param>
		public static void ApplyBaseOptions(EditorBaseOptions o)
		{
			// o must be non-null because its entries are read below; its values are copied into
			// CurrentBaseOptions and the object itself is applied to every registered form's
			// editors.
			CurrentBaseOptions = o;
			foreach (EditorBaseFormDevX form in listEditorForms)
			{
				form.SetBaseOptionsInternal(o);
			}

			// The shared collection is rebuilt with one AutoReplaceEntry for each key of the
			// options' dictionary, paired with that key's value.
			AutoReplaceCollection.Clear();
			foreach (string key in o.AutoReplaceEntries.Keys)
			{
				AutoReplaceCollection.Add(new ActiproSoftware.SyntaxEditor.AutoReplaceEntry(key, o.AutoReplaceEntries[key]));
			}
		}

		/// <summary>
		/// Adds an auto replace trigger to the syntax language.
		/// </summary>
		/// <param name="language">The SyntaxLanguage object.</param>
		protected static void AddAutoReplaceTriggerToLanguage(SyntaxLanguage language)
		{
			try
			{
				// The finally block takes the language out of update mode even if building the
				// trigger throws.
				language.IsUpdating = true;
				string key = "AutoReplaceTrigger";
				// An existing trigger under the same key is removed first, so calling this again
				// replaces it instead of adding a second one.
				if (language.Triggers.Contains(key))
				{
					Trigger trigger = language.Triggers[key];
					language.Triggers.Remove(trigger);
				}
				// Auto-replace fires when a tab, a space or a carriage return is typed.
				CharClass triggerChars = new CharClass();
				triggerChars.Add('\x0009'); //tab
				triggerChars.Add(' ');
				triggerChars.Add('\x000D'); //carriage return
				AutoReplaceTrigger autoReplaceTrigger = new AutoReplaceTrigger(key, triggerChars);
				autoReplaceTrigger.AllowGlobalLookup = true;
				// The trigger is valid in the language's default state and in every lexical state
				// whose transition state is null.
				autoReplaceTrigger.ValidLexicalStates.Add(language.DefaultLexicalState);
				language.Triggers.Add(autoReplaceTrigger);
				foreach (ILexicalState state in language.LexicalStates)
				{
					if (state.LexicalStateTransitionLexicalState == null)
						autoReplaceTrigger.ValidLexicalStates.Add(state);
				}
			}
			finally
			{
				language.IsUpdating = false;
			}
		}

		private void DisableRibbonMenu(object sender, RibbonCustomizationMenuEventArgs e)
		{
			// Turns off the ribbon's right-click customization menu.
			e.ShowCustomizationMenu = false;
		}

		private void barCompile_ItemClick(object sender, ItemClickEventArgs e)
		{
		}

		/// <summary>
		/// Applies the CES options to the instance of EditorBaseFormDevX
		/// </summary>
		/// <param name="baseOptions">Options</param>
		protected internal void SetBaseOptionsInternal(EditorBaseOptions baseOptions)
		{
			foreach (SyntaxEditor editor in editors)
			{
				// A null font resets each editor to its default font; otherwise the given font is
				// assigned.
				if (baseOptions.Font == null)
				{
					editor.ResetFont();
				}
				else
				{
					editor.Font = baseOptions.Font;
				}
				editor.BracketHighlightingVisible = baseOptions.BracketHighlighting;
				editor.Document.TabSize = baseOptions.TabSize;
				editor.Document.AutoConvertTabsToSpaces = baseOptions.AutoConvertTabsToSpaces;
				editor.AutoReplaceTriggersEnabled = baseOptions.EnableAutoReplace;
				// The IntelliPropmtEnabled option switches semantic parsing for each document.
				editor.Document.SemanticParsingEnabled = baseOptions.IntelliPropmtEnabled;
			}
		}


		/// <summary>
		/// Ribbon frame painter whose GetIcon returns null, so no icon is drawn in the painted
		/// title bar even though the form's Icon is set.
		/// </summary>
		public class EditorRibbonFormPainter : RibbonFormPainter
		{
			public EditorRibbonFormPainter(RibbonForm f, UserLookAndFeel lookAndFeel) : base(f, lookAndFeel)
			{
			}

			protected override Icon GetIcon()
			{
				return null;
			}
		}

		/// <summary>
		/// Uses the painter above with the default look and feel for this form's border.
		/// </summary>
		protected override FormPainter CreateFormBorderPainter()
		{
			return new EditorRibbonFormPainter(this, UserLookAndFeel.Default);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer's component container before the base form cleans up.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private RibbonControl ribbon;
		private RibbonPage ribbonPage1;
		private RibbonPageGroup ribbonGroupFile;
		private RibbonStatusBar ribbonStatusBar;
		private BarButtonItem barSave;
		private BarButtonItem barCompile;
		private BarManager barManager1;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem cmdSave;
		private RibbonPageGroup ribbonGroupAction;
		private RibbonPageGroup ribbonGroupEdit;
		private BarButtonItem barButtonItem1;
		private BarButtonItem barUndo;
		private BarButtonItem barRedo;
		private BarButtonItem barCut;
		private BarButtonItem barButtonItem2;
		private BarButtonItem barCopy;
		private BarButtonItem barPaste;
		private RibbonPageGroup ribbonGroupIndent;
		private BarButtonItem barIntendDecrese;
		private BarButtonItem barIntendIncrese;
		private BarButtonItem barComment;
		private RibbonPageGroup ribbonGroupView;
		private BarButtonItem barUncomment;
		private BarButtonItem barFind;
		private BarButtonItem barReplace;
		private BarCheckItem barLineNumbers;
		private BarCheckItem barOutput;
		private BarButtonItem cmdCompile;
		private BarButtonItem cmdUndo;
		private BarButtonItem cmdRedo;
		private BarButtonItem cmdCut;
		private BarButtonItem cmdCopy;
		private BarButtonItem cmdPaste;
		private BarButtonItem cmdIntendDecrese;
		private BarButtonItem cmdIntendIcrese;
		private BarButtonItem cmdComment;
		private BarButtonItem cmdUncomment;
		private BarButtonItem cmdFind;
		private BarButtonItem cmdReplace;
		private BarButtonItem cmdGoTo;
		private BarButtonItem cmdBookmarkToggle;
		private BarButtonItem cmdBookmarkNext;
		private BarButtonItem cmdBookmarkPrev;
		private BarButtonItem cmdBookmarkClear;
		private BarCheckItem cmdCaseAutoCorrect;
		private BarCheckItem cmdHighlightCurrentLine;
		private BarCheckItem cmdMarkLineModifications;
		private BarCheckItem cmdShowWhitespaces;
		private BarCheckItem cmdShowLineEndMarkers;
		private BarButtonItem cmdTabifySelectedLines;
		private BarButtonItem cmdUntabifySelectedLines;
		private BarButtonItem cmdConvertSpacesToTabs;
		private BarButtonItem cmdConvertTabsToSpaces;
		private BarButtonItem cmdToggleOutlining;
		private BarButtonItem cmdStartOutlining;
		private BarButtonItem cmdStopOutlining;
		protected internal PopupMenu popupMenu1;
		private BarButtonItem cmdTrimTrailingWhitespaces;
		private BarSubItem barSubItem1;
		private BarSubItem barSubItem2;
		private BarSubItem barSubItem3;
		private BarButtonItem barButtonItem4;
		private BarSubItem Outlining;
		public BarStaticItem statusLanguage;
		public BarStaticItem statusLineColumnNumber;
		private BarButtonItem barButtonItem3;
		private BarAndDockingController barAndDockingController1;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditorBaseFormDevX));
			ribbon = new RibbonControl();
			barSave = new BarButtonItem();
			barCompile = new BarButtonItem();
			barButtonItem1 = new BarButtonItem();
			barUndo = new BarButtonItem();
			barRedo = new BarButtonItem();
			barCut = new BarButtonItem();
			barCopy = new BarButtonItem();
			barPaste = new BarButtonItem();
			barIntendDecrese = new BarButtonItem();
			barIntendIncrese = new BarButtonItem();
			barComment = new BarButtonItem();
			barUncomment = new BarButtonItem();
			barFind = new BarButtonItem();
			barReplace = new BarButtonItem();
			barLineNumbers = new BarCheckItem();
			barOutput = new BarCheckItem();
			statusLanguage = new BarStaticItem();
			statusLineColumnNumber = new BarStaticItem();
			barButtonItem3 = new BarButtonItem();
			ribbonPage1 = new RibbonPage();
			ribbonGroupFile = new RibbonPageGroup();
			ribbonGroupAction = new RibbonPageGroup();
			ribbonGroupEdit = new RibbonPageGroup();
			ribbonGroupIndent = new RibbonPageGroup();
			ribbonGroupView = new RibbonPageGroup();
			ribbonStatusBar = new RibbonStatusBar();
			barManager1 = new BarManager();
			barDockControlTop = new BarDockControl();
			barDockControlBottom = new BarDockControl();
			barDockControlLeft = new BarDockControl();
			barDockControlRight = new BarDockControl();
			cmdSave = new BarButtonItem();
			cmdCompile = new BarButtonItem();
			cmdUndo = new BarButtonItem();
			cmdRedo = new BarButtonItem();
			cmdCut = new BarButtonItem();
			cmdCopy = new BarButtonItem();
			cmdPaste = new BarButtonItem();
			cmdIntendDecrese = new BarButtonItem();
			cmdIntendIcrese = new BarButtonItem();
			cmdComment = new BarButtonItem();
			cmdUncomment = new BarButtonItem();
			cmdFind = new BarButtonItem();
			cmdReplace = new BarButtonItem();
			cmdGoTo = new BarButtonItem();
			cmdBookmarkToggle = new BarButtonItem();
			cmdBookmarkNext = new BarButtonItem();
			cmdBookmarkPrev = new BarButtonItem();
			cmdBookmarkClear = new BarButtonItem();
			cmdCaseAutoCorrect = new BarCheckItem();
			cmdHighlightCurrentLine = new BarCheckItem();
			cmdMarkLineModifications = new BarCheckItem();
			cmdShowWhitespaces = new BarCheckItem();
			cmdShowLineEndMarkers = new BarCheckItem();
			cmdTabifySelectedLines = new BarButtonItem();
			cmdUntabifySelectedLines = new BarButtonItem();
			cmdConvertSpacesToTabs = new BarButtonItem();
			cmdConvertTabsToSpaces = new BarButtonItem();
			cmdToggleOutlining = new BarButtonItem();
			cmdStartOutlining = new BarButtonItem();
			cmdStopOutlining = new BarButtonItem();
			cmdTrimTrailingWhitespaces = new BarButtonItem();
			barSubItem1 = new BarSubItem();
			barSubItem2 = new BarSubItem();
			barSubItem3 = new BarSubItem();
			barButtonItem4 = new BarButtonItem();
			Outlining = new BarSubItem();
			barButtonItem2 = new BarButtonItem();
			popupMenu1 = new PopupMenu();
			barAndDockingController1 = new BarAndDockingController();
			((ISupportInitialize)ribbon).BeginInit();
			((ISupportInitialize)barManager1).BeginInit();
			((ISupportInitialize)popupMenu1).BeginInit();
			((ISupportInitialize)barAndDockingController1).BeginInit();
			SuspendLayout();
			// 
			// ribbon
			// 
			ribbon.Controller = barAndDockingController1;
			ribbon.ExpandCollapseItem.Id = 0;
			ribbon.Items.AddRange(new BarItem[] {
				ribbon.ExpandCollapseItem,
				barSave,
				barCompile,
				barButtonItem1,
				barUndo,
				barRedo,
				barCut,
				barCopy,
				barPaste,
				barIntendDecrese,
				barIntendIncrese,
				barComment,
				barUncomment,
				barFind,
				barReplace,
				barLineNumbers,
				barOutput,
				statusLanguage,
				statusLineColumnNumber,
				barButtonItem3});
			ribbon.Location = new Point(0, 0);
			ribbon.MaxItemId = 21;
			ribbon.Name = "ribbon";
			ribbon.Pages.AddRange(new RibbonPage[] { ribbonPage1 });
			ribbon.RibbonStyle = RibbonControlStyle.Office2013;
			ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
			ribbon.ShowDisplayOptionsMenuButton = DevExpress.Utils.DefaultBoolean.False;
			ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
			ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Hide;
			ribbon.ShowToolbarCustomizeItem = false;
			ribbon.Size = new Size(1006, 122);
			ribbon.StatusBar = ribbonStatusBar;
			ribbon.Toolbar.ShowCustomizeItem = false;
			ribbon.ShowCustomizationMenu += DisableRibbonMenu;
			// 
			// barSave
			// 
			barSave.Caption = "Save";
			barSave.Id = 2;
			barSave.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Save);
			barSave.Name = "barSave";
			barSave.RibbonStyle = RibbonItemStyles.Large;
			barSave.Tag = "cmdSave";
			// 
			// barCompile
			// 
			barCompile.Caption = "Compile";
			barCompile.Id = 3;
			barCompile.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Compile);
			barCompile.Name = "barCompile";
			barCompile.RibbonStyle = RibbonItemStyles.Large;
			barCompile.Tag = "cmdCompile";
			barCompile.ItemClick += barCompile_ItemClick;
			// 
			// barButtonItem1
			// 
			barButtonItem1.Caption = "barButtonItem1";
			barButtonItem1.Id = 4;
			barButtonItem1.Name = "barButtonItem1";
			// 
			// barUndo
			// 
			barUndo.Caption = "Undo";
			barUndo.Id = 5;
			barUndo.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Undo);
			barUndo.Name = "barUndo";
			barUndo.RibbonStyle = RibbonItemStyles.Large;
			barUndo.Tag = "cmdUndo";
			// 
			// barRedo
			// 
			barRedo.Caption = "Redo";
			barRedo.Id = 6;
			barRedo.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Redo);
			barRedo.Name = "barRedo";
			barRedo.RibbonStyle = RibbonItemStyles.Large;
			barRedo.Tag = "cmdRedo";
			// 
			// barCut
			// 
			barCut.Caption = "Cut";
			barCut.Id = 7;
			barCut.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Cut);
			barCut.Name = "barCut";
			barCut.RibbonStyle = RibbonItemStyles.Large;
			barCut.Tag = "cmdCut";
			// 
			// barCopy
			// 
			barCopy.Caption = "Copy";
			barCopy.Id = 8;
			barCopy.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Copy);
			barCopy.Name = "barCopy";
			barCopy.RibbonStyle = RibbonItemStyles.Large;
			barCopy.Tag = "cmdCopy";
			// 
			// barPaste
			// 
			barPaste.Caption = "Paste";
			barPaste.Id = 9;
			barPaste.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Paste);
			barPaste.Name = "barPaste";
			barPaste.RibbonStyle = RibbonItemStyles.Large;
			barPaste.Tag = "cmdPaste";
			// 
			// barIntendDecrese
			// 
			barIntendDecrese.Caption = "Decrease";
			barIntendDecrese.Id = 10;
			barIntendDecrese.ImageOptions.Image = IconsExtensions.Ribbon(Icons.IndentDecrease);
			barIntendDecrese.Name = "barIntendDecrese";
			barIntendDecrese.RibbonStyle = RibbonItemStyles.Large;
			barIntendDecrese.Tag = "cmdIndentDecrease";
			// 
			// barIntendIncrese
			// 
			barIntendIncrese.Caption = "Increase";
			barIntendIncrese.Id = 11;
			barIntendIncrese.ImageOptions.Image = IconsExtensions.Ribbon(Icons.IndentIncrease);
			barIntendIncrese.Name = "barIntendIncrese";
			barIntendIncrese.RibbonStyle = RibbonItemStyles.Large;
			barIntendIncrese.Tag = "cmdIndentIncrease";
			// 
			// barComment
			// 
			barComment.Caption = "Comment";
			barComment.Id = 12;
			barComment.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Comment);
			barComment.Name = "barComment";
			barComment.RibbonStyle = RibbonItemStyles.Large;
			barComment.Tag = "cmdComment";
			// 
			// barUncomment
			// 
			barUncomment.Caption = "Uncomment";
			barUncomment.Id = 13;
			barUncomment.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Uncomment);
			barUncomment.Name = "barUncomment";
			barUncomment.RibbonStyle = RibbonItemStyles.Large;
			barUncomment.Tag = "cmdUncomment";
			// 
			// barFind
			// 
			barFind.Caption = "Find";
			barFind.Id = 14;
			barFind.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Find);
			barFind.Name = "barFind";
			barFind.RibbonStyle = RibbonItemStyles.Large;
			barFind.Tag = "cmdFind";
			// 
			// barReplace
			// 
			barReplace.Caption = "Replace";
			barReplace.Id = 15;
			barReplace.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Replace);
			barReplace.Name = "barReplace";
			barReplace.RibbonStyle = RibbonItemStyles.Large;
			barReplace.Tag = "cmdReplace";
			// 
			// barLineNumbers
			// 
			barLineNumbers.Caption = "Line numbers";
			barLineNumbers.Id = 16;
			barLineNumbers.ImageOptions.Image = (System.Drawing.Image)resources.GetObject("barLineNumbers.ImageOptions.Image");
			barLineNumbers.Name = "barLineNumbers";
			barLineNumbers.RibbonStyle = RibbonItemStyles.Large;
			barLineNumbers.Tag = "cmdShowLineNumbers";
			// 
			// barOutput
			// 
			barOutput.Caption = "Output";
			barOutput.Id = 17;
			barOutput.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Output);
			barOutput.Name = "barOutput";
			barOutput.RibbonStyle = RibbonItemStyles.Large;
			barOutput.Tag = "cmdViewOutput";
			// 
			// statusLanguage
			// 
			statusLanguage.Caption = "barStaticItem1";
			statusLanguage.Id = 18;
			statusLanguage.Name = "statusLanguage";
			// 
			// statusLineColumnNumber
			// 
			statusLineColumnNumber.Caption = "barStaticItem1";
			statusLineColumnNumber.Id = 19;
			statusLineColumnNumber.Name = "statusLineColumnNumber";
			// 
			// barButtonItem3
			// 
			barButtonItem3.Caption = "Run";
			barButtonItem3.Id = 20;
			barButtonItem3.ImageOptions.Image = IconsExtensions.Ribbon(Icons.Run);
			barButtonItem3.Name = "barButtonItem3";
			barButtonItem3.RibbonStyle = RibbonItemStyles.Large;
			barButtonItem3.Tag = "cmdRun";
			// 
			// ribbonPage1
			// 
			ribbonPage1.Groups.AddRange(new RibbonPageGroup[] {
				ribbonGroupFile,
				ribbonGroupAction,
				ribbonGroupEdit,
				ribbonGroupIndent,
				ribbonGroupView});
			ribbonPage1.Name = "ribbonPage1";
			ribbonPage1.Text = "ribbonPage1";
			// 
			// ribbonGroupFile
			// 
			ribbonGroupFile.AllowTextClipping = false;
			ribbonGroupFile.ItemLinks.Add(barSave);
			ribbonGroupFile.Name = "ribbonGroupFile";
			ribbonGroupFile.ShowCaptionButton = false;
			ribbonGroupFile.Text = "File";
			// 
			// ribbonGroupAction
			// 
			ribbonGroupAction.AllowTextClipping = false;
			ribbonGroupAction.ItemLinks.Add(barButtonItem3);
			ribbonGroupAction.ItemLinks.Add(barCompile);
			ribbonGroupAction.Name = "ribbonGroupAction";
			ribbonGroupAction.ShowCaptionButton = false;
			ribbonGroupAction.Text = "Action";
			// 
			// ribbonGroupEdit
			// 
			ribbonGroupEdit.AllowTextClipping = false;
			ribbonGroupEdit.ItemLinks.Add(barUndo);
			ribbonGroupEdit.ItemLinks.Add(barRedo);
			ribbonGroupEdit.ItemLinks.Add(barCut);
			ribbonGroupEdit.ItemLinks.Add(barCopy);
			ribbonGroupEdit.ItemLinks.Add(barPaste);
			ribbonGroupEdit.Name = "ribbonGroupEdit";
			ribbonGroupEdit.ShowCaptionButton = false;
			ribbonGroupEdit.Text = "Edit";
			// 
			// ribbonGroupIndent
			// 
			ribbonGroupIndent.AllowTextClipping = false;
			ribbonGroupIndent.ItemLinks.Add(barIntendDecrese);
			ribbonGroupIndent.ItemLinks.Add(barIntendIncrese);
			ribbonGroupIndent.Name = "ribbonGroupIndent";
			ribbonGroupIndent.ShowCaptionButton = false;
			ribbonGroupIndent.Text = "Indent";
			// 
			// ribbonGroupView
			// 
			ribbonGroupView.AllowTextClipping = false;
			ribbonGroupView.ItemLinks.Add(barComment);
			ribbonGroupView.ItemLinks.Add(barUncomment);
			ribbonGroupView.ItemLinks.Add(barFind);
			ribbonGroupView.ItemLinks.Add(barReplace);
			ribbonGroupView.ItemLinks.Add(barLineNumbers);
			ribbonGroupView.ItemLinks.Add(barOutput);
			ribbonGroupView.Name = "ribbonGroupView";
			ribbonGroupView.ShowCaptionButton = false;
			ribbonGroupView.Text = "View";
			// 
			// ribbonStatusBar
			// 
			ribbonStatusBar.ItemLinks.Add(statusLanguage);
			ribbonStatusBar.ItemLinks.Add(statusLineColumnNumber);
			ribbonStatusBar.Location = new Point(0, 556);
			ribbonStatusBar.Name = "ribbonStatusBar";
			ribbonStatusBar.Ribbon = ribbon;
			ribbonStatusBar.Size = new Size(1006, 31);
			// 
			// barManager1
			// 
			barManager1.Controller = barAndDockingController1;
			barManager1.DockControls.Add(barDockControlTop);
			barManager1.DockControls.Add(barDockControlBottom);
			barManager1.DockControls.Add(barDockControlLeft);
			barManager1.DockControls.Add(barDockControlRight);
			barManager1.Form = this;
			barManager1.Items.AddRange(new BarItem[] {
				cmdSave,
				cmdCompile,
				cmdUndo,
				cmdRedo,
				cmdCut,
				cmdCopy,
				cmdPaste,
				cmdIntendDecrese,
				cmdIntendIcrese,
				cmdComment,
				cmdUncomment,
				cmdFind,
				cmdReplace,
				cmdGoTo,
				cmdBookmarkToggle,
				cmdBookmarkNext,
				cmdBookmarkPrev,
				cmdBookmarkClear,
				cmdCaseAutoCorrect,
				cmdHighlightCurrentLine,
				cmdMarkLineModifications,
				cmdShowWhitespaces,
				cmdShowLineEndMarkers,
				cmdTabifySelectedLines,
				cmdUntabifySelectedLines,
				cmdConvertSpacesToTabs,
				cmdConvertTabsToSpaces,
				cmdToggleOutlining,
				cmdStartOutlining,
				cmdStopOutlining,
				cmdTrimTrailingWhitespaces,
				barSubItem1,
				barSubItem2,
				barSubItem3,
				barButtonItem4,
				Outlining});
			barManager1.MaxItemId = 38;
			barManager1.ItemClick += barManager1_CommandClick;
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = DockStyle.Top;
			barDockControlTop.Location = new Point(0, 0);
			barDockControlTop.Manager = barManager1;
			barDockControlTop.Size = new Size(1006, 0);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = DockStyle.Bottom;
			barDockControlBottom.Location = new Point(0, 587);
			barDockControlBottom.Manager = barManager1;
			barDockControlBottom.Size = new Size(1006, 0);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = DockStyle.Left;
			barDockControlLeft.Location = new Point(0, 0);
			barDockControlLeft.Manager = barManager1;
			barDockControlLeft.Size = new Size(0, 587);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = DockStyle.Right;
			barDockControlRight.Location = new Point(1006, 0);
			barDockControlRight.Manager = barManager1;
			barDockControlRight.Size = new Size(0, 587);
			// 
			// cmdSave
			// 
			cmdSave.Caption = "Save";
			cmdSave.Id = 1;
			cmdSave.Name = "cmdSave";
			cmdSave.Tag = "cmdSave";
			// 
			// cmdCompile
			// 
			cmdCompile.Caption = "Compile";
			cmdCompile.Id = 2;
			cmdCompile.ImageOptions.Image = IconsExtensions.Small(Icons.Compile, BackColorType.Default);
			cmdCompile.Name = "cmdCompile";
			cmdCompile.Tag = "cmdCompile";
			// 
			// cmdUndo
			// 
			cmdUndo.Caption = "Undo";
			cmdUndo.Id = 3;
			cmdUndo.ImageOptions.Image = IconsExtensions.Small(Icons.Undo, BackColorType.Default);
			cmdUndo.Name = "cmdUndo";
			cmdUndo.Tag = "cmdUndo";
			// 
			// cmdRedo
			// 
			cmdRedo.Caption = "Redo";
			cmdRedo.Id = 4;
			cmdRedo.ImageOptions.Image = IconsExtensions.Small(Icons.Redo, BackColorType.Default);
			cmdRedo.Name = "cmdRedo";
			cmdRedo.Tag = "cmdRedo";
			// 
			// cmdCut
			// 
			cmdCut.Caption = "Cut";
			cmdCut.Id = 5;
			cmdCut.ImageOptions.Image = IconsExtensions.Small(Icons.Cut, BackColorType.Default);
			cmdCut.Name = "cmdCut";
			cmdCut.Tag = "cmdCut";
			// 
			// cmdCopy
			// 
			cmdCopy.Caption = "Copy";
			cmdCopy.Id = 6;
			cmdCopy.ImageOptions.Image = IconsExtensions.Small(Icons.Copy, BackColorType.Default);
			cmdCopy.Name = "cmdCopy";
			cmdCopy.Tag = "cmdCopy";
			// 
			// cmdPaste
			// 
			cmdPaste.Caption = "Paste";
			cmdPaste.Id = 7;
			cmdPaste.ImageOptions.Image = IconsExtensions.Small(Icons.Paste, BackColorType.Default);
			cmdPaste.Name = "cmdPaste";
			cmdPaste.Tag = "cmdPaste";
			// 
			// cmdIntendDecrese
			// 
			cmdIntendDecrese.Caption = "Decrese";
			cmdIntendDecrese.Id = 8;
			cmdIntendDecrese.ImageOptions.Image = IconsExtensions.Small(Icons.IndentDecrease, BackColorType.Default);
			cmdIntendDecrese.Name = "cmdIntendDecrese";
			cmdIntendDecrese.Tag = "cmdIndentDecrease";
			// 
			// cmdIntendIcrese
			// 
			cmdIntendIcrese.Caption = "Increse";
			cmdIntendIcrese.Id = 9;
			cmdIntendIcrese.ImageOptions.Image = IconsExtensions.Small(Icons.IndentIncrease, BackColorType.Default);
			cmdIntendIcrese.Name = "cmdIntendIcrese";
			cmdIntendIcrese.Tag = "cmdIndentIncrease";
			// 
			// cmdComment
			// 
			cmdComment.Caption = "Comment";
			cmdComment.Id = 10;
			cmdComment.ImageOptions.Image = IconsExtensions.Small(Icons.Comment, BackColorType.Default);
			cmdComment.Name = "cmdComment";
			cmdComment.Tag = "cmdComment";
			// 
			// cmdUncomment
			// 
			cmdUncomment.Caption = "Uncomment";
			cmdUncomment.Id = 11;
			cmdUncomment.ImageOptions.Image = IconsExtensions.Small(Icons.Uncomment, BackColorType.Default);
			cmdUncomment.Name = "cmdUncomment";
			cmdUncomment.Tag = "cmdUncomment";
			// 
			// cmdFind
			// 
			cmdFind.Caption = "Find";
			cmdFind.Id = 12;
			cmdFind.ImageOptions.Image = IconsExtensions.Small(Icons.Find, BackColorType.Default);
			cmdFind.Name = "cmdFind";
			cmdFind.Tag = "cmdFind";
			// 
			// cmdReplace
			// 
			cmdReplace.Caption = "Replace";
			cmdReplace.Id = 13;
			cmdReplace.ImageOptions.Image = IconsExtensions.Small(Icons.Replace, BackColorType.Default);
			cmdReplace.Name = "cmdReplace";
			cmdReplace.Tag = "cmdReplace";
			// 
			// cmdGoTo
			// 
			cmdGoTo.Caption = "Go To";
			cmdGoTo.Id = 15;
			cmdGoTo.ImageOptions.Image = IconsExtensions.Small(Icons.GoTo, BackColorType.Default);
			cmdGoTo.Name = "cmdGoTo";
			cmdGoTo.Tag = "cmdGoTo";
			// 
			// cmdBookmarkToggle
			// 
			cmdBookmarkToggle.Caption = "Toggle";
			cmdBookmarkToggle.Id = 16;
			cmdBookmarkToggle.Name = "cmdBookmarkToggle";
			cmdBookmarkToggle.Tag = "cmdBookmarkToggle";
			// 
			// cmdBookmarkNext
			// 
			cmdBookmarkNext.Caption = "Next";
			cmdBookmarkNext.Id = 17;
			cmdBookmarkNext.Name = "cmdBookmarkNext";
			cmdBookmarkNext.Tag = "cmdBookmarkNext";
			// 
			// cmdBookmarkPrev
			// 
			cmdBookmarkPrev.Caption = "Previous";
			cmdBookmarkPrev.Id = 18;
			cmdBookmarkPrev.Name = "cmdBookmarkPrev";
			cmdBookmarkPrev.Tag = "cmdBookmarkPrev";
			// 
			// cmdBookmarkClear
			// 
			cmdBookmarkClear.Caption = "Clear";
			cmdBookmarkClear.Id = 19;
			cmdBookmarkClear.Name = "cmdBookmarkClear";
			cmdBookmarkClear.Tag = "cmdBookmarkClear";
			// 
			// cmdCaseAutoCorrect
			// 
			cmdCaseAutoCorrect.Caption = "Auto correct";
			cmdCaseAutoCorrect.Id = 20;
			cmdCaseAutoCorrect.Name = "cmdCaseAutoCorrect";
			cmdCaseAutoCorrect.Tag = "cmdCaseAutoCorrect";
			// 
			// cmdHighlightCurrentLine
			// 
			cmdHighlightCurrentLine.Caption = "Highlight current line";
			cmdHighlightCurrentLine.Id = 21;
			cmdHighlightCurrentLine.Name = "cmdHighlightCurrentLine";
			cmdHighlightCurrentLine.Tag = "cmdHighlightCurrentLine";
			// 
			// cmdMarkLineModifications
			// 
			cmdMarkLineModifications.Caption = "Line Modification";
			cmdMarkLineModifications.Id = 22;
			cmdMarkLineModifications.Name = "cmdMarkLineModifications";
			cmdMarkLineModifications.Tag = "cmdMarkLineModifications";
			// 
			// cmdShowWhitespaces
			// 
			cmdShowWhitespaces.Caption = "White spaces";
			cmdShowWhitespaces.Id = 23;
			cmdShowWhitespaces.Name = "cmdShowWhitespaces";
			cmdShowWhitespaces.Tag = "cmdShowWhitespaces";
			// 
			// cmdShowLineEndMarkers
			// 
			cmdShowLineEndMarkers.Caption = "Line end markers";
			cmdShowLineEndMarkers.Id = 24;
			cmdShowLineEndMarkers.Name = "cmdShowLineEndMarkers";
			cmdShowLineEndMarkers.Tag = "cmdShowLineEndMarkers";
			// 
			// cmdTabifySelectedLines
			// 
			cmdTabifySelectedLines.Caption = "Tabify selected lines";
			cmdTabifySelectedLines.Id = 25;
			cmdTabifySelectedLines.Name = "cmdTabifySelectedLines";
			cmdTabifySelectedLines.Tag = "cmdTabifySelectedLines";
			// 
			// cmdUntabifySelectedLines
			// 
			cmdUntabifySelectedLines.Caption = "Untabify selected lines";
			cmdUntabifySelectedLines.Id = 26;
			cmdUntabifySelectedLines.Name = "cmdUntabifySelectedLines";
			cmdUntabifySelectedLines.Tag = "cmdUntabifySelectedLines";
			// 
			// cmdConvertSpacesToTabs
			// 
			cmdConvertSpacesToTabs.Caption = "Convert spaces to tabs";
			cmdConvertSpacesToTabs.Id = 27;
			cmdConvertSpacesToTabs.Name = "cmdConvertSpacesToTabs";
			cmdConvertSpacesToTabs.Tag = "cmdConvertSpacesToTabs";
			// 
			// cmdConvertTabsToSpaces
			// 
			cmdConvertTabsToSpaces.Caption = "Convert tabs to spaces";
			cmdConvertTabsToSpaces.Id = 28;
			cmdConvertTabsToSpaces.Name = "cmdConvertTabsToSpaces";
			cmdConvertTabsToSpaces.Tag = "cmdConvertTabsToSpaces";
			// 
			// cmdToggleOutlining
			// 
			cmdToggleOutlining.Caption = "Toggle";
			cmdToggleOutlining.Id = 29;
			cmdToggleOutlining.Name = "cmdToggleOutlining";
			cmdToggleOutlining.Tag = "cmdToggleOutlining";
			// 
			// cmdStartOutlining
			// 
			cmdStartOutlining.Caption = "Start";
			cmdStartOutlining.Id = 30;
			cmdStartOutlining.Name = "cmdStartOutlining";
			cmdStartOutlining.Tag = "cmdStartOutlining";
			// 
			// cmdStopOutlining
			// 
			cmdStopOutlining.Caption = "Stop";
			cmdStopOutlining.Id = 31;
			cmdStopOutlining.Name = "cmdStopOutlining";
			cmdStopOutlining.Tag = "cmdStopOutlining";
			// 
			// cmdTrimTrailingWhitespaces
			// 
			cmdTrimTrailingWhitespaces.Caption = "Trailing whitespaces";
			cmdTrimTrailingWhitespaces.Id = 32;
			cmdTrimTrailingWhitespaces.Name = "cmdTrimTrailingWhitespaces";
			cmdTrimTrailingWhitespaces.Tag = "cmdTrimTrailingWhitespaces";
			// 
			// barSubItem1
			// 
			barSubItem1.Caption = "Indent";
			barSubItem1.Id = 33;
			barSubItem1.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(cmdIntendDecrese),
				new LinkPersistInfo(cmdIntendIcrese)});
			barSubItem1.Name = "barSubItem1";
			// 
			// barSubItem2
			// 
			barSubItem2.Caption = "Bookmark";
			barSubItem2.Id = 34;
			barSubItem2.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(cmdBookmarkToggle),
				new LinkPersistInfo(cmdBookmarkNext),
				new LinkPersistInfo(cmdBookmarkPrev),
				new LinkPersistInfo(cmdBookmarkClear)});
			barSubItem2.Name = "barSubItem2";
			// 
			// barSubItem3
			// 
			barSubItem3.Caption = "Advanced";
			barSubItem3.Id = 35;
			barSubItem3.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(cmdCaseAutoCorrect),
				new LinkPersistInfo(cmdHighlightCurrentLine),
				new LinkPersistInfo(cmdMarkLineModifications),
				new LinkPersistInfo(cmdShowWhitespaces),
				new LinkPersistInfo(cmdShowLineEndMarkers),
				new LinkPersistInfo(cmdTrimTrailingWhitespaces, true),
				new LinkPersistInfo(cmdTabifySelectedLines, true),
				new LinkPersistInfo(cmdUntabifySelectedLines),
				new LinkPersistInfo(cmdConvertSpacesToTabs),
				new LinkPersistInfo(cmdConvertTabsToSpaces)});
			barSubItem3.Name = "barSubItem3";
			// 
			// barButtonItem4
			// 
			barButtonItem4.Caption = "barButtonItem4";
			barButtonItem4.Id = 36;
			barButtonItem4.Name = "barButtonItem4";
			// 
			// Outlining
			// 
			Outlining.Caption = "Outlining";
			Outlining.Id = 37;
			Outlining.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(cmdToggleOutlining),
				new LinkPersistInfo(cmdStartOutlining),
				new LinkPersistInfo(cmdStopOutlining)});
			Outlining.Name = "Outlining";
			// 
			// barButtonItem2
			// 
			barButtonItem2.Caption = "Redo";
			barButtonItem2.Id = 6;
			barButtonItem2.Name = "barButtonItem2";
			barButtonItem2.RibbonStyle = RibbonItemStyles.Large;
			barButtonItem2.Tag = "cmdRedo";
			// 
			// popupMenu1
			// 
			popupMenu1.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(BarLinkUserDefines.PaintStyle, cmdCompile, BarItemPaintStyle.CaptionGlyph),
				new LinkPersistInfo(cmdUndo, true),
				new LinkPersistInfo(cmdRedo),
				new LinkPersistInfo(cmdCut),
				new LinkPersistInfo(cmdCopy),
				new LinkPersistInfo(cmdPaste),
				new LinkPersistInfo(barSubItem1, true),
				new LinkPersistInfo(cmdComment, true),
				new LinkPersistInfo(cmdUncomment),
				new LinkPersistInfo(cmdFind, true),
				new LinkPersistInfo(cmdReplace),
				new LinkPersistInfo(cmdGoTo),
				new LinkPersistInfo(barSubItem2, true),
				new LinkPersistInfo(barSubItem3),
				new LinkPersistInfo(Outlining)});
			popupMenu1.Manager = barManager1;
			popupMenu1.Name = "popupMenu1";
			// 
			// barAndDockingController1
			// 
			barAndDockingController1.PropertiesBar.DefaultGlyphSize = new Size(16, 16);
			barAndDockingController1.PropertiesBar.DefaultLargeGlyphSize = new Size(32, 32);
			barAndDockingController1.PropertiesBar.ScaleIcons = false;
			// 
			// EditorBaseFormDevX
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(1006, 587);
			Controls.Add(ribbonStatusBar);
			Controls.Add(ribbon);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			Name = "EditorBaseFormDevX";
			Ribbon = ribbon;
			StartPosition = FormStartPosition.CenterParent;
			StatusBar = ribbonStatusBar;
			Text = "Editor";
			((ISupportInitialize)ribbon).EndInit();
			((ISupportInitialize)barManager1).EndInit();
			((ISupportInitialize)popupMenu1).EndInit();
			((ISupportInitialize)barAndDockingController1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

	}
}

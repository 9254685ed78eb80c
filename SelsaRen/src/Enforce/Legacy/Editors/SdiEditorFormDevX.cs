/*
 * A WinForms editor form that places one syntax editor above an output log in a DevExpress layout.
 * It registers that editor with the base class's editor list as the current editor. On load it
 * colors both editors to match the active skin, adds the auto-replace trigger to each editor's
 * language, applies the shared base options, and wires the log so that tagged compiler errors can
 * be shown. A command tagged with the output-view key toggles the log, and its check item mirrors
 * that state. Clicks and typing refresh the line and column shown in the status bar.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ActiproSoftware.SyntaxEditor;
using ActiproSoftware.Drawing;
using DevExpress.XtraBars;

namespace SelsaRen.Enforce.Legacy.Editors
{
    /// <summary>
    /// Base class for any single document user interface (SDI) editor.
    /// </summary>
    public class SdiEditorFormDevX : EditorBaseFormDevX
	{
        #region Control constants
        
        private const string CmdView = "mnuView";
        /// <summary>
        /// Compared with a bar item's Tag in both ExecuteCommand and UpdateCommand, so the toggle
        /// and its check state stay tied to the same command.
        /// </summary>
        private const string CmdViewOutput = "cmdViewOutput";

        private const string SdiEditorPanelManagerLayout = "SdiEditorPanelManagerLayout";
        #endregion
        
        // For including selected text and location in status bar
        private int columnNumber = 0;
        private int lineNumber = 0;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        /// <summary>
        /// The primary editor, created in InitializeComponent; subclasses reach the document
        /// through it, and every property below reads or writes its Document.
        /// </summary>
        protected internal SyntaxEditor editor;
        private OutputLogDevX outputLog;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem pnlOutput;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;

        // For when the status bar must be loaded and information about line, column and language must be provided
        private bool statusBarLoad = true;

        #region Constructor

		/// <summary>
		/// InitializeComponent must run first, because it creates the editor; adding before that
		/// would put null into the editor list and make it the current editor.
		/// </summary>
		protected SdiEditorFormDevX()
		{
            // Needed for Windows Form Designer support
            InitializeComponent();

            // Add primary editor to editors
            editors.Add(editor);
            this.CurrentEditor = editor;
		}
        #endregion

        /// <summary>
        /// Only an exact match on the skin name gets the dark renderer; any other skin falls back
        /// to the VS2005 renderer with black log text.
        /// </summary>
        private void SetTheming()
        {
            ScrollRenderer renderer;
            if (DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName == "Visual Studio 2013 Dark")
            {
                renderer = new ScrollRenderer();

                renderer.TextAreaBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.SelectionMarginBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.SelectionMarginDisabledBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.IndicatorMarginBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.ScrollBarBlockBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.LineNumberMarginBackgroundFill = new SolidColorBackgroundFill(System.Drawing.Color.FromArgb(37, 37, 38));
                renderer.Border = new SimpleBorder(SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(63, 63, 70));

                renderer.CurrentLineHighlightBorderColor = System.Drawing.Color.FromArgb(220, 220, 220);
                renderer.CurrentLineHighlightBackColor = System.Drawing.Color.FromArgb(37, 37, 38);

                // Assumes the log's language has at least one highlighting style; index 0 is
                // recolored so that log text stays readable on the chosen background.
                outputLog.Editor.Document.Language.HighlightingStyles[0].ForeColor = System.Drawing.Color.FromArgb(220, 220, 220);

                // One renderer instance is assigned to both the log editor and the current editor,
                // so both always share the same colors.
                outputLog.Editor.Renderer = CurrentEditor.Renderer = renderer;
            }
            else 
            {
                outputLog.Editor.Document.Language.HighlightingStyles[0].ForeColor = System.Drawing.Color.Black;
                outputLog.Editor.Renderer = CurrentEditor.Renderer = new VisualStudio2005SyntaxEditorRenderer();
            }
        }

        /// <summary>
        /// MousePosition is in screen coordinates, which is what ShowPopup is given here. The
        /// status bar is refreshed for every button, because a click can move the caret.
        /// </summary>
        private void editor_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.popupMenu1.ShowPopup(MousePosition);
            }
            this.UpdateStatusBar();
        }
        
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Needed for Windows Form Designer support
            if (this.DesignMode)
            {
                return;
            }

            // Workaround: There are operation from the base class which broke if 
            //             the control are not fully initialized which is getting
            //             trown in the base class and therefor this has to be called here
            SetTheming();
            
            // Each editor's language gets the auto-replace trigger, while the AutoReplace
            // collection is assigned through the primary editor field.
            foreach (SyntaxEditor edt in this.editors)
            {
                this.editor.AutoReplace = EditorBaseFormDevX.AutoReplaceCollection;
                EditorBaseFormDevX.AddAutoReplaceTriggerToLanguage(edt.Document.Language);
            }

            //-------------------------------------------------------------
            // Set all of the user options in the autoPreferences for the primary editor
            this.SetBaseOptionsInternal(EditorBaseFormDevX.CurrentBaseOptions);

            this.outputLog.UpdateVisualStyle();
            // Both events are checked the same way: BeforeGoToLocation can cancel the navigation,
            // and GoToLocation then shows the error.
            this.outputLog.BeforeGoToLocation += new EventHandler<CanHandleTaggedLineEventArgs>(outputLog_BeforeGoToLocation);
            this.outputLog.GoToLocation += new EventHandler<TaggedLineEventArgs>(outputLog_GoToLocation);

            this.pnlOutput.Image = Images.Instance[Png16.OUTPUT_SCRIPT];
            this.pnlOutput.Text = "Output";

        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        #region Event handlers

        /// <summary>
        /// Cancels navigation for any line whose tag is not a CompilerError, such as lines added
        /// through the one-argument AddMessageToOutput, and for errors that CanShowError rejects.
        /// </summary>
        private void outputLog_BeforeGoToLocation(object sender, CanHandleTaggedLineEventArgs e)
        {
            System.CodeDom.Compiler.CompilerError error = e.Tag as System.CodeDom.Compiler.CompilerError;

            if ((error == null) || (! CanShowError(error)))
            {
                e.Cancel = true;
            }
        }

        private void outputLog_GoToLocation(object sender, TaggedLineEventArgs e)
        {
            // The same checks as the Before handler are repeated here, so ShowError is only
            // reached with a non-null error that can be shown.
            System.CodeDom.Compiler.CompilerError error = e.Tag as System.CodeDom.Compiler.CompilerError;

            if ((error != null) && (CanShowError(error)))
            {
                ShowError(error, true);
            }
        }
        #endregion //End of event handlers

        protected override void ExecuteCommand(BarItem cmd)
        {
            // The Tag must be a string or null; the cast throws for any other type. Only the
            // output-view command is handled, and every other command is ignored here.
            string tag = (string)cmd.Tag;

            if (tag == SdiEditorFormDevX.CmdViewOutput)
            {
                // Flips between Always and Never. Any other visibility value also becomes Always.
                pnlOutput.Visibility = (pnlOutput.Visibility == DevExpress.XtraLayout.Utils.LayoutVisibility.Always) ? DevExpress.XtraLayout.Utils.LayoutVisibility.Never : 
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
            }
        }
        
        protected void ClearOutput()
        {
            this.outputLog.Clear();
        }

        protected void AddMessageToOutput(string text)
        {
            // A null tag means the line cannot be navigated, because the Before handler cancels
            // it.
            AddMessageToOutput(text, null);
        }

        protected void AddMessageToOutput(string text, object tag)
        {                          
            outputLog.AppendLine(text, tag);
        }

        [DefaultValue(false)]
        public bool IsReadonly
        {
            get { return editor.Document.ReadOnly; }
            set { editor.Document.ReadOnly = value; }
        }

        [Browsable(true),
        Description ("Gets or sets the script to edit.")]
        public string ScriptText
        {
            get { return editor.Document.Text; }
            set 
            { 
                editor.Document.Text = value;
            }
        }

        [Browsable(false)]
        public bool IsDocumentModified
        {
            get { return editor.Document.Modified; }
        }

        /// <summary>
        /// Writes the document's Modified flag directly, for example clearing it after the script
        /// has been saved.
        /// </summary>
        protected void SetModifiedFlag(bool modified)
        {
            editor.Document.Modified = modified;
        }

        /// <summary>
        /// Writes basic information about line, column and programming language in status bar
        /// </summary>
        private void StatusBarInfo()
        {
            statusLineColumnNumber.Caption = "Line: 1 / " + editor.Document.Lines.Count + "    Column: 1";
            // Any language key other than "C#" is shown as VB.NET.
            if (editor.Document.Language.Key.Equals("C#"))
            {
                statusLanguage.Caption = "Language: C#";
            }
            else
            {
                statusLanguage.Caption = "Language: VB.NET";
            }
        }

        /// <summary>
        /// Updates the status bar value of column and line with each action of user
        /// </summary>
        private void UpdateStatusBar()
        {
            columnNumber = this.editor.Caret.DocumentPosition.Character + 1;
            lineNumber = this.editor.Caret.DocumentPosition.Line + 1;
            statusLineColumnNumber.Caption = "Line: " + lineNumber + " / " + editor.Document.Lines.Count + "    Column: " + columnNumber;
            
        }

        /// <summary>
        /// Update status bar when the value of line and column change
        /// </summary>
        /// <param name="e"></param>
        private void editor_KeyTyped(object sender, KeyTypedEventArgs e)
        {
            UpdateStatusBar();
        }

        /// <summary>
        /// The first call fills the status bar once; statusBarLoad then stays false for the life of
        /// the form.
        /// </summary>
        protected override bool UpdateCommand(BarItem cmd)
        {
            // Because SdiEditorForm has not loaded straight away 
            // information about line, column and language are 
            // always one step behind which this 
            // method handles                        
            if (statusBarLoad)
            {                
                StatusBarInfo();
                statusBarLoad = false;
            }

            // The base class gets the first chance at every command. This override handles only
            // the output-view command and returns false for every other one.
            if (base.UpdateCommand(cmd))
            {
                return true;
            }

            string tag = (string)cmd.Tag;
            if (tag == SdiEditorFormDevX.CmdViewOutput)
            {
                (cmd as BarCheckItem).Checked = (this.pnlOutput.Visibility == DevExpress.XtraLayout.Utils.LayoutVisibility.Always);
            }
            else
            {
                return false;
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned here, so this branch only runs if something sets it;
            // base.Dispose always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout: the editor fills the top item and the output log sits in
        /// pnlOutput below it, with the caption on top. The editor's own context menu is turned
        /// off, so right clicks are left to popupMenu1 from the base class.
        /// </summary>
        private void InitializeComponent()
        {
            ActiproSoftware.SyntaxEditor.Document document1 = new ActiproSoftware.SyntaxEditor.Document();
            this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            this.editor = new ActiproSoftware.SyntaxEditor.SyntaxEditor();
            this.outputLog = new OutputLogDevX();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.pnlOutput = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.editor);
            this.layoutControl1.Controls.Add(this.outputLog);
            this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControl1.Location = new System.Drawing.Point(0, 122);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new System.Drawing.Size(974, 442);
            this.layoutControl1.TabIndex = 2;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // editor
            // 
            this.editor.DefaultContextMenuEnabled = false;
            this.editor.Document = document1;
            this.editor.Location = new System.Drawing.Point(3, 9);
            this.editor.Name = "editor";
            this.editor.Size = new System.Drawing.Size(968, 309);
            this.editor.SplitType = ActiproSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            this.editor.TabIndex = 3;
            this.editor.KeyTyped += new ActiproSoftware.SyntaxEditor.KeyTypedEventHandler(this.editor_KeyTyped);
            this.editor.MouseClick += new System.Windows.Forms.MouseEventHandler(this.editor_MouseClick);
            // 
            // outputLog
            // 
            this.outputLog.Location = new System.Drawing.Point(3, 338);
            this.outputLog.Name = "outputLog";
            this.outputLog.Size = new System.Drawing.Size(968, 95);
            this.outputLog.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.pnlOutput,
            this.layoutControlItem2});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Padding = new DevExpress.XtraLayout.Utils.Padding(1, 1, 7, 7);
            this.layoutControlGroup1.Size = new System.Drawing.Size(974, 442);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // pnlOutput
            // 
            this.pnlOutput.Control = this.outputLog;
            this.pnlOutput.Location = new System.Drawing.Point(0, 313);
            this.pnlOutput.Name = "pnlOutput";
            this.pnlOutput.Size = new System.Drawing.Size(972, 115);
            this.pnlOutput.TextLocation = DevExpress.Utils.Locations.Top;
            this.pnlOutput.TextSize = new System.Drawing.Size(48, 13);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.editor;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(972, 313);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // SdiEditorFormDevX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(974, 595);
            this.Controls.Add(this.layoutControl1);
            this.Name = "SdiEditorFormDevX";
            this.Text = "SdiEditorFormDevX";
            this.Controls.SetChildIndex(this.layoutControl1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Shows a read-only log in a SyntaxEditor where each appended line can carry a tag object, with a
 * right-click popup offering Copy, Go to and Clear. The Popup event walks every bar item so that
 * Go to is enabled by asking BeforeGoToLocation subscribers about the caret line, and Clear is
 * enabled by document content. Double-clicking, or choosing Go to, raises GoToLocation with the
 * caret line's text and tag. Double-clicking skips BeforeGoToLocation, so GoToLocation handlers
 * must check the tag themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ActiproSoftware.SyntaxEditor;

namespace SelsaRen.Enforce.Legacy.Editors
{
    /// <summary>
    /// A read-only output pane whose lines can each carry a tag object; double-click or the Go to
    /// menu item raises GoToLocation for the tagged line under the caret.
    /// </summary>
    internal class OutputLogDevX : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// These strings are matched against each bar item's Tag, not its Name, so changing one
        /// here must match the Tag set in InitializeComponent.
        /// </summary>
        private const string CmdCopy = "cmdCopy";
        /// <summary>
        /// The Go to item is named "cmdGoTo" but its Tag holds this value, so only the Tag
        /// comparison finds it.
        /// </summary>
        private const string CmdGoToLocation = "cmdGoToLocation";
        private const string CmdClear = "cmdClear";

        /// <summary>
        /// Owns barManager1 and popupMenu1, which are created with it and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private SyntaxEditor edtOutput;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem cmdCopy;
        private DevExpress.XtraBars.BarButtonItem cmdGoTo;
        private DevExpress.XtraBars.BarButtonItem cmdClear;

        /// <summary>
        /// Raised from a double-click or the Go to item, whether or not BeforeGoToLocation handlers
        /// would allow it.
        /// </summary>
        public event EventHandler<TaggedLineEventArgs> GoToLocation;
        /// <summary>
        /// Raised only while the popup opens, to decide whether Go to is enabled.
        /// </summary>
        public event EventHandler<CanHandleTaggedLineEventArgs> BeforeGoToLocation;

        public OutputLogDevX()
        {
            // Wires MouseClick and ItemClick; the DoubleClick handler is attached later, in
            // OnLoad.
            InitializeComponent();                      
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The control's own context menu is turned off so that a right-click shows only
            // popupMenu1.
            edtOutput.ContextMenu = null;
            edtOutput.DoubleClick += new EventHandler(edtOutput_DoubleClick);

            cmdCopy.Glyph = Images.Instance[Png16.EDIT_THIS_PROJECT];
        }

        private void OnGoToLocation(DocumentLine line)
        {
            // With no subscriber nothing happens; the args carry the line's text and whatever tag
            // AppendLine stored.
            if (GoToLocation != null)
            {
                // Handlers run synchronously on the calling thread before the double-click or menu
                // click returns.
                GoToLocation(this, new TaggedLineEventArgs(line.Text, line.Tag));
            }
        }
        private void edtOutput_DoubleClick(object sender, EventArgs e)
        {
            // Uses the caret's line, not the line under the mouse pointer.
            OnGoToLocation();
        }

        private void OnGoToLocation()
        {
            // Null for an empty document, in which case no event is raised.
            DocumentLine current = this.CurrentLine;
            if (current != null)
            {
                this.OnGoToLocation(current);
            }
        }

        /// <summary>
        /// Returns false for an empty log; otherwise the answer is whatever the handlers leave in
        /// Cancel. With no BeforeGoToLocation handler attached, the answer is true.
        /// </summary>
        private bool OnBeforeGoToLocation()
        {
            DocumentLine current = this.CurrentLine;
            if (current != null)
            {
                CanHandleTaggedLineEventArgs e = new CanHandleTaggedLineEventArgs(current.Text, current.Tag);
                // Copying the delegate to a local means a handler removed between the null check
                // and the call cannot cause a null invocation.
                EventHandler<CanHandleTaggedLineEventArgs> handler = BeforeGoToLocation;
                if (handler != null)
                {
                    handler(this, e);
                }
                // Cancel starts false, so a single handler that sets it to true disables Go to.
                return !e.Cancel;
            }
            return false;
        }

        public void UpdateVisualStyle() 
        {
        }

        public void Clear()
        {
            // Replacing the whole text removes every line together with its tag.
            this.edtOutput.Document.Text = String.Empty;            
        }

        public void AppendLine(string text)
        {
            // Lines added this way carry a null Tag, so GoToLocation receives null for them.
            AppendLine(text, null);
        }

        /// <summary>
        /// Tags every line added by this call, so a text holding embedded newlines gets the same
        /// tag on each of its lines.
        /// </summary>
        public void AppendLine(string text, object tag)
        {
            // AppendText always adds a trailing newline, which leaves an empty last line. Stepping
            // both counts back by one skips that empty line and starts at the line the new text
            // filled. Example: with 3 lines before (two texts and the empty line) and 4 after,
            // lines 2 to 2 are tagged.
            int lineCountBefore = this.edtOutput.Document.Lines.Count;

            this.edtOutput.Document.AppendText(text + "\n");

            int lineCountAfter = this.edtOutput.Document.Lines.Count;
            if (lineCountBefore > 0)
            {
                lineCountBefore--;
                lineCountAfter--;
            }
            // If the append added no line, nothing is tagged.
            if (lineCountAfter > lineCountBefore)
            {
                for (int i = lineCountBefore; i < lineCountAfter; i++)
                {
                    // Overwrites any tag the line already had.
                    this.edtOutput.Document.Lines[i].Tag = tag;                   
                }
            }
        }

        public SyntaxEditor Editor
        {
            get { return this.edtOutput; }
            // Only swaps the field; the new editor is not added to Controls and gets none of the
            // handlers wired here.
            set { this.edtOutput = value; }
        }

        /// <summary>
        /// Null when the document has no lines, so callers can skip the go-to step.
        /// </summary>
        private DocumentLine CurrentLine
        {
            get
            {
                if (this.edtOutput.Document.Lines.Count > 0)
                {
                    // The caret line of the view that has focus, which a right-click does not
                    // move.
                    return edtOutput.SelectedView.CurrentDocumentLine;
                }
                return null;
            }
        }

        private void barManager1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Every click on any item managed by barManager1 passes through here.
            ExecuteCommand(e.Item);
        }

        private void ExecuteCommand(DevExpress.XtraBars.BarItem command)
        {
            // The cast requires each item's Tag to be a string or null; a null Tag matches no
            // command.
            string cmd = (string)command.Tag;

            if (cmd == OutputLogDevX.CmdCopy)
            {
                if (edtOutput.SelectedView != null)
                {
                    // Copies only the current selection of the selected view.
                    edtOutput.SelectedView.CopyToClipboard();
                }
            }
            else if (cmd == OutputLogDevX.CmdGoToLocation)
            {
                // Follows the same path as a double-click, with no check through
                // BeforeGoToLocation.
                OnGoToLocation();
            }
            else if (cmd == OutputLogDevX.CmdClear)
            {
                // Has the same effect as Clear().
                this.edtOutput.Document.Text = String.Empty;
            }
        }

        /// <summary>
        /// Sets the enabled state of one menu item just before the popup is shown; Copy is always
        /// left enabled.
        /// </summary>
        private void UpdateCommand(DevExpress.XtraBars.BarItem command)
        {
            string cmd = (string)command.Tag;

            if (cmd == OutputLogDevX.CmdCopy)
            {
            }
            else if (cmd == OutputLogDevX.CmdGoToLocation)
            {
                // Raises BeforeGoToLocation each time the popup opens, so the state follows the
                // current caret line.
                command.Enabled = this.OnBeforeGoToLocation();
            }
            else if (cmd == OutputLogDevX.CmdClear)
            {
                // Clear is enabled only when the document has content.
                command.Enabled = this.edtOutput.Document.HasContent;
            }
        }
        private void UpdateCommands()
        {
            // Walks every item in the bar manager, not just the popup's links.
            foreach (DevExpress.XtraBars.BarItem item in this.barManager1.Items)
            {
                this.UpdateCommand(item);
            }
        }

        private void edtOutput_MouseClick(object sender, MouseEventArgs e)
        {
            // Left and middle clicks are ignored here.
            if (e.Button == MouseButtons.Right)
            {
                // The popup opens at the screen cursor position, not at the caret.
                this.popupMenu1.ShowPopup(MousePosition);
            }
        }

        private void popupMenu1_Popup(object sender, EventArgs e)
        {
            // Runs as the popup opens, so enabled states reflect the document at that moment.
            UpdateCommands();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Releases the bar manager and popup menu that were created with this container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ActiproSoftware.SyntaxEditor.Document document1 = new ActiproSoftware.SyntaxEditor.Document();
            this.edtOutput = new ActiproSoftware.SyntaxEditor.SyntaxEditor();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.cmdCopy = new DevExpress.XtraBars.BarButtonItem();
            this.cmdGoTo = new DevExpress.XtraBars.BarButtonItem();
            this.cmdClear = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // edtOutput
            // 
            this.edtOutput.AcceptsTab = false;
            this.edtOutput.DefaultContextMenuEnabled = false;
            this.edtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            document1.LexicalParsingEnabled = false;
            document1.ReadOnly = true;
            document1.SemanticParsingEnabled = false;
            this.edtOutput.Document = document1;
            this.edtOutput.IndentationGuidesVisible = false;
            this.edtOutput.IndicatorMarginVisible = false;
            this.edtOutput.KeyPressTriggersEnabled = false;
            this.edtOutput.Location = new System.Drawing.Point(0, 0);
            this.edtOutput.Name = "edtOutput";
            this.edtOutput.ScrollBarType = ActiproSoftware.SyntaxEditor.ScrollBarType.None;
            this.edtOutput.Size = new System.Drawing.Size(304, 204);
            this.edtOutput.SplitType = ActiproSoftware.SyntaxEditor.SyntaxEditorSplitType.None;
            this.edtOutput.TabIndex = 0;
            this.edtOutput.MouseClick += new System.Windows.Forms.MouseEventHandler(this.edtOutput_MouseClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.cmdCopy,
            this.cmdGoTo,
            this.cmdClear});
            this.barManager1.MaxItemId = 3;
            this.barManager1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barManager1_ItemClick);
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(304, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 204);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(304, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 204);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(304, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 204);
            // 
            // cmdCopy
            // 
            this.cmdCopy.Caption = "Copy";
            this.cmdCopy.Id = 0;
            this.cmdCopy.Name = OutputLogDevX.CmdCopy;
            this.cmdCopy.Tag = OutputLogDevX.CmdCopy;
            // 
            // cmdGoTo
            // 
            this.cmdGoTo.Caption = "Go to ..";
            this.cmdGoTo.Id = 1;
            this.cmdGoTo.Name = "cmdGoTo";
            this.cmdGoTo.Tag = OutputLogDevX.CmdGoToLocation;
            // 
            // cmdClear
            // 
            this.cmdClear.Caption = "Clear";
            this.cmdClear.Id = 2;
            this.cmdClear.Name = OutputLogDevX.CmdClear;
            this.cmdClear.Tag = OutputLogDevX.CmdClear;
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.cmdCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.cmdGoTo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.cmdClear, true)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            this.popupMenu1.Popup += new System.EventHandler(this.popupMenu1_Popup);
            // 
            // OutputLogDevX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.edtOutput);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "OutputLogDevX";
            this.Size = new System.Drawing.Size(304, 204);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }


    /// <summary>
    /// Read-only text and tag of the line passed to GoToLocation subscribers.
    /// </summary>
    internal class TaggedLineEventArgs : EventArgs
    {
        private readonly string text;
        private readonly object tag;

        public TaggedLineEventArgs(string text, object tag)
        {
            this.text = text;
            this.tag = tag;         
        }

        public string Text
        {
            get { return this.text; }
        }

        public object Tag
        {
            get { return this.tag; }
        }
    }

    /// <summary>
    /// Handlers set Cancel to true to disable Go to for the line described by Text and Tag.
    /// </summary>
    internal class CanHandleTaggedLineEventArgs : CancelEventArgs
    {
        private readonly string text;
        private readonly object tag;

        public CanHandleTaggedLineEventArgs(string text, object tag)
        {
            this.text = text;
            this.tag = tag;
        }

        public string Text
        {
            get { return this.text; }
        }

        public object Tag
        {
            get { return this.tag; }
        }
    }

}

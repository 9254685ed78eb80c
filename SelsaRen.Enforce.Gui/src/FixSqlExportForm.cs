/*
 * Shows a small dialog where the user picks whether the fix SQL export covers all results or only
 * the checked ones. Create closes it with OK and Cancel closes it with Cancel. On load, one of two
 * radio-style check edits is selected from a stored option flag. Every later toggle writes the
 * choice straight back to that flag, so it is saved even when the dialog is cancelled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.Gui.Utils;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Form for exporting selected fix sql items
    /// </summary>
    internal class FixSqlExportForm : EnforceForm
    {
        /// <summary>
        /// This is true only while LoadOptions applies the stored value, so the CheckedChanged
        /// events that this raises do not write the value straight back.
        /// </summary>
        private bool loadingInProgress = false;

        private IContainer components;
        private SimpleButton btnCancel;
        private LayoutWrapper layoutControl1;
        private CheckEdit rbtCheckedResultsOnly;
        private CheckEdit rbtAllResults;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private EmptySpaceItem emptySpaceItem4;
        private SimpleButton btnOK;
        private LayoutControlItem layoutControlItem5;
        private EmptySpaceItem emptySpaceItem1;

        /// <summary>
        /// Constructor
        /// </summary>
        public FixSqlExportForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadOptions();
        }

        /// <summary>
        /// Loads saved options if available
        /// </summary>
        private void LoadOptions()
        {
            loadingInProgress = true;

            // True selects Checked only and false selects All; the two share RadioGroupIndex 1, so
            // setting one unchecks the other.
            if( dc.Options.ResultExportSelectedFixSql.ConfigValue )
            {
                rbtCheckedResultsOnly.Checked = true;
            }
            else
            {
                rbtAllResults.Checked = true;
            }
            
            loadingInProgress = false;
        }

        /// <summary>
        /// Saves current options
        /// </summary>
        private void SaveOptions()
        {
            // Only the Checked only state is stored, so All being selected is saved as false.
            dc.Options.ResultExportSelectedFixSql.ConfigValue = rbtCheckedResultsOnly.Checked;
        }

        /// <summary>
        /// Every time a control value changes, save options
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_CheckedChanged(object sender, EventArgs e)
        {
            if( !loadingInProgress )
            {
                SaveOptions();
            }
        }

        private void showHelpTopic()
        {
            EnforceApplicationObject.ShowHelpTopic(this, @"Resultset_Output/FixSQL.htm#FixSqlExportDialog");
        }

        /// <summary>
        /// Raised when help is requested, such as by F1, and opens the dialog's section of the fix
        /// SQL help topic.
        /// </summary>
        private void FixSqlExportForm_HelpRequested( object sender, HelpEventArgs hlpevent )
        {
            showHelpTopic();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out All above Checked only, with Create and Cancel fixed at 75x28 below them; All
        /// starts checked until LoadOptions overrides it.
        /// </summary>
        private void InitializeComponent()
        {
            this.layoutControl1 = new LayoutWrapper();
            this.rbtCheckedResultsOnly = new CheckEdit();
            this.btnCancel = new SimpleButton();
            this.rbtAllResults = new CheckEdit();
            this.btnOK = new SimpleButton();
            this.layoutControlGroup1 = new LayoutControlGroup();
            this.layoutControlItem2 = new LayoutControlItem();
            this.emptySpaceItem4 = new EmptySpaceItem();
            this.layoutControlItem4 = new LayoutControlItem();
            this.layoutControlItem5 = new LayoutControlItem();
            this.layoutControlItem3 = new LayoutControlItem();
            this.emptySpaceItem1 = new EmptySpaceItem();
            ((ISupportInitialize)(this.layoutControl1)).BeginInit();
            this.layoutControl1.SuspendLayout();
            ((ISupportInitialize)(this.rbtCheckedResultsOnly.Properties)).BeginInit();
            ((ISupportInitialize)(this.rbtAllResults.Properties)).BeginInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem4)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControl1
            // 
            this.layoutControl1.AllowCustomization = false;
            this.layoutControl1.Controls.Add(this.rbtCheckedResultsOnly);
            this.layoutControl1.Controls.Add(this.btnCancel);
            this.layoutControl1.Controls.Add(this.rbtAllResults);
            this.layoutControl1.Controls.Add(this.btnOK);
            this.layoutControl1.Dock = DockStyle.Fill;
            this.layoutControl1.Location = new Point(0, 8);
            this.layoutControl1.Name = "layoutControl1";
            this.layoutControl1.OptionsView.UseParentAutoScaleFactor = true;
            this.layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(1010, 303, 450, 400);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.Size = new Size(170, 110);
            this.layoutControl1.TabIndex = 2;
            this.layoutControl1.Text = "layoutControl1";
            // 
            // rbtCheckedResultsOnly
            // 
            this.rbtCheckedResultsOnly.Location = new Point(22, 35);
            this.rbtCheckedResultsOnly.Name = "rbtCheckedResultsOnly";
            this.rbtCheckedResultsOnly.Properties.Caption = "Checked only";
            this.rbtCheckedResultsOnly.Properties.CheckStyle = CheckStyles.Radio;
            this.rbtCheckedResultsOnly.Properties.RadioGroupIndex = 1;
            this.rbtCheckedResultsOnly.Size = new Size(136, 19);
            this.rbtCheckedResultsOnly.StyleController = this.layoutControl1;
            this.rbtCheckedResultsOnly.TabIndex = 5;
            this.rbtCheckedResultsOnly.TabStop = false;
            this.rbtCheckedResultsOnly.CheckedChanged += new EventHandler(this.Control_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(87, 74);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(71, 24);
            this.btnCancel.StyleController = this.layoutControl1;
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // rbtAllResults
            // 
            this.rbtAllResults.EditValue = true;
            this.rbtAllResults.Location = new Point(22, 12);
            this.rbtAllResults.Name = "rbtAllResults";
            this.rbtAllResults.Properties.Caption = "All";
            this.rbtAllResults.Properties.CheckStyle = CheckStyles.Radio;
            this.rbtAllResults.Properties.RadioGroupIndex = 1;
            this.rbtAllResults.Size = new Size(136, 19);
            this.rbtAllResults.StyleController = this.layoutControl1;
            this.rbtAllResults.TabIndex = 4;
            this.rbtAllResults.CheckedChanged += new EventHandler(this.Control_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(12, 74);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(71, 24);
            this.btnOK.StyleController = this.layoutControl1;
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "Create";
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] {
            this.layoutControlItem2,
            this.emptySpaceItem4,
            this.layoutControlItem4,
            this.layoutControlItem5,
            this.layoutControlItem3,
            this.emptySpaceItem1});
            this.layoutControlGroup1.Location = new Point(0, 0);
            this.layoutControlGroup1.Name = "Root";
            this.layoutControlGroup1.Size = new Size(170, 110);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.rbtCheckedResultsOnly;
            this.layoutControlItem2.Location = new Point(10, 23);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new Size(140, 23);
            this.layoutControlItem2.TextSize = new Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.Location = new Point(0, 0);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new Size(10, 62);
            this.emptySpaceItem4.TextSize = new Size(0, 0);
            // 
            // layoutControlItem4
            // 
            this.layoutControlItem4.Control = this.btnCancel;
            this.layoutControlItem4.Location = new Point(75, 62);
            this.layoutControlItem4.MaxSize = new Size(75, 28);
            this.layoutControlItem4.MinSize = new Size(75, 28);
            this.layoutControlItem4.Name = "layoutControlItem4";
            this.layoutControlItem4.Size = new Size(75, 28);
            this.layoutControlItem4.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem4.TextSize = new Size(0, 0);
            this.layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.btnOK;
            this.layoutControlItem5.Location = new Point(0, 62);
            this.layoutControlItem5.MaxSize = new Size(75, 28);
            this.layoutControlItem5.MinSize = new Size(75, 28);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new Size(75, 28);
            this.layoutControlItem5.SizeConstraintsType = SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.rbtAllResults;
            this.layoutControlItem3.Location = new Point(10, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new Size(140, 23);
            this.layoutControlItem3.TextSize = new Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new Point(10, 46);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new Size(140, 16);
            this.emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // FixSqlExportForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(178, 126);
            this.Controls.Add(this.layoutControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FixSqlExportForm";
            this.Padding = new Padding(0, 8, 8, 8);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Fix SQL export";
            this.HelpRequested += new HelpEventHandler(this.FixSqlExportForm_HelpRequested);
            ((ISupportInitialize)(this.layoutControl1)).EndInit();
            this.layoutControl1.ResumeLayout(false);
            ((ISupportInitialize)(this.rbtCheckedResultsOnly.Properties)).EndInit();
            ((ISupportInitialize)(this.rbtAllResults.Properties)).EndInit();
            ((ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem4)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((ISupportInitialize)(this.layoutControlItem3)).EndInit();
            ((ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows a fixed-size dialog for editing a multi-line text value. A caller sets Value and
 * optionally MaxLength, shows the form, and reads Value back when the dialog result is OK. OK and
 * Cancel set DialogResult before closing, while Escape in the memo closes the form without setting
 * it. On every text change the memo measures the height its wrapped content needs and shows a
 * vertical scrollbar only when that is taller than the control.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Drawing;
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Simple dialog to expend the size of one line dev x memo control
    /// </summary>
    public class MultiLineTextEditorForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Needed designer variable
        /// </summary>
        private System.ComponentModel.IContainer components;
        private LayoutControl layoutControl1;
        private LayoutControlGroup layoutControlGroup1;
        private MemoEdit txtValue;
        private SimpleButton btnCancel;
        private SimpleButton btnOK;
        private LayoutControlItem layoutControlItem1;
        private EmptySpaceItem emptySpaceItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MultiLineTextEditorForm()
        {
            //
            // Required to make the Windows Forms designer support working
            //
            InitializeComponent();
        }

        ///<summary>
        ///Method that will be called when override control to form.
        ///</summary>
        ///<param name="e">Event data</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Max length
        /// </summary>
        public int MaxLength
        {
            // MaxLength lives on the memo's repository properties, so it is read and written
            // through a cast to the text-edit repository type that carries it.
            get { return ((RepositoryItemTextEdit)txtValue.Properties).MaxLength; }
            set { ((RepositoryItemTextEdit)txtValue.Properties).MaxLength = value; }
        }


        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            // Reading trims leading and trailing whitespace, but writing does not, so "  abc\r\n"
            // is stored as set and read back as "abc".
            get { return txtValue.Text.Trim(); }
            set { txtValue.Text = value; }
        }

        /// <summary>
        /// When the user clicks on the ok button then transfer the value to the variable and close the form
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Set the dialog result to be returned
            DialogResult = DialogResult.OK;
            // DialogResult is assigned first so that a ShowDialog caller receives OK after the
            // form closes.
            Close();
        }

        /// <summary>
        /// When the user clicks on the cancel button then close the form
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Set the dialog result to be returned
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Capture the escape key to close the form
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private void txtValue_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Escape is handled here; every other key passes through to the memo unchanged.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                this.Close();
        }

        /// <summary>
        /// Resize memoEdit size on text change
        /// </summary>
        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            // Measures the height the text needs when wrapped to the inner text area's width,
            // turns that into outer bounds including the border, and compares it with the memo's
            // fixed height of 136.
            MemoEditViewInfo viewInfo = txtValue.GetViewInfo() as MemoEditViewInfo;
            // The graphics cache wraps a Graphics created from the memo and is disposed once the
            // measurement is done.
            GraphicsCache cache = new GraphicsCache(txtValue.CreateGraphics());
            int height = ((IHeightAdaptable)viewInfo).CalcHeight(cache, viewInfo.MaskBoxRect.Width);
            ObjectInfoArgs ObjInfoArgs = new ObjectInfoArgs();
            ObjInfoArgs.Bounds = new Rectangle(0, 0, viewInfo.ClientRect.Width, height);
            // The measured height covers only the client area, so the border is added before
            // comparing with txtValue.Height, which includes it.
            Rectangle res = viewInfo.BorderPainter.CalcBoundsByClientRectangle(ObjInfoArgs);
            cache.Dispose();
            // For example, a content height of 200 against 136 turns the vertical scrollbar on,
            // while 100 turns it off.
            txtValue.Properties.ScrollBars = res.Height > txtValue.Height ? ScrollBars.Vertical : ScrollBars.None;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True when the Dispose was called</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in InitializeComponent, so it can be null here.
                if( components != null )
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            btnCancel = new DevExpress.XtraEditors.SimpleButton();
            btnOK = new DevExpress.XtraEditors.SimpleButton();
            txtValue = new DevExpress.XtraEditors.MemoEdit();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)txtValue.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.AllowCustomization = false;
            layoutControl1.Controls.Add(btnCancel);
            layoutControl1.Controls.Add(btnOK);
            layoutControl1.Controls.Add(txtValue);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new Size(474, 188);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            // 
            // btnCancel
            // 
            btnCancel.Location = new Point(387, 152);
            btnCancel.MaximumSize = new Size(75, 23);
            btnCancel.MinimumSize = new Size(75, 23);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.StyleController = layoutControl1;
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.Click += btnCancel_Click;
            // 
            // btnOK
            // 
            btnOK.Location = new Point(308, 152);
            btnOK.MaximumSize = new Size(75, 23);
            btnOK.MinimumSize = new Size(75, 23);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.StyleController = layoutControl1;
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            // 
            // txtValue
            // 
            txtValue.Location = new Point(12, 12);
            txtValue.MaximumSize = new Size(449, 136);
            txtValue.MinimumSize = new Size(449, 136);
            txtValue.Name = "txtValue";
            txtValue.Properties.ScrollBars = ScrollBars.None;
            txtValue.Size = new Size(449, 136);
            txtValue.StyleController = layoutControl1;
            txtValue.TabIndex = 1;
            txtValue.KeyDown += txtValue_KeyDown;
            txtValue.TextChanged += txtValue_TextChanged;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.EnableIndentsWithoutBorders = DefaultBoolean.True;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new BaseLayoutItem[] { layoutControlItem1, emptySpaceItem1, layoutControlItem2, layoutControlItem3 });
            layoutControlGroup1.Location = new Point(0, 0);
            layoutControlGroup1.Name = "layoutControlGroup1";
            layoutControlGroup1.Size = new Size(474, 188);
            layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = txtValue;
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(454, 140);
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            emptySpaceItem1.AllowHotTrack = false;
            emptySpaceItem1.Location = new Point(0, 140);
            emptySpaceItem1.Name = "emptySpaceItem1";
            emptySpaceItem1.Size = new Size(296, 28);
            emptySpaceItem1.TextSize = new Size(0, 0);
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = btnOK;
            layoutControlItem2.Location = new Point(296, 140);
            layoutControlItem2.MaxSize = new Size(79, 28);
            layoutControlItem2.MinSize = new Size(79, 28);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(79, 28);
            layoutControlItem2.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = btnCancel;
            layoutControlItem3.Location = new Point(375, 140);
            layoutControlItem3.MaxSize = new Size(79, 28);
            layoutControlItem3.MinSize = new Size(79, 28);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(79, 28);
            layoutControlItem3.SizeConstraintsType = SizeConstraintsType.Custom;
            layoutControlItem3.TextSize = new Size(0, 0);
            layoutControlItem3.TextVisible = false;
            // 
            // MultiLineTextEditorForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new Size(474, 188);
            Controls.Add(layoutControl1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MaximumSize = new Size(490, 227);
            MinimizeBox = false;
            MinimumSize = new Size(490, 227);
            Name = "MultiLineTextEditorForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Edit new value";
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)txtValue.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)emptySpaceItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ResumeLayout(false);

        }
        #endregion
    }
}

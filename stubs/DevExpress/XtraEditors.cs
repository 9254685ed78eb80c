// Stands in for DevExpress WinForms editors (DevExpress.XtraEditors, .Controls, .Repository, .ViewInfo and
// DevExpress.Utils.Drawing): each editor is the plain WinForms control that does the same job.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>A form.</summary>
    public class XtraForm : Form
    {
        private bool loading;

        /// <summary>The form loads here; while it does, Visible changes are let go (Mono waits forever to map a form that is being shown).</summary>
        protected override void OnCreateControl()
        {
            loading = true;
            try
            {
                base.OnCreateControl();
            }
            finally
            {
                loading = false;
            }
        }

        protected override void SetVisibleCore(bool value)
        {
            if (!loading)
                base.SetVisibleCore(value);
        }
    }

    /// <summary>A user control.</summary>
    public class XtraUserControl : UserControl
    {
    }

    /// <summary>Something that gives editors a common style: here a layout control.</summary>
    public interface IStyleController
    {
    }

    /// <summary>A text label that sizes itself to its text.</summary>
    public class LabelControl : Label
    {
        /// <summary>A label sized to its text.</summary>
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    /// <summary>Image options of a button.</summary>
    public class SimpleButtonImageOptions
    {
        private readonly Button owner;

        internal SimpleButtonImageOptions(Button owner)
        {
            this.owner = owner;
        }

        /// <summary>Index of the image in the button's image list.</summary>
        public int ImageIndex
        {
            get { return owner.ImageIndex; }
            set { owner.ImageIndex = value; }
        }
    }

    /// <summary>A push button.</summary>
    public class SimpleButton : Button
    {
        /// <summary>A push button.</summary>
        public SimpleButton()
        {
            ImageOptions = new SimpleButtonImageOptions(this);
        }

        /// <summary>The button's image options.</summary>
        public SimpleButtonImageOptions ImageOptions { get; }

        /// <summary>The style controller (a layout control).</summary>
        public IStyleController StyleController { get; set; }
    }

    /// <summary>A check box that can also be one of a group of radio buttons.</summary>
    public class CheckEdit : CheckBox
    {
        /// <summary>A check box.</summary>
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        /// <summary>Caption, check style and radio group.</summary>
        public RepositoryItemCheckEdit Properties { get; }

        /// <summary>The style controller (a layout control).</summary>
        public IStyleController StyleController { get; set; }

        /// <summary>The checked state as a value.</summary>
        public object EditValue
        {
            get { return Checked; }
            set { Checked = value is bool && (bool)value; }
        }

        /// <summary>A radio button checks itself on a click and unchecks the others of its group.</summary>
        protected override void OnClick(EventArgs e)
        {
            if (Properties.CheckStyle == CheckStyles.Radio)
            {
                Checked = true;
                OnClickWithoutToggle(e);
                return;
            }
            base.OnClick(e);
        }

        private void OnClickWithoutToggle(EventArgs e)
        {
            // AutoCheck would toggle: a radio button only turns on.
            bool autoCheck = AutoCheck;
            AutoCheck = false;
            base.OnClick(e);
            AutoCheck = autoCheck;
        }

        /// <summary>Unchecks the other radio buttons of the same group in the same parent.</summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Properties.CheckStyle == CheckStyles.Radio && Parent != null)
            {
                foreach (Control control in Parent.Controls)
                {
                    CheckEdit other = control as CheckEdit;
                    if (other != null && other != this && other.Properties.CheckStyle == CheckStyles.Radio
                        && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex)
                    {
                        other.Checked = false;
                    }
                }
            }
            base.OnCheckedChanged(e);
        }

        /// <summary>A radio button draws a round mark.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Properties.CheckStyle != CheckStyles.Radio)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.Clear(BackColor);
            int size = 13, top = (Height - size) / 2;
            ControlPaint.DrawRadioButton(e.Graphics, 0, top, size, size, Checked ? ButtonState.Checked : ButtonState.Normal);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(size + 4, 0, Width - size - 4, Height), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    /// <summary>A multi-line text box.</summary>
    public class MemoEdit : TextBox
    {
        /// <summary>A multi-line text box.</summary>
        public MemoEdit()
        {
            Multiline = true;
            Properties = new RepositoryItemMemoEdit(this);
        }

        /// <summary>Length limit and scroll bars.</summary>
        public RepositoryItemMemoEdit Properties { get; }

        /// <summary>The style controller (a layout control).</summary>
        public IStyleController StyleController { get; set; }

        /// <summary>Measures of the editor as it is now.</summary>
        public object GetViewInfo()
        {
            return new MemoEditViewInfo(this);
        }
    }

    /// <summary>Shows an image.</summary>
    public class PictureEdit : Control
    {
        private object editValue;

        /// <summary>An image box.</summary>
        public PictureEdit()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Properties = new RepositoryItemPictureEdit(this);
        }

        /// <summary>Appearance, empty text, size mode and menu.</summary>
        public RepositoryItemPictureEdit Properties { get; }

        /// <summary>Border of the box.</summary>
        public BorderStyles BorderStyle { get; set; }

        /// <summary>The style controller (a layout control).</summary>
        public IStyleController StyleController { get; set; }

        /// <summary>The image shown.</summary>
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                Invalidate();
            }
        }

        /// <summary>Draws the image, or the empty text when there is none.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image image = editValue as Image;
            if (image == null)
            {
                TextRenderer.DrawText(e.Graphics, Properties.NullText, Font, ClientRectangle, ForeColor);
            }
            else if (Properties.SizeMode == PictureSizeMode.Clip)
            {
                e.Graphics.DrawImage(image, new Rectangle(Point.Empty, image.Size));
            }
            else
            {
                float scale = Math.Min((float)Width / image.Width, (float)Height / image.Height);
                SizeF size = new SizeF(image.Width * scale, image.Height * scale);
                e.Graphics.DrawImage(image, (Width - size.Width) / 2, (Height - size.Height) / 2, size.Width, size.Height);
            }
            if (BorderStyle != BorderStyles.NoBorder)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>How a check editor draws its mark.</summary>
    public enum CheckStyles { Standard, Radio }

    /// <summary>Border of an editor.</summary>
    public enum BorderStyles { Default, NoBorder, Simple }

    /// <summary>How an image fits its box.</summary>
    public enum PictureSizeMode { Clip, Zoom }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Settings of an editor, shared with grid cells that use it.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        /// <summary>Whether the editor's height follows its font.</summary>
        public bool AutoHeight { get; set; } = true;

        /// <summary>The item's name.</summary>
        public string Name { get; set; }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }

    /// <summary>Settings of a check editor.</summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox owner;

        /// <summary>Settings for grid cells.</summary>
        public RepositoryItemCheckEdit()
        {
        }

        internal RepositoryItemCheckEdit(CheckBox owner)
        {
            this.owner = owner;
        }

        /// <summary>Text beside the mark.</summary>
        public string Caption
        {
            get { return owner?.Text; }
            set
            {
                if (owner != null)
                {
                    owner.Text = value;
                }
            }
        }

        /// <summary>Check box or radio button.</summary>
        public CheckStyles CheckStyle { get; set; }

        /// <summary>Radio buttons of one index in one parent exclude each other.</summary>
        public int RadioGroupIndex { get; set; } = -1;
    }

    /// <summary>Settings of a text editor.</summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextBox owner;

        /// <summary>Settings for grid cells.</summary>
        public RepositoryItemTextEdit()
        {
        }

        internal RepositoryItemTextEdit(TextBox owner)
        {
            this.owner = owner;
        }

        internal TextBox Owner { get { return owner; } }

        /// <summary>Longest text the user may type; 0 for no limit.</summary>
        public int MaxLength
        {
            get { return owner == null || owner.MaxLength == 32767 ? 0 : owner.MaxLength; }
            set
            {
                if (owner != null)
                {
                    owner.MaxLength = value == 0 ? 32767 : value;
                }
            }
        }

        /// <summary>Image drawn before the text in a grid cell.</summary>
        public Image ContextImage { get; set; }
    }

    /// <summary>Settings of a memo editor.</summary>
    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        internal RepositoryItemMemoEdit(TextBox owner) : base(owner)
        {
        }

        /// <summary>Scroll bars shown.</summary>
        public ScrollBars ScrollBars
        {
            get { return Owner.ScrollBars; }
            set { Owner.ScrollBars = value; }
        }
    }

    /// <summary>Colours of an editor.</summary>
    public class AppearanceObject
    {
        private readonly Control owner;

        internal AppearanceObject(Control owner)
        {
            this.owner = owner;
        }

        /// <summary>Background colour.</summary>
        public Color BackColor
        {
            get { return owner.BackColor; }
            set { owner.BackColor = value; }
        }
    }

    /// <summary>Settings of an image editor.</summary>
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private readonly Control owner;

        internal RepositoryItemPictureEdit(Control owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject(owner);
        }

        /// <summary>Colours.</summary>
        public AppearanceObject Appearance { get; }

        /// <summary>Text shown when there is no image.</summary>
        public string NullText { get; set; }

        /// <summary>How the image fits.</summary>
        public PictureSizeMode SizeMode { get; set; } = PictureSizeMode.Zoom;

        /// <summary>Whether the editor takes the focus.</summary>
        public bool AllowFocused
        {
            get { return owner.TabStop; }
            set { owner.TabStop = value; }
        }

        /// <summary>The editor's context menu.</summary>
        public ContextMenuStrip ContextMenuStrip
        {
            get { return owner.ContextMenuStrip; }
            set { owner.ContextMenuStrip = value; }
        }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>Something whose height follows its content at a given width.</summary>
    public interface IHeightAdaptable
    {
        /// <summary>The height the content needs at this width.</summary>
        int CalcHeight(GraphicsCache cache, int width);
    }

    /// <summary>Measures of a memo editor: its text area and border.</summary>
    public class MemoEditViewInfo : IHeightAdaptable
    {
        private readonly TextBox owner;

        internal MemoEditViewInfo(TextBox owner)
        {
            this.owner = owner;
        }

        /// <summary>The area inside the border.</summary>
        public Rectangle ClientRect { get { return owner.ClientRectangle; } }

        /// <summary>The area the text is written in.</summary>
        public Rectangle MaskBoxRect { get { return owner.ClientRectangle; } }

        /// <summary>The border, which turns a client area into outer bounds.</summary>
        public BorderPainter BorderPainter
        {
            get { return new BorderPainter(owner.Size - owner.ClientSize); }
        }

        int IHeightAdaptable.CalcHeight(GraphicsCache cache, int width)
        {
            return TextRenderer.MeasureText(cache.Graphics, owner.Text + " ", owner.Font, new Size(width, int.MaxValue),
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl).Height;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Holds the graphics drawn or measured on.</summary>
    public class GraphicsCache : IDisposable
    {
        /// <summary>A cache over the graphics.</summary>
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        internal Graphics Graphics { get; private set; }

        /// <summary>Releases the graphics.</summary>
        public void Dispose()
        {
            Graphics?.Dispose();
            Graphics = null;
        }
    }

    /// <summary>Bounds of something to draw.</summary>
    public class ObjectInfoArgs
    {
        /// <summary>The bounds.</summary>
        public Rectangle Bounds { get; set; }
    }

    /// <summary>Draws a border of a fixed thickness.</summary>
    public class BorderPainter
    {
        private readonly Size border;

        internal BorderPainter(Size border)
        {
            this.border = border;
        }

        /// <summary>The outer bounds of a border around the given client area.</summary>
        public Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e)
        {
            Rectangle r = e.Bounds;
            return new Rectangle(r.X - border.Width / 2, r.Y - border.Height / 2, r.Width + border.Width, r.Height + border.Height);
        }
    }
}

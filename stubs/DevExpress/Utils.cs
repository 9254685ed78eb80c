// Stands in for DevExpress WinForms (DevExpress.Utils, .LookAndFeel, .Skins, .Data): plain WinForms and GDI+ underneath.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>A three-state flag: unset, true or false.</summary>
    public enum DefaultBoolean { Default, True, False }

    /// <summary>Where a caption stands beside its control.</summary>
    public enum Locations { Default, Left, Top, Right, Bottom }

    /// <summary>A list of images of one size, read by index.</summary>
    public class ImageCollection
    {
        private readonly List<Image> images = new List<Image>();

        /// <summary>The size the images are shown at.</summary>
        public Size ImageSize { get; set; } = new Size(16, 16);

        /// <summary>The images, in the order they were added.</summary>
        public List<Image> Images { get { return images; } }
    }
}

namespace DevExpress.Data
{
    /// <summary>Sort direction of a column.</summary>
    public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>The application's skin; the default instance is shared by every control.</summary>
    public class UserLookAndFeel
    {
        private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
        private string skinName = "Visual Studio 2013 Light";

        /// <summary>The look and feel every control follows.</summary>
        public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }

        /// <summary>The look and feel in force: this one.</summary>
        public UserLookAndFeel ActiveLookAndFeel { get { return this; } }

        /// <summary>The skin's name; setting it raises <see cref="StyleChanged"/>.</summary>
        public string SkinName
        {
            get { return skinName; }
            set
            {
                if (skinName == value)
                {
                    return;
                }
                skinName = value;
                OnStyleChanged();
            }
        }

        /// <summary>The name of the skin in force.</summary>
        public string ActiveSkinName { get { return skinName; } }

        /// <summary>Raised when the skin changes.</summary>
        public event EventHandler StyleChanged;

        internal void OnStyleChanged()
        {
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Helpers for the default look and feel.</summary>
    public static class LookAndFeelHelper
    {
        /// <summary>Tells every listener that the default look and feel changed.</summary>
        public static void ForceDefaultLookAndFeelChanged()
        {
            UserLookAndFeel.Default.OnStyleChanged();
        }
    }
}

namespace DevExpress.Skins
{
    using DevExpress.LookAndFeel;

    /// <summary>Colours of one skin element.</summary>
    public class SkinColor
    {
        /// <summary>Text colour.</summary>
        public Color ForeColor { get; set; } = SystemColors.ControlText;
    }

    /// <summary>One named part of a skin.</summary>
    public class SkinElement
    {
        /// <summary>The element's colours.</summary>
        public SkinColor Color { get; } = new SkinColor();
    }

    /// <summary>A skin: its elements by name, made on first use.</summary>
    public class Skin
    {
        private readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();

        /// <summary>The element of this name.</summary>
        public SkinElement this[string name]
        {
            get
            {
                SkinElement element;
                if (!elements.TryGetValue(name, out element))
                {
                    elements[name] = element = new SkinElement();
                }
                return element;
            }
        }
    }

    /// <summary>The grid's skins, one per skin name, and its element names.</summary>
    public static class GridSkins
    {
        private static readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        /// <summary>Element of the group panel.</summary>
        public static string SkinGridGroupPanel = "GridGroupPanel";

        /// <summary>Element of the column headers.</summary>
        public static string SkinHeader = "Header";

        /// <summary>The grid skin of the look and feel's skin.</summary>
        public static Skin GetSkin(UserLookAndFeel lookAndFeel)
        {
            Skin skin;
            if (!skins.TryGetValue(lookAndFeel.ActiveSkinName, out skin))
            {
                skins[lookAndFeel.ActiveSkinName] = skin = new Skin();
            }
            return skin;
        }
    }
}

namespace DevExpress.Skins.XtraForm
{
    using DevExpress.LookAndFeel;

    /// <summary>Paints a form's border; here it supplies the form's icon.</summary>
    public class FormPainter
    {
        // The form painted.
        private readonly System.Windows.Forms.Form owner;

        /// <summary>A painter for the form in the look and feel.</summary>
        public FormPainter(System.Windows.Forms.Form owner, UserLookAndFeel lookAndFeel)
        {
            this.owner = owner;
        }

        /// <summary>The icon shown in the form's caption.</summary>
        protected virtual Icon GetIcon()
        {
            return owner.Icon;
        }

        internal Icon Icon { get { return GetIcon(); } }
    }
}

// Stands in for the IDE extensibility framework's add-in base: what the IDE gives an add-in (its
// menus, Object Explorer, query window, main window, theme) and the calls and events through
// which the IDE drives it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelsaRen.Common.Extensibility.Enums;
using SelsaRen.Common.Misc;

namespace SelsaRen.Common.Extensibility
{
    /// <summary>
    /// An add-in. The IDE creates it, calls Initialize, then InitializeMenu; the add-in fills
    /// Menu (its main menu), NodeMenu (Object Explorer's context menu) and QueryMenus (the query
    /// window's menu).
    /// </summary>
    public abstract class Wrapper
    {
        public abstract Guid CmdSetGuid { get; }

        public abstract IProductInfo ProductInfo { get; }

        /// <summary>Bits of the IDEs the product supports.</summary>
        public abstract uint ProductSupportedIde { get; }

        public abstract Guid WrapperGuid { get; }

        public abstract void Initialize();

        protected abstract void InitializeMenuInternal();

        public event Action OnMainWindowShow;

        public event Action<Theme> OnThemeChanged;

        public List<Item> Menu { get; } = new List<Item>();

        public List<Item> NodeMenu { get; } = new List<Item>();

        public List<Item> QueryMenus { get; } = new List<Item>();

        public ObjectExplorer ObjectExplorer { get; } = new ObjectExplorer();

        /// <summary>The active query window; null when none is open.</summary>
        public QueryWindow ActiveQueryWindow { get; set; }

        public IDE IDE { get; set; }

        /// <summary>The IDE's major version.</summary>
        public int Version { get; set; }

        public Theme Theme { get; private set; }

        public IWin32Window MainWindow { get; private set; }

        public void InitializeMenu()
        {
            InitializeMenuInternal();
        }

        /// <summary>The IDE's main window is shown, in the given theme.</summary>
        public void ShowMainWindow(IWin32Window mainWindow, Theme theme)
        {
            MainWindow = mainWindow;
            Theme = theme;
            if (OnMainWindowShow != null)
                OnMainWindowShow();
        }

        public void ChangeTheme(Theme theme)
        {
            Theme = theme;
            if (OnThemeChanged != null)
                OnThemeChanged(theme);
        }
    }
}

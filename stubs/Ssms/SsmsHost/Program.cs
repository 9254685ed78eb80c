// Stands in for the IDE that loads the add-in (an example program). It loads SelsaRen.Enforce.Addin, initialises it,
// builds its menus into a main window, shows that window, changes the theme, then selects the database of the
// connection string in Object Explorer (or opens a query window with the given text) and clicks the add-in's item.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelsaRen.Common.Extensibility;
using SelsaRen.Common.Extensibility.Enums;

namespace SsmsHost
{
    public static class Program
    {
        /// <summary>SsmsHost.exe &lt;connection string&gt; [&lt;query text&gt;]</summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: SsmsHost.exe \"Data Source=<server>;Initial Catalog=<database>;User ID=<login>;Password=<password>\" [<query text>]");
                return 1;
            }
            Wrapper addin = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelsaRen.Enforce.Addin.dll"));
            Form main = new Form { Text = "SQL Server Management Studio (stand-in)", Width = 800, Height = 600 };
            MenuStrip strip = new MenuStrip();
            strip.Items.Add(Menu("Add-in", addin.Menu));
            strip.Items.Add(Menu("Object Explorer", addin.NodeMenu));
            strip.Items.Add(Menu("Query", addin.QueryMenus));
            main.Controls.Add(strip);
            main.MainMenuStrip = strip;
            main.Shown += (sender, e) =>
            {
                addin.ShowMainWindow(main, Theme.Light);
                addin.ChangeTheme(Theme.Dark);
                RunRules(addin, args[0], args.Length > 1 ? args[1] : null);
            };
            Application.Run(main);
            return 0;
        }

        /// <summary>Loads the add-in of the assembly as SSMS 18 does, initialised and with its menus.</summary>
        public static Wrapper Load(string path)
        {
            Wrapper addin = (Wrapper)Activator.CreateInstance(Assembly.LoadFrom(path).GetTypes().Single(t => t.IsSubclassOf(typeof(Wrapper))));
            addin.IDE = IDE.SSMS;
            addin.Version = 18;
            addin.Initialize();
            addin.InitializeMenu();
            return addin;
        }

        /// <summary>
        /// Selects the database node of the session (or opens a query window with the text) and clicks the first item of
        /// the node's (or the query window's) menu, if it is visible.
        /// </summary>
        public static void RunRules(Wrapper addin, string session, string queryText)
        {
            Item item;
            if (queryText == null)
            {
                addin.ObjectExplorer.SelectedSQLNode = new ObjectExplorerNode(new SqlConnectionStringBuilder(session).InitialCatalog, ServerObjectType.Database, new EFCurrentSession(session));
                item = addin.NodeMenu[0];
            }
            else
            {
                addin.ActiveQueryWindow = new QueryWindow(session, queryText);
                item = addin.QueryMenus[0];
            }
            item.QueryStatus();
            if (item.Visible)
                item.Click();
        }

        /// <summary>A menu of the items, each asked its status before the menu opens.</summary>
        private static ToolStripMenuItem Menu(string caption, List<Item> items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(caption);
            foreach (Item item in items)
            {
                if (item == Item.SEPARATOR)
                {
                    menu.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem view = item.Items.Count > 0 ? Menu(item.Caption, item.Items) : new ToolStripMenuItem(item.Caption, item.Icon, (sender, e) => item.Click());
                view.Image = item.Icon;
                menu.DropDownItems.Add(view);
            }
            menu.DropDownOpening += (sender, e) =>
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].QueryStatus();
                    menu.DropDownItems[i].Visible = items[i].Visible;
                }
            };
            return menu;
        }
    }
}

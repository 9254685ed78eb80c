/*
 * Hosts the add-in inside the IDE through the Wrapper base class. Initialize creates the
 * AddinIntegrator, loads the saved updater options, hooks the main-window show event and sends log
 * output to a per-IDE-version file. InitializeMenuInternal then builds three menus: the main menu
 * (Options and a Resources submenu), an Object Explorer context item and a query-window item.
 * Every handler except the update check hands its work to the integrator. The IDE theme is mapped
 * to a named UI theme when the main window shows and again on each theme change. Running rules
 * from Object Explorer first asks the server which databases are offline, and refuses to run on
 * one of them.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using SelsaRen.Updater;
using System.Reflection;
using System.Windows.Forms;
using SelsaRen.Common.Db;
using SelsaRen.Common.Extensibility;
using SelsaRen.Common.Extensibility.Enums;
using SelsaRen.Common.Logging;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Integration;
using CommonStrings = SelsaRen.Enforce.Addin.Properties.CommonStrings;
using Environment = System.Environment;

namespace SelsaRen.Enforce.Addin
{
     public class Addin : Wrapper
    {
        public override Guid CmdSetGuid { get { return m_cmdSetGuid; } }
        public override IProductInfo ProductInfo
        {
            get { return AddinInfo.Instance; }
        }

        /// <summary>
        /// The supported-IDE value is a fixed constant that is handed back to the base class
        /// unchanged.
        /// </summary>
        public override uint ProductSupportedIde
        {
            get
            {
                //Get product supported IDE
                return 8188u;
            }
        }

        /// <summary>
        /// Exposed through CmdSetGuid; it is a fixed literal, so the value is the same on every
        /// load.
        /// </summary>
        private Guid m_cmdSetGuid = new Guid("CAA543D3-CD8E-47B8-8E1E-4282D320B39E");

        /// <summary>
        /// Gets the wrapper's Guid.
        /// </summary>
        public override Guid WrapperGuid
        {
            get { return m_wrapperGuid; }
        }

        private Guid m_wrapperGuid = new Guid("B829E28D-C591-42BC-91A3-1331F4BC03CC");

        /// <summary>
        /// Loaded once in Initialize and passed to ProductUpdater whenever the user checks for
        /// updates.
        /// </summary>
        AddinUpdaterOptions m_addinUpdaterOptions;
        /// <summary>
        /// Created in Initialize; every menu handler except MifGetUpdates calls into it, so those
        /// handlers depend on Initialize having run.
        /// </summary>
        AddinIntegrator m_enforceIntegrator;

        /// <summary>
        /// Main menu items
        /// </summary>
        Item m_miOptions, m_miResources;
        Item m_miHelp, m_miSendLogs, m_miSupportCenter, m_miProductPage, m_miAbout, m_miContactUs, m_miCheckForUpdates, m_miActivte;

        /// <summary>
        /// Object explorer's popup menu items
        /// </summary>
        Item m_oiRunRules = null;

        /// <summary>
        /// Main menu(Query)
        /// </summary>
        Item m_miRunRulesQuery;

        /// <summary>
        /// Main menu(SSMS)
        /// </summary>
        Item m_miRunRules;

        //Current IDE theme
        private SelsaRen.Common.Extensibility.Enums.Theme m_theme;

        /// <summary>
        /// One instance is reused for every theme change; ApplyTheme overwrites its Theme name each
        /// time before applying it.
        /// </summary>
        ThemeOptions m_ThemeOptions = new ThemeOptions();

        /// <summary>
        /// Creates the objects that the menu handlers rely on, and routes logging to a file named
        /// after the IDE and its version under the local app data logs folder.
        /// </summary>
        public override void Initialize()
        {
            m_enforceIntegrator = new AddinIntegrator();

            //Load saved addin updater options
            m_addinUpdaterOptions = LoadAddinOptions();

            // MainWindowShow picks up the IDE's theme when the window first shows; later changes
            // arrive through OnThemeChanged, which InitMainMenu hooks.
            OnMainWindowShow += MainWindowShow;

            //Set up logging metters.
            AddinLogger.LogFolder = this.GetLogsFolder();
            // The name is the IDE name followed directly by its version text; for example, IDE
            // SSMS with a version that prints as 18 gives "SSMS18.log".
            AddinLogger.LogFileName = LogFileName();
        }

        public string LogFileName()
        {
            return this.GetIdeVersion() + ".log";
        }
        #region Menu Initialization
        /// <summary>
        /// Initializes the menu.
        /// </summary>
        protected override void InitializeMenuInternal()
        {
            // InitMainMenu must run first, because it creates m_miRunRules, and
            // InitObjectExplorerMenus copies that item; any other order would leave nothing to
            // copy.
            InitMainMenu();

            InitObjectExplorerMenus();

            InitQueryMenus();
        }

        /// <summary>
        /// Resolves the scripting host and SQL metadata assemblies from the add-in folder
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only the two named assemblies are loaded, from the folder of the executing add-in
            // assembly. Returning null for any other name leaves the request to other resolve
            // handlers or to default probing.
            AssemblyName assemblyName = new AssemblyName(args.Name);
            if (assemblyName.Name == "SelsaRen.Enforce.ScriptingHost" || assemblyName.Name == "SelsaRen.Enforce.SqlMetaData")
            {
                // The path is built from the simple name alone, so the version and culture in the
                // request play no part in choosing the file.
                string assemblyPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), assemblyName.Name + ".dll");
                return Assembly.LoadFrom(assemblyPath);
            }
            return null;
        }

        /// <summary>
        /// Handles the IDE theme change
        /// </summary>
        /// <param name="theme">Product theme</param>
        void CompleteThemeChanged(SelsaRen.Common.Extensibility.Enums.Theme theme)
        {
            // Skips re-theming when the reported theme equals the one last stored in m_theme.
            if (m_theme == theme)
                return;

            // Stored before applying, so the next notification can be compared with it.
            m_theme = theme;
            ApplyTheme(m_theme);
        }

        /// <summary>
        /// Applies the UI theme matching the IDE theme
        /// </summary>
        public void ApplyTheme(SelsaRen.Common.Extensibility.Enums.Theme theme)
        {
            // Light and Dark map to their named themes; any other value falls back to the Blue
            // theme.
            switch (theme)
            {
                case SelsaRen.Common.Extensibility.Enums.Theme.Light:
                    m_ThemeOptions.Theme = "Visual Studio 2013 Light";
                    break;
                case SelsaRen.Common.Extensibility.Enums.Theme.Dark:
                    m_ThemeOptions.Theme = "Visual Studio 2013 Dark";
                    break;
                default:
                    m_ThemeOptions.Theme = "Visual Studio 2013 Blue";
                    break;
            }
            // Theming.ApplyThemes receives the shared m_ThemeOptions instance, which carries the
            // name that was just set.
            Theming.ApplyThemes(m_ThemeOptions);
        }
        /// <summary>
        /// Gets the active node.
        /// </summary>
        public SqlNode GetActiveNode()
        {
            // Requires a selected node, since SelectedSQLNode is read without a check; the new
            // Session wraps the selection's raw session with a null second argument.
            SqlNode activeNode = new SqlNode(
                ObjectExplorer.SelectedSQLNode.Name,
                new Session(ObjectExplorer.SelectedSQLNode.Session.Session, null));
            return activeNode;
        }
        /// <summary>  
        /// Sets up the main menu items.  
        /// </summary>  
        private void InitMainMenu()
        {
            // Resolve assemblies from the add-in folder
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            //Set handler for SelsaRen theme changed
            OnThemeChanged += CompleteThemeChanged;

            // This item has no icon or handler, and it is replaced further down by the Options
            // item that has MifOptions; only that later instance goes into the menu.
            m_miOptions = new Item(CommonStrings.OPTIONS, null, null, "");

            // Resources has no handler of its own; it only holds the submenu children added below.
            m_miResources = new Item(CommonStrings.RESOURCES, null, null, "");

            //Help
            m_miHelp = new Item(CommonStrings.HELP, Icons.ResourcesHelp.Menu(), MifHelp, "");

            //Send logs
            m_miSendLogs = new Item(CommonStrings.SENDLOGS, Icons.InfoEmail.Menu(), MifSendLog, "");

            //Support center
            m_miSupportCenter = new Item(CommonStrings.SUPPORTCENTER, Icons.ResourcesWebsitesSupportcenter.Menu(), MifSupportCenter, "");

            //Product page
           m_miProductPage = new Item(CommonStrings.PRODUCTPAGE, Icons.ResourcesProductpage.Menu(), MifProductPage, "");

            //About
            m_miAbout = new Item(CommonStrings.ABOUT, null, MifAbout, "");

            //Contact us
            m_miContactUs = new Item(CommonStrings.CONTACTUS, Icons.InfoConnection.Menu(), MifContactUs, "");

            //Check for updates
            m_miCheckForUpdates = new Item(CommonStrings.GETUPDATES, Icons.ResourcesUpdateproduct.Menu(), MifGetUpdates, "");

            //Activate
            m_miActivte = new Item(CommonStrings.ACTIVATE, Icons.ActivationActivateproduct.Menu(), MifActivation, "");

            // The order of the Add calls is the display order: help and web links, a separator,
            // about and contact, a separator, then updates and activation.
            m_miResources.Items.Add(m_miHelp);
            m_miResources.Items.Add(m_miSendLogs);
            m_miResources.Items.Add(m_miSupportCenter);
            m_miResources.Items.Add(m_miProductPage);
            m_miResources.Items.Add(Item.SEPARATOR);
            m_miResources.Items.Add(m_miAbout);
            m_miResources.Items.Add(m_miContactUs);
            m_miResources.Items.Add(Item.SEPARATOR);
            m_miResources.Items.Add(m_miCheckForUpdates);
            m_miResources.Items.Add(m_miActivte);

            #region Menu Options
            //Options
            m_miOptions = new Item(CommonStrings.OPTIONS, Icons.OtherOptions.Menu(), MifOptions, "");
            #endregion
            // Top-level layout: Options, a separator, then the Resources submenu.
            Menu.Add(m_miOptions);
            Menu.Add(Item.SEPARATOR);
            Menu.Add(m_miResources);

            // Created here but never added to Menu; it serves as the template that
            // InitObjectExplorerMenus copies into the Object Explorer context menu.
            m_miRunRules = new Item("Run best practices rules...", Icons.ToolsRunqueries.Menu(), MifRunRules, "");
        }

        /// <summary>
        /// Initializes the object explorer's context menu items.
        /// </summary>
        private void InitObjectExplorerMenus()
        {
            // Obtained by copying m_miRunRules, which InitMainMenu must already have created.
            m_oiRunRules = m_miRunRules.Copy();

            NodeMenu.Add(m_oiRunRules);
            // Visibility is re-evaluated on each status query, so the item shows only while a
            // database node is selected.
            m_oiRunRules.OnQueryStatus += SetObjectExplorerMenuItemsVisibility;
        }

        /// <summary>
        /// Initializes all of the query window's menu items.
        /// </summary>
        private void InitQueryMenus()
        {
            //SelsaRen Enforce
            m_miRunRulesQuery = new Item("Run best practices rules...", Icons.ToolsRunqueries.Menu(), MifRunRulesOnQuery, "");

            //Add menu items
            QueryMenus.Add(m_miRunRulesQuery);
        }

        #endregion
        /// <summary>
        /// Falls back to new default options when the file is missing or cannot be deserialized; a
        /// read or parse error is logged rather than thrown, so startup continues.
        /// </summary>
        private AddinUpdaterOptions LoadAddinOptions()
        {
            string optionsPath = Path.Combine(AddinUpdaterOptions.OptionsPath, AddinUpdaterOptions.OptionsFileName);

            if (File.Exists(optionsPath))
            {
                try
                {
                    return OptionsSerializer.Deserialize<AddinUpdaterOptions>(
                            File.ReadAllText(optionsPath));
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, not the stack trace.
                    Logger.Error("Error while trying to open addin options file", ex.Message);
                }
            }
            return new AddinUpdaterOptions();
        }

        /// <summary>
        /// Records the current IDE theme in m_theme before applying it, so CompleteThemeChanged
        /// ignores a later notification for the same theme.
        /// </summary>
        private void MainWindowShow()
        {
            // Handle theme color
            m_theme = Theme;
            ApplyTheme(Theme);
        }

        /// <summary>  
        /// Opens the AboutForm.  
        /// </summary>  
        private void MifAbout(Item item)
        {
            m_enforceIntegrator.About();
        }

        private void MifActivation(Item item)
        {
            m_enforceIntegrator.Activation();
        }

        /// <summary> 
        /// Opens the contact us page.
        /// </summary>  
        private void MifContactUs(Item item)
        {
            m_enforceIntegrator.ContactUs();
        }


        /// <summary>
        /// Checks whether updates are available.
        /// </summary>
        private void MifGetUpdates(Item item)
        {
            // Any exception from the update check is shown to the user as a warning containing the
            // full exception text, instead of propagating into the IDE.
            try
            {   
                ProductUpdater.CheckForUpdates(
                    MainWindow,
                    m_addinUpdaterOptions, 
                    SelsaRen.Activation.DllActivationManager<SelsaRen.Activation.Enforce2019ActivationManager>.Instance,
                    ProductInfo);
            }
            catch (Exception ex)
            {
                AddinMessages.Instance.Warning(MainWindow, ex.ToString(), MessageBoxButtons.OK);
            }
        }

        /// <summary> 
        /// Opens the online help page.
        /// </summary>  
        private void MifHelp(Item item)
        {
            m_enforceIntegrator.Help();
        }

        /// <summary>   
        /// Opens the OptionsForm.  
        /// </summary>  
        private void MifOptions(Item item)
        {
            m_enforceIntegrator.Options();
        }

        /// <summary>   
        /// Opens the product page.  
        /// </summary>  
        private void MifProductPage(Item item)
        {
            m_enforceIntegrator.ProductPage();
        }

        /// <summary>
        /// Checks whether the selected database is offline
        /// </summary>
        private bool IsDatabaseOffline(CurrentSession session)
        {
            ArrayList offlineDatabases = new ArrayList();
            SqlDataReader reader = null;
            Database db = new Database();
            try
            {
                // The database name is cleared after cloning, so the connection does not target
                // the selected database, which may itself be offline; the query names master
                // explicitly.
                db.DatabaseInfo.Clone(session);
                db.DatabaseInfo.DatabaseName = string.Empty;
                db.Connect();

                string command = "select [name], [compatibility_level] from master.sys.databases where state_desc = 'OFFLINE'";
                reader = db.ExecuteReader(command);

                while (reader.Read())
                {
                    // Each row becomes a DBName built from the name and the compatibility level;
                    // the check below compares each entry's ToString() with the selected node's
                    // name.
                    offlineDatabases.Add(new DBName(reader.GetString(0), reader.GetByte(1)));
                }
            }
            catch { }
            finally
            {
                // Closes the reader before the connection; this cleanup also runs after an
                // exception has been swallowed.
                if (reader != null)
                    reader.Close();
                db.CloseConnection();
            }

            // An empty list, including one left empty by a swallowed connection or query error,
            // yields false, and the rules then run as if the database were online.
            if (offlineDatabases.Count != 0)
            {
                foreach (var item in offlineDatabases)
                    if (item.ToString() == ObjectExplorer.SelectedSQLNode.Name)
                        return true;
            }
            return false;
        }
        /// <summary>
        /// Run Enforce rules
        /// </summary>
        private void MifRunRules(Item item)
        {
            EFCurrentSession session = ObjectExplorer.SelectedSQLNode.Session;
            // Stops with an information message for an offline database; otherwise it opens the
            // rules form for the selection's session.
            if (IsDatabaseOffline(session.Session))
            {
                AddinMessages.Instance.Info(null, "The database " + ObjectExplorer.SelectedSQLNode.Name + " is not accessible");
                return;
            }
            
            m_enforceIntegrator.RunRulesForm(session.Session);
        }

        private void MifRunRulesOnQuery(Item item)
        {
            // Wraps the query window's session and passes its inner Session, together with the
            // window's current text, to the integrator.
            EFCurrentSession session = new EFCurrentSession(ActiveQueryWindow.Session);
            m_enforceIntegrator.RunRulesOnQuery(GetActiveQueryText(), session.Session);
        }

        private string GetActiveQueryText()
        {
            // Returns null when no query window is active.
            if (ActiveQueryWindow == null)
                return null;
            return ActiveQueryWindow.Text;
        }

        private string GetIdeVersion()
        {
            // Joins the IDE name and its version text with no separator; the result becomes the
            // log file name.
            return IDE.ToString() + Version.ToString();
        }

        private string GetLogsFolder()
        {
                // Logs go to %LocalAppData%\SelsaRen\SelsaRenAddinsLogs.
                string logsFolder = string.Format("{0}\\{1}", "SelsaRen", "SelsaRenAddinsLogs");
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), logsFolder);
        }

        /// <summary>
        /// Sends the logs via mail.
        /// </summary>
        private void MifSendLog(Item item)
        {
            m_enforceIntegrator.SendLogs();
        }

        /// <summary>
        /// Opens the support center.
        /// </summary>
        private void MifSupportCenter(Item item)
        {
            m_enforceIntegrator.SupportCenter();
        }

        /// <summary>
        /// Determines whether the item should be visible or not, depending on the selected item type.
        /// </summary>
        private void SetObjectExplorerMenuItemsVisibility(object s, EventArgs e)
        {
            // Returns without changing visibility when there is no sender or Object Explorer, so
            // the item keeps its previous state.
            if (s == null || ObjectExplorer == null)
            {
                return;
            }

            Item item = s as Item;
            if (item == null)
            {
                return;
            }

            ServerObjectType selectedNodeType = ServerObjectType.Unknown;

            // Visual Studio reports the node type directly, while SSMS reads it from the selected
            // node and treats no selection as Unknown; any other IDE stays Unknown.
            if (IDE == IDE.VisualStudio)
            {
                selectedNodeType = ObjectExplorer.SelectedNodeType;
            }

            if (IDE == IDE.SSMS)
            {
                if (ObjectExplorer.SelectedSQLNode == null)
                {
                    selectedNodeType = ServerObjectType.Unknown;
                }
                else
                {
                    selectedNodeType = ObjectExplorer.SelectedSQLNode.ObjType;
                }
            }

            // Only Database nodes show the item; every other type, including Unknown, hides it.
            if (selectedNodeType == ServerObjectType.Database)
            {
                item.Visible = true;
            }
            else
            {
                item.Visible = false;
            }
        }
    }
}

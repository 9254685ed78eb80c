/*
 * Starts the program either with a window or as a command-line tool, and sends failures to logging
 * and crash handling. Main sets up the file system and logging and picks the mode from the
 * arguments and the console initializer. It then installs process-wide exception handlers and
 * checks that the local app-data folder accepts writes. After that it either shows the main form,
 * following activation and update checks, or runs the console processor, following an edition
 * check. The mode is copied to GuiHelper.IsGUIMode, which DisplayException and the
 * unhandled-exception handler read later.
 */
#region Using Directives
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using SelsaRen.Activation;
using SelsaRen.Common;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Properties;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.Legacy;
using SelsaRen.Updater;
using SelsaRen.Common.Cli;
using SelsaRen.Enforce.Gui.Cli;
#endregion

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// The program is the entry point of the application and
    /// is responsible of bootstrapping the main form.
    /// </summary>
    static class Program
    {
        #region Fields

        private const string APP_MUTEX = "RaldeBex";

        /// <summary>
        /// Created with initiallyOwned set to true when the type is initialized; holding it in a
        /// static field keeps the object reachable for the whole run.
        /// </summary>
        private static System.Threading.Mutex s_installMutex = new System.Threading.Mutex(true, APP_MUTEX);

        #endregion // Fields

        #region Init logging

        /// <summary>
        /// Inits Logging Manager
        /// </summary>
        static void InitLogging(ref string[] arguments)
        {
            // The folder and file names come from FileSystem.Instance, so FileSystem.Initialize
            // must run before this, as Main does.
            Logger.Level = LoggingLevel.None;
            Logger.LogFolder = FileSystem.Instance.LogFolderName;
            Logger.LogFileName = FileSystem.Instance.LogFileName;
        }

        #endregion

        #region Icon and resources

        /// <summary>Gets the application icon.</summary>
        /// <returns>Application icon</returns>
        public static System.Drawing.Icon GetAppIcon()
        {
            // The resource name must match the embedded resource's manifest name exactly, or no
            // stream is found for the Icon constructor.
            return new System.Drawing.Icon(SelsaRen.Enforce.Legacy.Images.GetCommonEmbeddedResource("SelsaRen.Enforce.Gui.Images.App.ico"));
        }

        public static Image GetAppLogo()
        {
            // Image.FromStream needs its source stream to stay open for the image's lifetime, and
            // the stream is left undisposed here.
            return Image.FromStream(SelsaRen.Enforce.Legacy.Images.GetCommonEmbeddedResource("SelsaRen.Enforce.Gui.Images.LeftImage.bmp"));
        }
        #endregion

        /// <summary>The main entry point for the application.</summary>

        [STAThread]
        static int Main(string[] arguments)
        {
            FileSystem.Initialize(null, null, null);
            InitLogging(ref arguments);

            // With no arguments the window starts; otherwise InitializeConsoleMode decides. When
            // it returns false, the program falls back to the window and treats the first argument
            // as the project to open, so "app.exe Sales" with a failed console setup opens the
            // window with StartupProjectName "Sales".
            IsInGuiMode = arguments.Length == 0;
            if (!IsInGuiMode)
            {
                Logger.Info("Starting CLI application");
                IsInGuiMode = !ComConsole.InitializeConsoleMode(arguments);

                if (IsInGuiMode)
                {
                    StartupProjectName = arguments[0];
                }
            }
            // Both DisplayException and CurrentDomain_UnhandledException test GuiHelper.IsGUIMode,
            // so it must hold the final mode before any failure can reach them.
            GuiHelper.IsGUIMode = IsInGuiMode;

            if (IsInGuiMode)
            {
                Logger.Info("Starting GUI application");
                // Visual styles take effect only for controls created afterwards, so this must run
                // before MainFormDevX is constructed.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
            }

            // Registered before any form exists, so failures on the UI thread and on other threads
            // both reach Logger and DisplayException.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            Controller.CheckSmoInstalled();

            // CheckPrerequisites has already shown its message by the time false comes back; the
            // exception thrown here then reaches the unhandled-exception handler registered above.
            if (!CheckPrerequisites())
            {
                Logger.Exception(new ApplicationException());
                throw new ApplicationException();
            }

            if (!IsFolderWriteable(FileSystem.Instance.AppLocalAppData))
            {
                Logger.Exception(new ApplicationException(@"The application's folder is read-only.
Please, rerun the application from a writable folder."));
                throw new ApplicationException(@"The application's folder is read-only.
Please, rerun the application from a writable folder.");
            }


            if (IsInGuiMode)
            {
                try
                {
                    // The form is built before the activation check; if CheckActivation returns
                    // false, Application.Run is skipped and Main falls through to return 1.
                    MainFormDevX enforceGUI = new MainFormDevX();

                    if (GuiHelper.CheckActivation())
                    {
                        CheckForUpdates(enforceGUI);
                        Application.Run(enforceGUI);
                    }

                }
                catch (IOException ex)
                {
                    Logger.Exception(ex);
                    DisplayException(ex);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Logger.Exception(ex);
                    DisplayException(ex);

                }
                catch (Exception ex)
                {
                    Logger.Exception(ex);
                    DisplayException(ex);
                }

                // The window path returns 1 whether the form closed normally or one of the catches
                // ran.
                return 1;
            }
            else
            {
                // The cast expects the activation manager to be an Enforce2019ActivationManager;
                // it sits outside the try, so a failure here goes to the unhandled-exception
                // handler.
                RaldeBexVersionController.EnforceVersion = RaldeBexVersionController.GetEnforceVersion((Enforce2019ActivationManager)RaldeBexVersionController.EnforceActivationManager);

                // Console work requires a professional or evaluation edition. A Standard edition
                // exits with LicenseError and prints its name, and any other edition exits with
                // TrialExpired.
                if (!RaldeBexVersionController.IsProffessionalOrEvaluation())
                {
                    if (RaldeBexVersionController.EnforceVersion == RaldeBexVersionController.EnforceActivationVersion.Standard)
                    {
                        SelsaRen.Common.Misc.Console.WriteLine(String.Format(System.Globalization.CultureInfo.CurrentCulture, GuiStrings.ConsoleUnlicensedEditionMessage, RaldeBexVersionController.EnforceVersion.ToString()));
                        return (int)ErrorCode.LicenseError;
                    }
                    else
                    {
                        SelsaRen.Common.Misc.Console.WriteLine(GuiStrings.TrialExpired);
                        return (int)ErrorCode.TrialExpired;
                    }
                }


                try
                {
                    // The value Process returns becomes the exit code. A CliException supplies its
                    // own code, and any other failure maps to UnknownError; the finally block runs
                    // after each of these outcomes.
                    return ConsoleSupport.Process(arguments);
                }
                catch (CliException e)
                {
                    Logger.Exception(e);
                    ConsoleSupport.WriteLine(e.Message);
                    return e.CliErrorCode;
                }
                catch (Exception e)
                {
                    Logger.Exception(e);
                    ConsoleSupport.WriteLine(e.Message);
                    return (int)ErrorCode.UnknownError;
                }
                finally
                {
                    ComConsole.UninitializeConsoleMode();
                }
            }
        }

        static bool CheckPrerequisites()
        {
            // Reports the problem on the console or in a message box, depending on the mode
            // already chosen in Main.
            if (!IsFolderWriteable(FileSystem.Instance.AppLocalAppData))
            {
                if (!IsInGuiMode)
                {
                    SelsaRen.Common.Misc.Console.WriteLine("The application's folder is read-only.");
                    SelsaRen.Common.Misc.Console.WriteLine("Please, rerun the application from a writable folder");
                }
                else
                {
                    MetroMessage.Warning(null, @"The application's folder is read-only.
 Please, rerun the application from a writable folder.");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Tests writability by creating, writing and deleting a file named test_file.tmp joined to
        /// the path with a backslash. An existing file of that name is overwritten. Any exception,
        /// including a failed delete, yields false.
        /// </summary>
        public static bool IsFolderWriteable(string path)
        {
            try
            {
                // this is a bit of a cheat, we should be able to check
                // if we already have access to the folder, instead of having to
                // write and delete a new file.
                string testfilePath = path + @"\test_file.tmp";
                using (FileStream fs = File.Create(testfilePath, 1024))
                {

                    // GetBytes leaves out the byte-order mark even with the identifier flag on, so
                    // four bytes are written.
                    byte[] txt = new UTF8Encoding(true).GetBytes("Test");
                    // then we write to it and delete it...
                    fs.Write(txt, 0, txt.Length);
                }

                File.Delete(testfilePath);
                return true;
            }
            catch
            {
                return false;
            }
        }


        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not derive from Exception; such objects are only shown in
            // window mode and are not logged.
            var ex = e.ExceptionObject as Exception;
            if (ex == null)
            {
                var msg = $"Non CLS Compliant exception: Type={e.ExceptionObject?.GetType()}, string={e.ExceptionObject}";
                if (GuiHelper.IsGUIMode)
                {
                    MetroMessage.Warning(null, msg);
                }
            }
            else
            {
                Logger.Exception(ex);
                DisplayException(ex);
            }
        }

        static void OnBeforeRestart(object sender, EventArgs e)
        {
            // When the project has unsaved changes, the user is asked to save; only a Yes answer
            // calls Save.
            if (Controller.Instance.Project.IsDirty)
            {
                string note = string.Format(GuiStrings.SaveRulebaseNote, Controller.Instance.Project.ProjectName);
                if (MetroMessage.Question(null, GuiStrings.SaveRulebaseQuestion + " " + note, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Controller.Instance.Project.Save();
                }
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Exception(e.Exception);
            DisplayException(e.Exception);
        }

        private static void DisplayException(Exception e)
        {
            // Printer errors get a plain message box in window mode and nothing in console mode;
            // every other exception goes to full crash handling.
            if (e is System.Drawing.Printing.InvalidPrinterException)
            {
                if (GuiHelper.IsGUIMode)
                {
                    MetroMessage.Exception(null, e);
                }
            }
            else
            {
                // Controller.Instance is evaluated only for its side effects, before HandleCrash
                // runs.
                _ = Controller.Instance;

                ErrorHandlingSupport.HandleCrash(null, e, true, ProductInfo.Instance);
                try
                {
                    // In console mode the message is also written to the log file; errors here are
                    // swallowed so reporting a crash cannot throw again.
                    if (!GuiHelper.IsGUIMode)
                        Controller.WriteFileUnicodeString(FileSystem.Instance.LogFullFileName, e.Message);
                }
                catch
                { }
            }
        }

        private static void CheckForUpdates(Form f)
        {
            try
            {
                // Update and renewal failures are logged and never stop the form from running.
                ProductUpdater.CheckForUpdatesAndRenewalAtStartup(f, Controller.Instance.Options,
                    DllActivationManager<Enforce2019ActivationManager>.Instance);
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
        }

        public static string GetOptions(EnforceRulePrincipal aRule, Enforce.SqlServer.Server server)
        {
            XmlDocument optionsDocument = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities.
            optionsDocument.XmlResolver = null;
            try
            {
                // A missing or unreadable options file leaves the document without a root, so
                // neither the rule nor the server is added and InnerXml comes back with no
                // content.
                optionsDocument.Load(OptionsBase.Filename);
            }
            catch
            { }

            if (aRule != null && optionsDocument.DocumentElement != null)
                optionsDocument.DocumentElement.AppendChild(aRule.ToXmlNode(optionsDocument));

            if (server != null && optionsDocument.DocumentElement != null)
            {
                // For a server "S1" whose active database is "D", this appends <server name="S1"
                // database="D" /> as the root's last child; the database attribute is left out
                // when no database is active.
                XmlElement serverElement = optionsDocument.CreateElement("server");
                XmlNode nameAttribute = optionsDocument.CreateAttribute("name");
                nameAttribute.Value = server.Name;
                serverElement.Attributes.SetNamedItem(nameAttribute);

                if (server.Databases.ActiveDatabase != null)
                {
                    XmlNode databaseAttribute = optionsDocument.CreateAttribute("database");
                    databaseAttribute.Value = server.Databases.ActiveDatabase.Name;
                    serverElement.Attributes.SetNamedItem(databaseAttribute);
                }
                optionsDocument.DocumentElement.AppendChild(serverElement);
            }
            return optionsDocument.InnerXml;
        }

        /// <summary>
        /// Starts as true and is overwritten in Main before anything reads it.
        /// </summary>
        public static bool IsInGuiMode = true;
        /// <summary>
        /// Set only when arguments were given but console setup failed, so the first argument names
        /// the project to open in the window.
        /// </summary>
        public static string StartupProjectName = string.Empty;
        /// <summary>
        /// Created during type initialization and used only on the console path of Main.
        /// </summary>
        private static EnforceConsole ConsoleSupport = new EnforceConsole();
    }
}

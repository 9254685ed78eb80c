using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Provides the application's local app data, documents and log folder locations
    /// </summary>
    public class FileSystem
    {
        #region Static Fields

        /// <summary>
        /// Created lazily by the Instance getter, or replaced whenever Initialize is called
        /// directly.
        /// </summary>
        private static FileSystem s_instance = null; // Singleton instance
        private static readonly object s_padlock = new object();
        private const string LogFolder = "Log";
        private const string TraceLogsFolder = "Trace logs";

        #endregion

        #region Private Fields

        /// <summary>
        /// Only the parameterless constructor sets the two folder names; the path constructor
        /// leaves them empty, and the folder getters then return the stored paths instead.
        /// </summary>
        private readonly string m_localAppDataFolderName = string.Empty;
        private readonly string m_myDocumentsFolderName = string.Empty;
        private readonly string m_localAppDataFolderPath = string.Empty;
        /// <summary>
        /// Not readonly because the AppMyDocuments setter writes it; the getter returns it when
        /// it is set.
        /// </summary>
        private string m_myDocumentsFolderPath = string.Empty;
        private readonly string m_logFolderPath = string.Empty;
        private readonly string m_traceLogsFolderPath = string.Empty;
        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private FileSystem()
        {
            // Local app data uses the product name without spaces, giving
            // "SelsaRen\RaldeBex" under the special folder.
            m_localAppDataFolderName = ProductFolderName;
            // My documents uses the spaced name, giving "SelsaRen\SelsaRen Enforce", so the two
            // trees differ in folder name.
            m_myDocumentsFolderName = ProductFolderNameSpace;

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appData">Local app data</param>
        /// <param name="myDocs">My documents</param>
        /// <param name="log">Log folder</param>
        private FileSystem(string appData, string myDocs, string log)
        {
            // These paths are stored, and the public properties return them in place of the
            // folder names and special folders.
            m_localAppDataFolderPath = appData;
            m_myDocumentsFolderPath = myDocs;
            m_logFolderPath = log;
        }

        #endregion

        #region public property
        /// <summary>
        /// Get the instance
        /// </summary>
        public static FileSystem Instance
        {
            get
            {
                // The lock covers only this getter; Initialize itself is not locked and can race
                // with it.
                lock (s_padlock)
                {
                    if (s_instance == null)
                    {
                        // Initialize assigns s_instance before it reads Instance, so the nested
                        // call finds it set and does not recurse; the lock is re-entrant on the
                        // same thread.
                        Initialize();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// Get the local app data folder
        /// </summary>
        public string AppLocalAppData
        {
            get
            {
                if (!string.IsNullOrEmpty(m_localAppDataFolderPath))
                {
                    return m_localAppDataFolderPath;
                }
                // Computed on every read, so it follows the current user's special folder rather
                // than a cached value.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    LocalAppDataFolderName);

            }
        }

        /// <summary>
        /// Get the my documents folder
        /// </summary>
        public string AppMyDocuments
        {
            get
            {
                if (!string.IsNullOrEmpty(m_myDocumentsFolderPath))
                {
                    return m_myDocumentsFolderPath;
                }
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    MyDocumentsFolderName);
            }
            set
            {
                // The getter returns this value when set, otherwise it recomputes from Personal
                // and the folder name.
                m_myDocumentsFolderPath = value;
            }
        }

        /// <summary>
        /// Get the log folder name
        /// </summary>
        public string LogFolderName
        {
            get
            {
                // The log folder sits under local app data, while trace logs sit under my
                // documents.
                if (!string.IsNullOrEmpty(m_logFolderPath))
                {
                    return m_logFolderPath;
                }
                return Path.Combine(AppLocalAppData, LogFolder);
            }
        }

        public string TraceLogsFolderName
        {
            get
            {
                return Path.Combine(AppMyDocuments, TraceLogsFolder);
            }
        }

        /// <summary>
        /// Get the log file name
        /// </summary>
        public string LogFileName
        {
            get
            {
                // Gives "RaldeBex.log"; invariant culture keeps the name the same on every
                // locale.
                return string.Format(CultureInfo.InvariantCulture, "{0}.log", ProductNameWithoutSpaces);
            }
        }

        /// <summary>
        /// Get the log file name with path
        /// </summary>
        public string LogFullFileName
        {
            get
            {
                return Path.Combine(LogFolderName, LogFileName);
            }
        }

        #endregion

        #region private properties
        private string LocalAppDataFolderName
        {
            get { return m_localAppDataFolderName; }
        }

        private string MyDocumentsFolderName
        {
            get { return m_myDocumentsFolderName; }
        }

        #endregion

        /// <summary>
        /// Create the default directories
        /// </summary>
        private void CreateDefaultDir()
        {
            try
            {
                // Only the two root folders are created here; the Log and Trace logs subfolders
                // are not.
                Directory.CreateDirectory(AppMyDocuments);
                Directory.CreateDirectory(AppLocalAppData);
            }
            catch
            {

            }


        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="localAppDataFolderName">Local app data</param>
        /// <param name="myDocumentsFolderName">My documents</param>
        /// <param name="logFolderName">Log folder</param>
        public static void Initialize(string localAppDataFolderName = null,
            string myDocumentsFolderName = null, string logFolderName = null)
        {
            // All three paths must be non-null to use them; if any is null, all are ignored and
            // the default names are used.
            if (localAppDataFolderName != null && myDocumentsFolderName != null && logFolderName != null)
            {
                s_instance = new FileSystem(localAppDataFolderName, myDocumentsFolderName, logFolderName);
            }
            else
            {
                s_instance = new FileSystem();
            }

            // Goes through Instance rather than s_instance so it shares the lazy path; the new
            // instance is already set at this point.
            Instance.CreateDefaultDir();
        }



        private string ProductFolderName
        {
            // Backslash separator is hard-coded, so this assumes Windows paths.
            get { return string.Format(@"SelsaRen\{0}", ProductNameWithoutSpaces); }
        }

        private string ProductFolderNameSpace
        {
            get { return string.Format(@"SelsaRen\{0}", ProductNameWithSpace); }

        }

        private string ProductNameWithSpace
        {
            get { return "SelsaRen Enforce"; }
        }

        private string ProductNameWithoutSpaces
        {
            get { return "RaldeBex"; }
        }
    }
}

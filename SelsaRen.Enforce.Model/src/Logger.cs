#region Using Directives

using System.IO;
using System.Collections.Specialized;

using SelsaRen.Enforce.SqlServer;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Shared;

#endregion

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// The class represents Logger Model.
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// The DataContext.
        /// </summary>
        private readonly Controller dc;

        #region Private Members

        /// <summary>
        /// The operation type.
        /// </summary>
        private LoggerOperationType operationType = LoggerOperationType.Disable;

        /// <summary>
        /// The folder's name where to store the file.
        /// </summary>
        private string folderName = string.Empty;

        /// <summary>
        /// The file name.
        /// </summary>
        private string fileName = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs <see cref="Logger"/>.
        /// </summary>
        /// <param name="aDC">The DataContext.</param>
        internal Logger(Controller aDC)
        {
            // All options, the server and the project are read through this controller when
            // called, not copied here.
            dc = aDC;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the Logger Model.
        /// </summary>
        /// <param name="aLoggerFolder">The folder where to save the file.</param>
        /// <param name="aFilenameTemplate">The file name template.</param>
        /// <exception cref="ViolationException">In case the log file is read only.</exception>
        public void Initialize(string aLoggerFolder, string aFilenameTemplate)
        {
            folderName = aLoggerFolder;
            operationType = dc.Options.LogOperationType.RunningValue;

            // Nasty hack to prevent subfolders in the file name template
            aFilenameTemplate = aFilenameTemplate.Replace(@"\", "-");

            // This name uses the template passed in. GetFilename() below uses the saved option
            // instead, and because each call overwrites fileName, the last call wins.
            fileName = GetFilename(aFilenameTemplate);

            switch (operationType)
            {
                case LoggerOperationType.OverrideLogFile:
                case LoggerOperationType.AppendToLogFile:
                    // The file is created at the path from the options, while AppendInfo writes to
                    // FolderName plus the stored name. These two paths only match when the caller
                    // passes the option values.
                    FileInfo logFile = new FileInfo(GetFilename());
                    if (!logFile.Directory.Exists)
                    {
                        logFile.Directory.Create();
                    }

                    if (logFile.Exists && logFile.IsReadOnly)
                    {
                        // Fails early, before logging starts, rather than losing every entry later
                        // to the silent catch in AppendInfo.
                        throw new ViolationException("Trace file is read-only:\n" + GetFilename());
                    }

                    // Writing an empty line creates the file if needed and checks that it can be
                    // written. Override mode empties the file first; append mode keeps it.
                    using (StreamWriter sw = operationType == LoggerOperationType.OverrideLogFile ? logFile.CreateText() : logFile.AppendText())
                    {
                        sw.WriteLine();
                        sw.Close();
                    }
                    break;
            }

            // Runs after the empty line was written, so the log file just created is also deleted
            // if its extension matches.
            if (dc.Options.LogDeleteLogsBeforeRun.RunningValue)
                DeleteLogFiles();
        }

        /// <summary>
        /// Deletes log files with the defined log extension from the defined folder.
        /// </summary>
        public void DeleteLogFiles()
        {
            // Deletes every file in the folder that matches the extension, not only those made by
            // this template. An empty extension matches all files.
            foreach (string file in Directory.GetFiles(dc.Options.LogFolder.RunningValue,
                                                       "*" + dc.Options.LogFileExtension.RunningValue))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Gets the folderName.
        /// </summary>
        public string FolderName
        {
            get
            {
                return folderName;
            }
        }

        /// <summary>
        /// Gets new <see cref="fileName"/> value based on <see cref="FileNameTemplate.Value"/>.
        /// </summary>
        /// <param name="aTemplate">The template.</param>
        /// <returns>The file name.</returns>
        private string GetFilename(string aTemplate)
        {
            FileNameTemplate fnt = new FileNameTemplate();
            fnt.Value = aTemplate;
            // Uses only the first selected database. An empty selection throws here.
            string newFileName = fnt.GetValue(this.dc.Server.Name, this.dc.Server.Databases.Selected[0].Name,
                dc.Project.ProjectName.Replace(".axrb", ""));
            fileName = newFileName;
            return newFileName;
        }

        /// <summary>
        /// Appends lines to log file.
        /// </summary>
        /// <param name="theEntries">Array of entries.</param>
        internal string AppendInfo(StringCollection theEntries)
        {
            string path = string.Empty;

            // When logging is disabled this returns an empty string, which callers can use as a
            // "nothing written" sign.
            if (!IsEnabled)
                return path;

            try
            {
                path = FullFilename;

                // The file is opened and closed for each batch, so the log can be read between
                // batches.
                using (StreamWriter sw = File.AppendText(FullFilename))
                {
                    foreach (string entry in theEntries)
                    {
                        sw.Write(entry);
                        sw.Write(sw.NewLine);
                    }

                    sw.Close();
                }
            }
            catch
            {
                // The log file will be created in any scenario
                // because of the file name template uniqueness
            }

            return path;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Gets the search target.
        /// </summary>
        internal Server Server
        {
            get
            {
                return dc.Server;
            }
        }

        /// <summary>
        /// Gets the database context.
        /// </summary>
        internal Database Database
        {
            get
            {
                if (Server != null)
                {
                    // Reads the active database from a static context, not from dc, and uses
                    // Server only to check for null.
                    return SelsaRen.Enforce.SqlMetaData.Enforce.Server.Databases.ActiveDatabase;
                }

                return null;
            }
        }

        /// <summary>
        /// Indicator whether the logging is enabled.
        /// </summary>
        internal bool IsEnabled
        {
            get
            {
                return operationType != LoggerOperationType.Disable;
            }
        }

        /// <summary>
        /// Gets current Log filename <see cref="fullFileName"/> for <see cref="RuleBase"/> Log.
        /// </summary>
        private string FullFilename
        {
            get
            {
                // Joins the parts with a backslash and adds the extension from the options.
                // FolderName must not end in a separator, or the path gets a doubled one.
                return FolderName + @"\" +  fileName + dc.Options.LogFileExtension.RunningValue;
            }
        }

        /// <summary>
        /// Returns filename where validation log file will be created
        /// </summary>
        /// <returns></returns>
        public string GetFilename()
        {
            // Has the side effect of overwriting fileName with a name built from the saved
            // template option.
            return dc.Options.LogFolder.RunningValue + @"\" + GetFilename(dc.Options.LogFilenameTemplate.RunningValue.Replace(@"\", "-")) +
                dc.Options.LogFileExtension.RunningValue;
        }

        #endregion
    }
}

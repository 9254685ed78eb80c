using System;
using System.IO;

namespace SelsaRen.Common.Logging
{
    /// <summary>
    /// Detail of the application log: None writes nothing, each further level adds to the one
    /// before.
    /// </summary>
    public enum LoggingLevel
    {
        None,
        Error,
        Warning,
        Info
    }

    /// <summary>
    /// The application log: one line per entry, with time and level, appended to LogFileName in
    /// LogFolder. Nothing is written while either is unset.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();

        public static LoggingLevel Level { get; set; } = LoggingLevel.Info;

        public static string LogFolder { get; set; }

        public static string LogFileName { get; set; }

        public static void Info(string message)
        {
            Write(LoggingLevel.Info, message);
        }

        public static void Warning(string message)
        {
            Write(LoggingLevel.Warning, message);
        }

        public static void Warning(string message, string detail)
        {
            Write(LoggingLevel.Warning, message + " " + detail);
        }

        public static void Error(string message, string detail)
        {
            Write(LoggingLevel.Error, message + ": " + detail);
        }

        public static void Error(string message, Exception exception)
        {
            Write(LoggingLevel.Error, message + ": " + exception);
        }

        public static void Exception(Exception exception)
        {
            Write(LoggingLevel.Error, exception.ToString());
        }

        private static void Write(LoggingLevel level, string message)
        {
            if (level > Level || string.IsNullOrEmpty(LogFolder) || string.IsNullOrEmpty(LogFileName))
                return;
            lock (sync)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(Path.Combine(LogFolder, LogFileName),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level.ToString().ToUpper() + " " + message + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// Where the add-in writes the application log.
    /// </summary>
    public static class AddinLogger
    {
        public static string LogFolder
        {
            set { Logger.LogFolder = value; }
        }

        public static string LogFileName
        {
            set { Logger.LogFileName = value; }
        }
    }
}

/*
 * Exposes server-level configuration read through the server's SmoServer.Settings and Information.
 * Audit level, login mode, performance-monitor mode and the default data and log paths are read on
 * first access and cached. Backup directory, mail profile, log file count and tape wait time are
 * read live on every call. The cached enums are translated from management-objects values into
 * this library's own enums, so later server changes never reach a cached value.
 */
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;
using System;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This object encapsulates Settings on a SQL server.
    /// </summary>
    public class Settings
    {
        private readonly Server server;
        /// <summary>
        /// This field and the four below use null to mean not yet read. Each is filled by its
        /// property's first successful read, and nothing here resets it.
        /// </summary>
        private ServerAuditLevel? auditLevel;
        private string defaultFile;
        private string defaultLog;
        private ServerAuthenticationType? loginMode;
        private SelsaRen.Enforce.SqlServer.PerfMonMode? perfMonMode;
        internal Settings(Server aServer)
        {
            server = aServer;
        }

        public ServerAuditLevel AuditLevel
        {
            get
            {
                if (auditLevel == null)
                {
                    switch (server.SmoServer.Settings.AuditLevel)
                    {
                        case Microsoft.SqlServer.Management.Smo.AuditLevel.All:
                            auditLevel = ServerAuditLevel.All;
                            break;
                        case Microsoft.SqlServer.Management.Smo.AuditLevel.Failure:
                            auditLevel = ServerAuditLevel.Failure;
                            break;
                        case Microsoft.SqlServer.Management.Smo.AuditLevel.None:
                            auditLevel = ServerAuditLevel.None;
                            break;
                        // Any audit level other than All, Failure or None is reported as Success
                        // rather than raising an error.
                        default:
                            auditLevel = ServerAuditLevel.Success;
                            break;
                    }
                }
                // The cast unwraps the nullable, which every switch branch above assigns, so it
                // cannot hit a missing value.
                return (ServerAuditLevel)auditLevel;
            }
        }

        public string BackupDirectory
        {
            get
            {
                return server.SmoServer.Settings.BackupDirectory;
            }
        }

        public string DefaultFile
        {
            get
            {
                if (defaultFile == null)
                {
                    defaultFile = server.SmoServer.Settings.DefaultFile;
                    // An empty or null configured default falls back to the master database's data
                    // path; for example, an unset DefaultFile yields MasterDBPath. If that is null
                    // too, the field stays null and both reads happen again next time.
                    if (String.IsNullOrEmpty(defaultFile))
                        defaultFile = server.SmoServer.Information.MasterDBPath;
                }
                return defaultFile;
            }
        }

        public String DefaultLog
        {
            get
            {
                if (defaultLog == null)
                {
                    defaultLog = server.SmoServer.Settings.DefaultLog;
                    // This is the same fallback for logs: an empty DefaultLog setting is replaced
                    // by the master database's log path.
                    if (String.IsNullOrEmpty(defaultLog))
                        defaultLog = server.SmoServer.Information.MasterDBLogPath;
                }
                return defaultLog;
            }
        }

        public ServerAuthenticationType LoginMode
        {
            get
            {
                if(loginMode == null)
                {
                    switch (server.SmoServer.Settings.LoginMode)
                    {
                        case ServerLoginMode.Normal:
                            loginMode = ServerAuthenticationType.Normal;
                            break;
                        case ServerLoginMode.Mixed:
                            loginMode = ServerAuthenticationType.Mixed;
                            break;
                        case ServerLoginMode.Integrated:
                            loginMode = ServerAuthenticationType.Integrated;
                            break;
                        // A login mode outside Normal, Mixed and Integrated becomes Unknown rather
                        // than failing.
                        default:
                            loginMode = ServerAuthenticationType.Unknown;
                            break;
                    }
                }
                return (ServerAuthenticationType)loginMode;
            }
        }

        /// <summary>
        /// Gets the name of the Mail profile for notify message.
        /// </summary>
        public string MailProfile
        {
            get
            {
                return server.SmoServer.Settings.MailProfile;
            }
        }

        /// <summary>
        /// Gets the maximum number of error log files before they start to be recycled.
        /// </summary>
        public int NumberOfLogFiles
        {
            get
            {
                return server.SmoServer.Settings.NumberOfLogFiles;
            }
        }

        public Server Parent
        {
            get { return server; }
        }

        public SelsaRen.Enforce.SqlServer.PerfMonMode PerfMonMode
        {
            get
            {
                if (perfMonMode == null)
                    switch (server.SmoServer.Settings.PerfMonMode)
                    {
                        case Microsoft.SqlServer.Management.Smo.PerfMonMode.Continuous:
                            perfMonMode = SelsaRen.Enforce.SqlServer.PerfMonMode.Continuous;
                            break;
                        case Microsoft.SqlServer.Management.Smo.PerfMonMode.None:
                            perfMonMode = SelsaRen.Enforce.SqlServer.PerfMonMode.None;
                            break;
                        case Microsoft.SqlServer.Management.Smo.PerfMonMode.OnDemand:
                            perfMonMode = SelsaRen.Enforce.SqlServer.PerfMonMode.OnDemand;
                            break;
                        // Unlike audit level and login mode, an unrecognised value is not
                        // defaulted here. The MetadataLoadException names the raw value, and the
                        // field stays null, so every later read retries the conversion and throws
                        // again.
                        default:
                            throw new MetadataLoadException(string.Format("The value '{0}' can't be resolved for PerfMonMode.", server.SmoServer.Settings.PerfMonMode));
                    }
                // Safe to unwrap because the switch above either assigns the field or throws.
                return (SelsaRen.Enforce.SqlServer.PerfMonMode)perfMonMode;
            }
        }

        public int TapeLoadWaitTime
        {
            get
            {
                return server.SmoServer.Settings.TapeLoadWaitTime;
            }
        }
    }
}

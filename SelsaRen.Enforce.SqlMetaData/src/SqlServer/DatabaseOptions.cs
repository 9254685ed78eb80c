using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents SQL Server database options.
    /// </summary>
    public sealed class DatabaseOptions
    {
        /// <summary>
        /// Initializes a new instance of the DatabaseOptions class.
        /// </summary>
        /// <param name="db">The parent Database object.</param>
        internal DatabaseOptions(Database db)
        {
            parent = db;
            // The SMO options object is captured once here. All properties read through it on each
            // access.
            smoOptions = parent.SmoDatabase.DatabaseOptions;
        }

        /// <summary>
        /// Specifies whether new columns created in any table in this database are To allow nulls
        /// or not To allow nulls by default.
        /// </summary>
        public bool AnsiNullDefault
        {
            get { return smoOptions.AnsiNullDefault; }
        }

        /// <summary>
        /// True if all the comparisons to a null should evaluate to null.
        /// </summary>
        public bool AnsiNullsEnabled 
        { 
            get { return smoOptions.AnsiNullsEnabled; }
        }

        /// <summary>
        /// True if the ANSI padding is on.
        /// </summary>
       public bool AnsiPaddingEnabled 
        { 
            get { return smoOptions.AnsiPaddingEnabled; }
        }

        /// <summary>
        /// True if the Ansi Warnings is on.
        /// </summary>
        public bool AnsiWarningsEnabled 
        {
            get { return smoOptions.AnsiWarningsEnabled; }
        }

        /// <summary>
        /// True if the Arithmetic Abort is On.
        /// </summary>
        public bool ArithmeticAbortEnabled 
        { 
            get { return smoOptions.ArithmeticAbortEnabled; }
        }

        /// <summary>
        /// True if the database is to shutdown when the last user exits.
        /// </summary>
        public bool AutoClose 
        { 
            get { return smoOptions.AutoClose; }
        }

        /// <summary>
        /// True if statistics are created automatically.
        /// </summary>
        public bool AutoCreateStatistics 
        { 
            get { return smoOptions.AutoCreateStatistics; }
        }

        /// <summary>
        /// True if the AutoShrink is set.
        /// </summary>
        public bool AutoShrink 
        { 
            get { return smoOptions.AutoShrink; }
        }

        /// <summary>
        /// True if the AUTO UPDATE STATISTIC is enabled.
        /// </summary>
        public bool AutoUpdateStatistics 
        { 
            get { return smoOptions.AutoUpdateStatistics; }
        }

        /// <summary>
        /// Property AutoUpdateStatisticsAsync.
        /// </summary>
        public bool AutoUpdateStatisticsAsync
        {
            get
            { 
                // This option is reported only from SQL Server 2005 on. Older servers get false
                // instead of querying SMO for a property they lack.
                if (!parent.Parent.IsSql2005OrGreater)
                    return false;
                return smoOptions.AutoUpdateStatisticsAsync; 
            }
        }

        /// <summary>
        /// True if Service Broker is enabled for the database.
        /// </summary>
        public bool BrokerEnabled 
        {
            get
            {
                // Older servers report Service Broker as disabled.
                if (!parent.Parent.IsSql2005OrGreater)
                    return false;
                return smoOptions.BrokerEnabled;
            }
        }

        /// <summary>
        /// True if the cursor close on commit is enabled.
        /// </summary>
        public bool CloseCursorsOnCommitEnabled 
        { 
            get { return smoOptions.CloseCursorsOnCommitEnabled; }
        }

        /// <summary>
        /// Returns the state of the database for ConcatenateNullYieldsNull.
        /// </summary>
        public bool ConcatenateNullYieldsNull 
        { 
            get { return smoOptions.ConcatenateNullYieldsNull; }
        }

        /// <summary>
        /// True if the database cross-database ownership chaining is enabled.
        /// </summary>
        public bool DatabaseOwnershipChaining 
        { 
            get { return smoOptions.DatabaseOwnershipChaining; }
        }

        /// <summary>
        /// If the DateCorrelaitonOptimiztion is enabled then pass true else false.
        /// </summary>
        public bool DateCorrelationOptimization 
        {
            get
            {
                // Older servers return false without touching SMO.
                if (!parent.Parent.IsSql2005OrGreater)
                    return false;
                return smoOptions.DateCorrelationOptimization;
            }
        }

        /// <summary>
        /// True if the parameterization option is FORCED.
        /// </summary>
        public bool IsParameterizationForced 
        {
            get
            {
                // Older servers report parameterization as not forced.
                if (!parent.Parent.IsSql2005OrGreater)
                    return false;
                return smoOptions.IsParameterizationForced;
            }
        }

        /// <summary>
        /// True if the LOCAL cursor database setting is on.
        /// </summary>
        public bool LocalCursorsDefault 
        { 
            get { return smoOptions.LocalCursorsDefault; }
        }

        /// <summary>
        /// The maximum size Integer value of the mirroring redo queue.
        /// </summary>
        public int MirroringRedoQueueMaxSize 
        {
            get
            {
                // The result is 0 both for servers older than 2005 and for databases without
                // mirroring. So 0 cannot tell "not mirrored" apart from a real setting of 0.
                if (!parent.Parent.IsSql2005OrGreater || !parent.IsMirroringEnabled)
                    return 0;
                return smoOptions.MirroringRedoQueueMaxSize;
            }
        }

        /// <summary>
        /// The time-out value of the database mirroring.
        /// </summary>
        public int MirroringTimeout 
        {
            get
            {
                // The same rule as the redo queue size applies: this returns 0 unless the server
                // is 2005 or later and mirroring is enabled.
                if (!parent.Parent.IsSql2005OrGreater || !parent.IsMirroringEnabled)
                    return 0;
                return smoOptions.MirroringTimeout;
            }
        }

        /// <summary>
        /// True if the numeric Abort is on.
        /// </summary>
       public bool NumericRoundAbortEnabled 
        {
            get { return smoOptions.NumericRoundAbortEnabled; }
        }

        /// <summary>
        /// Gets the enumerator value.
        /// </summary>
        public PageVerify PageVerify 
        { 
            // This is a numeric cast from the SMO enum to the local PageVerify. It relies on both
            // enums sharing the same underlying values; no name matching is done.
            get { return (PageVerify)smoOptions.PageVerify; }
        }

        /// <summary>
        /// Gets the parent Database object.
        /// </summary>
        public Database Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Read Catalog CIQUOTED_IDENT.
        /// True if the identifier wrapped by double quotes.
        /// </summary>
        public bool QuotedIdentifiersEnabled 
        { 
            get { return smoOptions.QuotedIdentifiersEnabled; }
        }

        /// <summary>
        /// True if the database is read-only database.
        /// </summary>
        public bool ReadOnly 
        { 
            get { return smoOptions.ReadOnly; }
        }

        /// <summary>
        /// Gets a RecoveryModel object.
        /// </summary>
        public RecoveryModel RecoveryModel 
        {
            // This numeric cast relies on the local RecoveryModel values matching SMO's.
            get { return (RecoveryModel)smoOptions.RecoveryModel; }
        }

        /// <summary>
        /// True if the recursive trigger is enabled.
        /// </summary>
        public bool RecursiveTriggersEnabled 
        { 
            get { return smoOptions.RecursiveTriggersEnabled; }
        }

        /// <summary>
        /// Gets the snapshot isolation state of the database.
        /// </summary>
        public SnapshotIsolationState SnapshotIsolationState 
        {
            get
            {
                // Older servers report Disabled. The cast below relies on matching enum values.
                if (!parent.Parent.IsSql2005OrGreater)
                    return SnapshotIsolationState.Disabled;
                return (SnapshotIsolationState)smoOptions.SnapshotIsolationState;
            }
        }

        /// <summary>
        /// Gets the trustworthy database option.
        /// </summary>
        public bool Trustworthy 
        {
            get
            {
                // Older servers report the database as not trustworthy.
                if (!parent.Parent.IsSql2005OrGreater)
                    return false;
                return smoOptions.Trustworthy;
            }
        }

        /// <summary>
        /// Gets a DatabaseUserAccess value.
        /// </summary>
        public DatabaseUserAccess UserAccess 
        {
            // This numeric cast relies on DatabaseUserAccess values matching SMO's.
            get { return (DatabaseUserAccess)smoOptions.UserAccess; }
        }

        private readonly Database parent;
        private readonly Microsoft.SqlServer.Management.Smo.DatabaseOptions smoOptions;
    }
}

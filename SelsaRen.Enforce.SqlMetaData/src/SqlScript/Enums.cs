/*
 * Enumerations naming the kinds, options and modes an analyzed T-SQL statement can have, such as
 * cursor options, table hints, SET options and DBCC commands. All but DBCC_COMMAND take sequential
 * values from zero. DBCC_COMMAND is a bit-flag set, which is why System is imported for the Flags
 * attribute.
 */
using System;

namespace SelsaRen.Enforce.SqlScript
{
    public enum AssignKind { Set, Select }

    public enum TableScope { Regular, Temporary, GlobalTemporary }

    /// <summary>
    /// The default value here is Clustered (zero), not NotSpecified, so an unset field reads as
    /// Clustered.
    /// </summary>
    public enum ClusteringKind { Clustered, NonClustered, NotSpecified }

    /// <summary>
    /// NotDefined is a member of its own, not the default: Local is zero.
    /// </summary>
    public enum CursorScope { Local, Global, NotDefined }

    public enum CursorType { Static, Keyset, Dynamic, FastForward, NotDefined }

    public enum CursorLockStategy { ReadOnly, ScrollLocks, Optimistic, NotDefined }

    public enum DroppedObjectType { Table, Procedure, Function, View, Trigger, Index, Type, Unknown }

    public enum ExecuteMode { Dynamic, Procedure }

    public enum ProcedureCallMode { NA, NamelessParameters, NamedParameters }

    public enum InsertSourceKind { Select, ExecProcedure, DynSQL, Values }

    public enum ParameterKind { Input, InputOutput }

    /// <summary>
    /// Table hints, by the name written in WITH (...)
    /// </summary>
    public enum HintKind
    {
        /// <summary>
        /// Members are spelled as the hint words in upper case; NOLOCK is 0 and HOLDLOCK is 7.
        /// </summary>
        NOLOCK, READUNCOMMITTED, READCOMMITTED, READCOMMITTEDLOCK, REPEATABLEREAD, SERIALIZABLE, SNAPSHOT, HOLDLOCK,
        UPDLOCK, XLOCK, ROWLOCK, PAGLOCK, TABLOCK, TABLOCKX, NOWAIT, READPAST, INDEX, FORCESEEK, FORCESCAN, NOEXPAND,
        FASTFIRSTROW, KEEPIDENTITY, KEEPDEFAULTS, IGNORE_CONSTRAINTS, IGNORE_TRIGGERS, SPATIAL_WINDOW_MAX_CELLS
    }

    public enum HintedKind { Hinted, HintedNoWith, NoHints }

    public enum OrderedDirection { Asc, Desc }

    public enum OrderedColumnKind { ByNumber, ByConstant, ByColumnName }

    public enum SelectedColumnStyle { AsStyle, EqualStyle, NoAliased }

    public enum CommentKind { Line, Block }

    public enum SubQueryKind { NotExists, Exists, Any, Some, All, NotIn, In, Delivered }

    public enum WaitforKind { Delay, Time }

    /// <summary>
    /// SET options; None for a SET whose option is not listed
    /// </summary>
    public enum SetStatementType
    {
        /// <summary>
        /// None is zero, so a default value means no listed option; TRANSACTION_ISOLATION_LEVEL
        /// spells the option's words joined by underscores.
        /// </summary>
        None, DATEFORMAT, TRANSACTION_ISOLATION_LEVEL, IDENTITY_INSERT,
        ANSI_DEFAULTS, ANSI_NULL_DFLT_OFF, ANSI_NULL_DFLT_ON, ANSI_NULLS, ANSI_PADDING, ANSI_WARNINGS, ARITHABORT,
        ARITHIGNORE, CONCAT_NULL_YIELDS_NULL, CURSOR_CLOSE_ON_COMMIT, FMTONLY, FORCEPLAN, IMPLICIT_TRANSACTIONS, NOCOUNT,
        NOEXEC, NUMERIC_ROUNDABORT, PARSEONLY, QUOTED_IDENTIFIER, REMOTE_PROC_TRANSACTIONS, SHOWPLAN_ALL, SHOWPLAN_TEXT,
        SHOWPLAN_XML, STATISTICS_IO, STATISTICS_PROFILE, STATISTICS_TIME, STATISTICS_XML, XACT_ABORT
    }

    /// <summary>
    /// DBCC commands, as flags so that a set of them can be tested with HasFlag
    /// </summary>
    [Flags]
    public enum DBCC_COMMAND
    {
        /// <summary>
        /// Each command has its own bit, so several combine with |: CHECKDB | CHECKTABLE is 8 + 64
        /// = 72, and HasFlag(CHECKDB) on it is true.
        /// </summary>
        CHECKALLOC = 1, CHECKCATALOG = 1 << 1, CHECKCONSTRAINTS = 1 << 2, CHECKDB = 1 << 3, CHECKFILEGROUP = 1 << 4,
        CHECKIDENT = 1 << 5, CHECKTABLE = 1 << 6, CLEANTABLE = 1 << 7, DBREINDEX = 1 << 8, FREEPROCCACHE = 1 << 9,
        FREESYSTEMCACHE = 1 << 10, HELP = 1 << 11, INDEXDEFRAG = 1 << 12, INPUTBUFFER = 1 << 13, OPENTRAN = 1 << 14,
        OUTPUTBUFFER = 1 << 15, SHOW_STATISTICS = 1 << 16, SHOWCONTIG = 1 << 17, SHRINKDATABASE = 1 << 18, SHRINKFILE = 1 << 19,
        SQLPERF = 1 << 20, TRACEOFF = 1 << 21, TRACEON = 1 << 22, TRACESTATUS = 1 << 23, UPDATEUSAGE = 1 << 24,
        /// <summary>
        /// Unrecognized is bit 26 (67108864); every value fits in a 32-bit int, and zero names no
        /// command.
        /// </summary>
        CONCURRENCYVIOLATION = 1 << 25, Unrecognized = 1 << 26
    }
}

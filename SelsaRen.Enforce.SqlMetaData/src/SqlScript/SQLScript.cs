using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// An analyzed T-SQL script: its batches and, through them, every statement it contains.
    /// </summary>
    public sealed class SQLScript : StatementsHolder
    {
        /// <summary>
        /// Name of the run info kept for scripts
        /// </summary>
        public const string BRIEF = "SQL Script";

        /// <summary>
        /// Aggregate function names, lower case
        /// </summary>
        public static IEnumerable<string> AggregateFunctions { get; } = new[]
        {
            "avg", "checksum_agg", "count", "count_big", "grouping", "grouping_id", "max", "min", "stdev", "stdevp",
            "string_agg", "sum", "var", "varp", "approx_count_distinct"
        };

        /// <summary>
        /// Deprecated system procedures
        /// </summary>
        public static IEnumerable<string> DeprecatedList { get; } = new[]
        {
            "sp_addalias", "sp_addapprole", "sp_addgroup", "sp_addlogin", "sp_addremotelogin", "sp_addrole", "sp_addrolemember",
            "sp_addserver", "sp_addsrvrolemember", "sp_adduser", "sp_approlepassword", "sp_attach_db", "sp_attach_single_file_db",
            "sp_bindefault", "sp_bindrule", "sp_bindsession", "sp_certify_removable", "sp_change_users_login", "sp_changedbowner",
            "sp_changegroup", "sp_changeobjectowner", "sp_configure_peer_conflict_detection", "sp_control_dbmasterkey_password",
            "sp_create_removable", "sp_db_vardecimal_storage_format", "sp_dbcmptlevel", "sp_dbfixedrolepermission", "sp_dboption",
            "sp_dbremove", "sp_defaultdb", "sp_defaultlanguage", "sp_denylogin", "sp_depends", "sp_dropalias", "sp_dropapprole",
            "sp_dropgroup", "sp_droplogin", "sp_dropremotelogin", "sp_droprole", "sp_droprolemember", "sp_dropsrvrolemember",
            "sp_dropuser", "sp_fulltext_catalog", "sp_fulltext_column", "sp_fulltext_database", "sp_fulltext_service",
            "sp_fulltext_table", "sp_getbindtoken", "sp_grantdbaccess", "sp_grantlogin", "sp_help_fulltext_catalogs",
            "sp_help_fulltext_columns", "sp_help_fulltext_tables", "sp_helpdevice", "sp_helpextendedproc", "sp_helpremotelogin",
            "sp_indexoption", "sp_lock", "sp_password", "sp_remoteoption", "sp_renamedb", "sp_resetstatus", "sp_revokedbaccess",
            "sp_revokelogin", "sp_srvrolepermission", "sp_trace_create", "sp_unbindefault", "sp_unbindrule", "sp_who",
            "xp_grantlogin", "xp_loginconfig", "xp_revokelogin"
        };

        /// <summary>
        /// Undocumented system procedures
        /// </summary>
        public static IEnumerable<string> UndocumentedList { get; } = new[]
        {
            "sp_msforeachdb", "sp_msforeachtable", "sp_msforeach_worker", "sp_msdependencies", "sp_mshelpcolumns",
            "sp_mshelpindex", "sp_mshelptype", "sp_msindexspace", "sp_mstablespace", "sp_msget_qualified_name", "sp_msdrop_object",
            "sp_msgetversion", "sp_msloginmappings", "sp_mstablekeys", "sp_mstablerefs", "sp_who2", "sp_readerrorlog",
            "xp_dirtree", "xp_fileexist", "xp_fixeddrives", "xp_getnetname", "xp_readerrorlog", "xp_regread", "xp_regwrite",
            "xp_regdeletekey", "xp_regdeletevalue", "xp_regenumvalues", "xp_subdirs", "xp_enumerrorlogs", "xp_enum_oledb_providers"
        };

        private readonly List<Batch> batches = new List<Batch>();

        /// <summary>
        /// The connection of the server the script was opened on
        /// </summary>
        public SqlConnection Connection => server?.Connection;

        /// <summary>
        /// The batches of the script, in script order
        /// </summary>
        public IReadOnlyCollection<Batch> Batches => batches;

        /// <summary>
        /// The script's statements are those of its batches (every statement knows its batch), with the batches
        /// themselves: the holder's own search runs over a childless copy of the root, and finds nothing.
        /// </summary>
        internal SQLScript(Server server, XmlElement stick)
            : base(new StatementBuilder(server, null, null, null, SqlObjectTypeScope.SQLScript, (XmlElement)stick.CloneNode(false)))
        {
            Stick = stick;
            foreach (XmlElement batch_stick in stick.SubSticks("./batch"))
            {
                var batch = new Batch(new StatementBuilder(server, this, null, this, SqlObjectTypeScope.SQLBatch, batch_stick));
                batches.Add(batch);
                statements.Add(batch);
                statements.AddRange(batch.Statements);
            }
        }
    }
}

namespace SelsaRen.Enforce.Legacy
{
  /// <summary>
  /// Each member's value is an icon identifier, not a position in the list, so members can be moved
  /// but their numbers must not change. The type is uint, so no value is negative. No member is 0,
  /// so default(Png16) or an unset field names no icon and should be treated as "no icon". Numbers
  /// are not in ascending order and have gaps: 11 is followed by 57, and EMPTY is 574 between 181
  /// and 187. A new member needs an identifier no other member already uses, because a repeated
  /// number would make two names resolve to the same icon.
  /// </summary>
  public enum Png16 : uint
  {
    /// <summary>Places yellow triangle with "!" "behind" rule result icons if rule(s) marked as ignored.</summary>
    IGNORED_RESULT = 11,
    /// <summary>Represents rule categories.</summary>
    CATEGORIES = 57,
    /// <summary>Represents rule check log history</summary>
    LOG_HISTORY = 67,
    /// <summary>Check all rules.</summary>
    CHECK_ALL = 72,
    /// <summary>Check only selected rule(s).</summary>
    CHECK_SELECTED = 75,
    /// <summary>Uncheck all rules.</summary>
    UNCHECK_ALL = 78,
    /// <summary>Uncheck selected rule(s).</summary>
    UNCHECK_SELECTED = 79,
    /// <summary>Database</summary>
    DATABASE = 80,
    /// <summary>Server</summary>
    SERVER = 89,
    /// <summary>Server Details</summary>
    SERVER_DETAILS = 91,
    /// <summary>Primary Key field.</summary>
    FIELD_PRIMARY = 119,
    /// <summary>CSharp</summary>
    CSHARP = 122,
    /// <summary>CSV</summary>
    CSV = 123,
    /// <summary>Excel</summary>
    EXCEL = 124,
    /// <summary>HTML</summary>
    HTML = 125,
    /// <summary>Visual Basic</summary>
    VB = 126,
    /// <summary>XML</summary>
    XML = 127,
    /// <summary>Project</summary>
    PROJECT = 130,
    /// <summary>Edit Project</summary>
    PROJECT_EDIT = 131,
    /// <summary>New Project</summary>
    PROJECT_NEW = 132,
    /// <summary>Save</summary>
    SAVE = 136,
    /// <summary>Folder closed</summary>
    FOLDER_CLOSE = 143,
    /// <summary>Folder open</summary>
    FOLDER_OPEN = 144,
    /// <summary>Add filter</summary>
    FILTER_NORMAL = 148,
    /// <summary>grid group</summary>
    GRID_GROUP = 159,
    /// <summary>Collapse</summary>
    GRID_GROUP_COLLAPSE = 160,
    /// <summary>Expand</summary>
    GRID_GROUP_EXPAND = 161,
    /// <summary>Comment rule</summary>
    COMMENT = 167,
    /// <summary>Information rule</summary>
    INFO = 172,
    /// <summary>Tooltip</summary>
    TOOLTIP = 175,
    /// <summary>Column</summary>
    COLUMN = 178,
    /// <summary>Condition</summary>
    CONDITION = 180,
    /// <summary>Delete</summary>
    DELETE = 181,
    /// <summary>Empty</summary>
    EMPTY = 574,
    /// <summary>Fail</summary>
    FAIL = 187,
    /// <summary>Information</summary>
    INFORMATION = 190,
    /// <summary>Manage Quick Info</summary>
    MANAGE_QUICK_INFO = 453,
    /// <summary>Merge and refresh</summary>
    MERGE_REFRESH = 193,
    /// <summary>Multi-column sort</summary>
    MULTI_COLUMN_SORT = 194,
    /// <summary>
    /// Set to 368, out of step with the 195-202 run around it, so icons for one area cannot be
    /// found by counting from a neighbour's number.
    /// </summary>
    MULTI_SCRIPT = 368,
    OUTPUT = 195,
    OWNER_MAPPING = 196,
    PASS = 197,
    PK_AND_CLUSTERED = 198,
    PLUS_GREEN = 199,
    PROC_OUTPUT_PARAM = 200,
    PROC_RETURN_VALUE = 201,
    /// <summary>
    /// Set to 543, far from the 200-201 procedure icons next to it, so procedure icons do not form
    /// one contiguous range.
    /// </summary>
    PROCEDURE_PARAMETER = 543,
    PROPERTY_PAGE = 202,
    /// <summary>Pushpin normal</summary>
    PUSHPIN_NORMAL = 530,
    /// <summary>Pushpin pushed</summary>
    PUSHPIN_PUSHED = 531,
    /// <summary>
    /// QUESTION (595) and QUESTION_RED (359) are separate identifiers, so the red variant cannot be
    /// derived from the plain one by offset.
    /// </summary>
    QUESTION = 595,
    /// <summary>Red Question mark.</summary>
    QUESTION_RED = 359,
    RECOVERY_DROPPED_TABLE = 203,
    RECOVERY_TRUNC_DATA = 204,
    RENAMING = 205,
    /// <summary>Results grid button</summary>
    RESULTS_GRID = 454,
    /// <summary>Show execution plan button</summary>
    SHOW_EXECUTION_PLAN = 455,
    /// <summary>Show results panel button for new UI</summary>
    SHOW_RESULTS_PANEL = 456,
    /// <summary>SQL formatter button</summary>
    SQL_FORMATTER = 457,
    SWITCH_GRID_VIEW = 206,
    TABLE_EDIT = 207,
    TABLE_LIGHTNING_BOLT = 208,
    TABLE_NEW = 209,
    TABLE_SHEDULE = 210,
    /// <summary>color palette</summary>
    THEMES = 511,
    UNIQUE = 212,
    /// <summary>Red warning triangle with "!" symbol.</summary>
    WARNING_RED = 213,
    /// <summary>Yellow warning triangle with "!" symbol.</summary>
    WARNING_YELLOW = 214,
    MODULE_DATA = 215,
    MODULE_STRUCTURE = 216,
    ARROWS = 217,
    DOWN = 218,
    NAVIGATION_FIRST = 219,
    NAVIGATION_LAST = 220,
    /// <summary>Green arrow pointing to the last element.</summary>
    NAVIGATION_LAST_GREEN = 221,
    SCRIPT_ERROR_STATEMENT = 222,
    SCRIPT_CURSOR_STATEMENT = 223,
    SCRIPT_UPDATE_STATEMENT = 224,
    /// <summary>
    /// Set to 362 inside the 222-227 script statement run, so that run has no member between 223
    /// and 225 that belongs to it.
    /// </summary>
    NAVIGATION_PREVIOUS_GREEN = 362,
    SCRIPT_MERGE_STATEMENT = 225,
    SCRIPT_INSERT_STATEMENT = 226,
    SCRIPT_DELETE_STATEMENT = 227,
    ANSI = 228,
    /// <summary>Check</summary>
    CHECK = 229,
    DEFAULTS = 230,
    EXTENDED_PROPERTY = 231,
    FK = 232,
    IDENTITY_COLUMN = 233,
    INDEX = 234,
    BATCH = 235,
    ASSING_SCRIPT = 236,
    /// <summary>Script in default folder.</summary>
    SCRIPT = 237,
    SCRIPT_STATEMENT = 238,
    /// <summary>
    /// SELSAREN_TABLE (472) and SYSTEM_TABLE (473) sit apart from OBJECT_TABLE (275), so table
    /// kinds cannot be told apart by a range check.
    /// </summary>
    SELSAREN_TABLE = 472,
    CHILDREN = 239,
    /// <summary>Alert</summary>
    OBJECT_ALERT = 240,
    /// <summary>Application role.</summary>
    OBJECT_APPLICATION_ROLE = 241,
    /// <summary>Assembly.</summary>
    OBJECT_ASSEMBLY = 242,
    /// <summary>Asymmetric key.</summary>
    OBJECT_ASYMMETRIC = 243,
    /// <summary>Backup device.</summary>
    OBJECT_BACKUP_DEVICE = 244,
    /// <summary>Certificate.</summary>
    OBJECT_CERTIFICATE = 245,
    /// <summary>Contract.</summary>
    OBJECT_CONTRACT = 246,
    /// <summary>Credential.</summary>
    OBJECT_CREDENTIAL = 247,
    /// <summary>
    /// Set to 544 among the 240-279 database object run, so a check that treats 240-279 as
    /// "database object" misses cursors.
    /// </summary>
    OBJECT_CURSOR = 544,
    /// <summary>Datatype.</summary>
    OBJECT_DATATYPE = 248,
    /// <summary>DDL trigger.</summary>
    OBJECT_DDL_TRIGGER = 249,
    /// <summary>Default(constraint)</summary>
    OBJECT_DEFAULT = 250,
    /// <summary>DML trigger.</summary>
    OBJECT_DML_TRIGGER = 251,
    /// <summary>Endpoint.</summary>
    OBJECT_ENDPOINT = 252,
    /// <summary>Event notification.</summary>
    OBJECT_EVENT_NOTIFY = 253,
    /// <summary>Fulltext catalog.</summary>
    OBJECT_FULLTEXT_CATALOG = 254,
    /// <summary>Fulltext stoplist.</summary>
    OBJECT_FULLTEXT_STOPLIST = 255,
    /// <summary>SQL Server function.</summary>
    OBJECT_FUNCTION = 256,
    /// <summary>
    /// The scalar (611) and table (612) function icons are separate from OBJECT_FUNCTION (256), so
    /// a test for one does not match the others.
    /// </summary>
    OBJECT_FUNCTION_SCALAR = 611,
    OBJECT_FUNCTION_TABLE = 612,
    /// <summary>SQL Agent JOB.</summary>
    OBJECT_JOB = 257,
    /// <summary>Linked server.</summary>
    OBJECT_LINKED_SERVER = 258,
    /// <summary>Message type.</summary>
    OBJECT_MESSAGE_TYPE = 259,
    /// <summary>SQL Agent Operator.</summary>
    OBJECT_OPERATOR = 260,
    /// <summary>Partition function.</summary>
    OBJECT_PARTITION_FUNCTION = 261,
    /// <summary>Partition scheme.</summary>
    OBJECT_PARTITION_SCHEME = 262,
    /// <summary>Stored procedure.</summary>
    OBJECT_PROCEDURE = 263,
    /// <summary>Queue.</summary>
    OBJECT_QUEUE = 264,
    /// <summary>Remote service binding.</summary>
    OBJECT_REMOTE_SERVICE_BINDING = 265,
    /// <summary>Database role.</summary>
    OBJECT_ROLE = 266,
    /// <summary>Route.</summary>
    OBJECT_ROUTE = 267,
    /// <summary>Rule.</summary>
    OBJECT_RULE = 268,
    /// <summary>Database schema.</summary>
    OBJECT_SCHEMA = 269,
    /// <summary>Server role.</summary>
    OBJECT_SERVER_ROLE = 270,
    /// <summary>Queue service endpoint.</summary>
    OBJECT_SERVICE = 271,
    /// <summary>Statistics.</summary>
    OBJECT_STATISTIC = 272,
    /// <summary>Symmetric key.</summary>
    OBJECT_SYMMETRIC = 273,
    /// <summary>Synonym.</summary>
    OBJECT_SYNONYM = 274,
    /// <summary>Table.</summary>
    OBJECT_TABLE = 275,
    /// <summary>Trigger.</summary>
    OBJECT_TRIGGER = 276,
    /// <summary>
    /// The disabled (617) and enabled (618) trigger states are separate from OBJECT_TRIGGER (276)
    /// and from its lock and checkmark variants.
    /// </summary>
    OBJECT_TRIGGER_DISABLED = 617,
    OBJECT_TRIGGER_ENABLED = 618,
    /// <summary>Database user.</summary>
    OBJECT_USER = 277,
    /// <summary>View.</summary>
    OBJECT_VIEW = 278,
    /// <summary>XML Schema collection.</summary>
    OBJECT_XML_SCHEMA_COLLECTION = 279,
    /// <summary>Package</summary>
    PACKAGE = 280,
    /// <summary>Delete package.</summary>
    PACKAGE_DELETE = 281,
    /// <summary>Package that has an open file.</summary>
    PACKAGE_EXPORT = 282,
    /// <summary>Enlarged package icon.</summary>
    PACKAGE_LARGE = 283,
    PACKAGES = 284,
    PARENTS = 285,
    /// <summary>Rulebase.</summary>
    RULEBASE = 286,
    SQL_SERVER_PACKAGES = 287,
    SYSTEM_TABLE = 473,
    /// <summary>
    /// The OVERLAY_ members (602-606) sit next to GRANT (607) and REVOKE (608), while the
    /// PERMISSIONS_ members (288-292) between them lie far below.
    /// </summary>
    OVERLAY_BLUE_CHECK = 602,
    OVERLAY_DELETE = 603,
    OVERLAY_GRANT = 604,
    OVERLAY_REVOKE = 605,
    OVERLAY_RUN = 606,
    GRANT = 607,
    PERMISSIONS_CHECK_RED = 288,
    PERMISSIONS_CLEAR_GREEN = 289,
    PERMISSIONS_CLEAR_GREEN_RED = 290,
    PERMISSIONS_CLEAR_RED = 291,
    PERMISSIONS_UNCHECK_GREEN = 292,
    REVOKE = 608,
    /// <summary>
    /// COMPARE_PROJECT, DELETE_PROJECT, NEW_PROJECT, RUN_PROJECT and SINGLE_PROJECT (363-367) are
    /// numbered apart from the 293-297 project run they are listed with.
    /// </summary>
    COMPARE_PROJECT = 363,
    DELETE_PROJECT = 364,
    /// <summary>Edit the currently open project.</summary>
    EDIT_THIS_PROJECT = 293,
    /// <summary>Manage projects.</summary>
    MANAGE_PROJECTS = 294,
    /// <summary>New project.</summary>
    NEW_PROJECT = 365,
    /// <summary>Projects (checkmark).</summary>
    PROJECT_CHECKMARK = 295,
    PROJECT_PENCIL = 296,
    PROJECTS = 297,
    RUN_PROJECT = 366,
    SINGLE_PROJECT = 367,
    /// <summary>
    /// The REFACTOR_ identifiers come from two blocks, 477-485 and 613-616, so the refactor icons
    /// do not form one range.
    /// </summary>
    REFACTOR_ADD_SUROGATE_KEY = 613,
    REFACTOR_CHANGE_PARAMETERS = 616,
    REFACTOR_CHECK_SYNTAX = 477,
    REFACTOR_COPY_SQL_CODE_AS = 478,
    REFACTOR_CUSTOMIZE_LANGUAGES = 479,
    REFACTOR_ENCAPSULATE_AS = 480,
    REFACTOR_EXPAND_WILDCARDS = 481,
    REFACTOR_FIND_UNUSED_PARAMS = 614,
    REFACTOR_QUALIFY_OBJECT_NAME = 482,
    REFACTOR_REPLACE_ONE_TO_MANY = 615,
    REFACTORS = 483,
    REFACTORS_REMOVE_PARAMETER = 484,
    REFACTORS_SMART_RENAME = 485,
    /// <summary>Red D/yellow L</summary>
    DDL = 298,
    DDL_UNDO = 299,
    /// <summary>Complete script drawn by hand.</summary>
    OUTPUT_SCRIPT = 300,
    SCRIPT_ALTER = 301,
    /// <summary>
    /// SCRIPT_DELETE, SCRIPT_DROP, SCRIPT_INSERT, SCRIPT_SELECT and SCRIPT_UPDATE use 520-524,
    /// while the other SCRIPT_ members here use 301-308.
    /// </summary>
    SCRIPT_DELETE = 520,
    SCRIPT_DROP = 521,
    SCRIPT_EXECUTE = 302,
    SCRIPT_FORMAT = 303,
    /// <summary>Insert script.</summary>
    SCRIPT_INSERT = 522,
    SCRIPT_MASTER = 304,
    /// <summary>Complete script drawn by hand.</summary>
    SCRIPT_OUTPUT = 305,
    /// <summary>Script redo action.</summary>
    SCRIPT_REDO = 369,
    /// <summary>
    /// SCRIPT_REDO_ACTION (600) and SCRIPT_REDO (369) are two separate identifiers.
    /// </summary>
    SCRIPT_REDO_ACTION = 600,
    /// <summary>Select script.</summary>
    SCRIPT_SELECT = 523,
    SCRIPT_TARGET = 306,
    /// <summary>Script undo.</summary>
    SCRIPT_UNDO = 307,
    /// <summary>Script update.</summary>
    SCRIPT_UPDATE = 524,
    TRANSACTION_UNDO_SCRIPT = 308,
    VIEW_DDL = 309,
    /// <summary>Alert severity.</summary>
    SEVERITY_ALERT = 310,
    /// <summary>Blue severity.</summary>
    SEVERITY_BLUE = 311,
    /// <summary>Dark Blue severity.</summary>
    SEVERITY_DARK_BLUE = 312,
    /// <summary>Green severity.</summary>
    SEVERITY_GREEN = 313,
    /// <summary>Grey severity.</summary>
    SEVERITY_GREY = 314,
    /// <summary>Info severity.</summary>
    SEVERITY_INFO = 315,
    /// <summary>Nuclear severity.</summary>
    SEVERITY_NUCLEAR = 316,
    /// <summary>
    /// The SEVERITY_ members fill 310-324 with no gaps, in alphabetical order of their names, so
    /// adding one inside this run would require renumbering.
    /// </summary>
    SEVERITY_ORANGE = 317,
    SEVERITY_PIRATES = 318,
    SEVERITY_PIRATES_BLUE = 319,
    SEVERITY_PIRATES_RED = 320,
    /// <summary>Red severity.</summary>
    SEVERITY_RED = 321,
    /// <summary>Skull severity.</summary>
    SEVERITY_SKULL = 322,
    SEVERITY_VIOLET = 323,
    /// <summary>Yellow severity.</summary>
    SEVERITY_YELLOW = 324,
    /// <summary>
    /// Set to 14, well below the 385-446 source control run that follows, so a range check on that
    /// run misses it.
    /// </summary>
    CHECK_IN = 14,
    CHECK_IN_AND_APPLY = 437,
    CHECK_OUT = 410,
    CHECK_OUT_AND_APPLY = 438,
    DATABASE_MAPPING_STATUS = 439,
    DATABASE_SOURCE_CONTROL_DIFF = 440,
    LABEL = 411,
    LABEL_ARROW = 412,
    LABEL_ASTERISK = 413,
    LABEL_EYEGLASSES = 414,
    MAPPINGS_DELETE_LOCK = 415,
    MAPPINGS_EDIT_LOCK = 416,
    MAPPINGS_LOCK = 417,
    NEW_FILE_GREENCHECKMARK = 418,
    NEW_FILE_LOCK = 419,
    NEW_FILE_REDCHECKMARK = 420,
    /// <summary>
    /// Each OBJECT_*_LOCK member is a separate identifier from its base OBJECT_ member, for example
    /// 385 against 242 for assembly, so a lock icon cannot be found by adding a fixed offset.
    /// </summary>
    OBJECT_ASSEMBLY_LOCK = 385,
    OBJECT_ASYMMETRIC_LOCK = 386,
    OBJECT_CERTIFICATE_LOCK = 387,
    OBJECT_CONTRACT_LOCK = 388,
    OBJECT_CREDENTIAL_LOCK = 389,
    OBJECT_DATATYPE_LOCK = 390,
    OBJECT_DDL_TRIGGER_LOCK = 391,
    OBJECT_DEFAULT_LOCK = 392,
    OBJECT_DML_TRIGGER_LOCK = 393,
    OBJECT_EVENT_NOTIFY_LOCK = 394,
    OBJECT_FULLTEXT_CATALOG_LOCK = 395,
    /// <summary>
    /// The green checkmark, lock and red checkmark variants of function, procedure, table, trigger
    /// and view take consecutive numbers, for example 370, 371 and 372 for function.
    /// </summary>
    OBJECT_FUNCTION_GREENCHECKMARK = 370,
    OBJECT_FUNCTION_LOCK = 371,
    OBJECT_FUNCTION_REDCHECKMARK = 372,
    OBJECT_MESSAGE_TYPE_LOCK = 396,
    OBJECT_PARTITION_FUNCTION_LOCK = 397,
    OBJECT_PARTITION_SCHEME_LOCK = 398,
    OBJECT_PROCEDURE_GREENCHECKMARK = 373,
    OBJECT_PROCEDURE_LOCK = 374,
    OBJECT_PROCEDURE_REDCHECKMARK = 375,
    OBJECT_QUEUE_LOCK = 399,
    OBJECT_REMOTE_SERVICE_BINDING_LOCK = 400,
    OBJECT_ROLE_LOCK = 401,
    OBJECT_ROUTE_LOCK = 402,
    OBJECT_RULE_LOCK = 403,
    OBJECT_SCHEMA_LOCK = 404,
    OBJECT_SERVICE_LOCK = 405,
    OBJECT_SYMMETRIC_LOCK = 406,
    OBJECT_SYNONYM_LOCK = 407,
    OBJECT_TABLE_GREENCHECKMARK = 376,
    OBJECT_TABLE_LOCK = 377,
    OBJECT_TABLE_REDCHECKMARK = 378,
    OBJECT_TRIGGER_GREENCHECKMARK = 379,
    OBJECT_TRIGGER_LOCK = 380,
    OBJECT_TRIGGER_REDCHECKMARK = 381,
    OBJECT_USER_LOCK = 408,
    OBJECT_VIEW_GREENCHECKMARK = 382,
    OBJECT_VIEW_LOCK = 383,
    OBJECT_VIEW_REDCHECKMARK = 384,
    OBJECT_XML_SCHEMA_COLLECTION_LOCK = 409,
    SHOW_HISTORY = 421,
    SOURCE_CONTROL_EDIT = 422,
    SOURCE_CONTROL_EDIT_ITEM = 441,
    SOURCE_CONTROL_MINUS = 423,
    SOURCE_CONTROL_NEW = 424,
    SOURCE_CONTROL_PLUS = 425,
    SOURCE_CONTROL_PROJECTS = 426,
    SOURCE_CONTROL_PROJECTS_ASTERISK = 427,
    SOURCE_CONTROL_PROJECTS_DELETE = 428,
    SOURCE_CONTROL_PROJECTS_RENAME = 429,
    SOURCE_CONTROL_PROJECTS_TWO_OVERLAID = 430,
    SOURCE_CONTROL_VIEW = 442,
    UNDO_CHECKOUT = 431,
    UPDATE_OBJECT = 443,
    UPDATE_OBJECT_LATEST_VERSION = 444,
    UPDATE_OBJECT_SPECIFIC_VERSION = 445,
    UPDATE_SOURCE_CONTROL_ITEM = 446,
    VERSION = 432,
    VERSION_ARROW = 433,
    VERSION_ARROWS = 434,
    VERSION_CLOCK_ARROW = 435,
    WORKING_FOLDER = 436,
    /// <summary>
    /// The template identifiers 545-550 are listed with TEMPLATES, which is 211.
    /// </summary>
    OPEN_TEMPLATE_FILE = 545,
    TEMPLATE_DELETE = 546,
    TEMPLATE_FOLDER_DELETE = 547,
    TEMPLATE_OPEN_IN_CURRENT_WINDOW = 548,
    TEMPLATE_OPEN_IN_NEW_WINDOW = 549,
    TEMPLATE_REFRESH = 550,
    TEMPLATES = 211,
    COMPILE = 325,
    INPUT_PARAM = 326,
    /// <summary>Input parameter settings.</summary>
    INPUT_PARAM_SETTINGS = 327,
    MAPPING_OPTIONS = 328,
    OPTIONS = 329,
    /// <summary>
    /// OPTIONS_FILTER, OPTIONS_GEARS and OPTIONS_USERS (474-476) are numbered apart from OPTIONS
    /// (329).
    /// </summary>
    OPTIONS_FILTER = 474,
    OPTIONS_GEARS = 475,
    OPTIONS_USERS = 476,
    /// <summary>Refresh</summary>
    REFRESH = 330,
    REPORTING = 331,
    RUN = 332,
    /// <summary>Exclamation mark.</summary>
    RUN_EXCLAMAT = 333,
    SETTINGS = 334,
    STOP = 335,
    WINDOW = 336,
    WINDOW_CLOSE = 337,
    WINDOW_HORIZONTAL_SPLIT = 338,
    WINDOW_VERTICAL_SPLIT = 339,
    WINDOWS_CASCADE = 340,
    WINDOWS_CLOSE = 341,
    WINDOWS_LIST = 342,
    WINDOWS_TILE_HORIZONTALLY = 343,
    WINDOWS_TILE_VERTICALLY = 344,
  } // enum Png16
} // ns SelsaRen.Enforce.Legacy

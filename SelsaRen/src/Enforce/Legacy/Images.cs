/*
 * Builds and caches 16-pixel images for the Png16 identifiers used by the UI. Construction first
 * fills a table that maps each Png16 member to an Icons value, then turns every numeric Png16
 * value into an image in ImageList16, so a control can use the enum value as its image index. The
 * indexer resolves one image at a time from the same table and keeps it in a second cache. A
 * single instance is shared through Instance and is rebuilt whenever the active DevExpress skin
 * name differs from the one it was built under. GetCommonEmbeddedResource and
 * GetImageFromResources read images from embedded manifest resources rather than from that table.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Resources;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using SelsaRen.Common.UI;

namespace SelsaRen.Enforce.Legacy
{
    /// <summary>
    /// Shared image provider. It can only be obtained through Instance because the constructor is
    /// private.
    /// </summary>
    public class Images
    {
        /// <summary>
        /// Holds one image per numeric Png16 value, from 0 up to the highest member. Its position
        /// order is what lets a Png16 cast to int act as an image index.
        /// </summary>
        private readonly ImageCollection iml16 = new ImageCollection();
        public ImageCollection ImageList16 { get { return iml16; } }

        /// <summary>
        /// Maps a Png16 member to the Icons value its image comes from. It is filled once by
        /// InitImagesHash. Hashtable.Add throws on a duplicate key, so listing a Png16 member twice
        /// there makes the constructor throw.
        /// </summary>
        private readonly Hashtable imgRes16 = new Hashtable();
        /// <summary>
        /// Holds images already produced by the indexer, keyed by Png16. It starts empty and gains
        /// a key only after that key's image has been built without an exception.
        /// </summary>
        private readonly Hashtable imgHash16 = new Hashtable();
        /// <summary>
        /// The current shared object. It is null until Instance is first read, and it is replaced
        /// when the skin changes.
        /// </summary>
        private static Images instance = null;
        /// <summary>
        /// The skin name active when this object was created. Instance compares it with the current
        /// skin name to decide whether to build a new object.
        /// </summary>
        private string Theme = UserLookAndFeel.Default.ActiveSkinName;

        /// <summary>
        /// Returns the shared object, creating it on first use. For example, if the skin changes
        /// from one name to another, the next read sees a mismatch and builds a new Images. Callers
        /// that kept the old object or its ImageList16 still hold the images built under the
        /// earlier skin.
        /// </summary>
        public static Images Instance
        {
            get
            {
                // Both conditions lead to the same full rebuild: a missing instance, or a skin
                // name that differs from the one stored in Theme.
                if (instance == null || instance.Theme != UserLookAndFeel.Default.ActiveSkinName)
                {
                    instance = new Images();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds everything up front: the whole mapping table and an image for every numeric value
        /// in the Png16 range. Each skin change therefore costs one full pass over all icons.
        /// </summary>
        private Images()
        {
            InitImagesHash();
            InitImageCollection();
        }
        private void InitImageCollection()
        {
            // This loop adds one image per value from 0 to the highest Png16 value, in that order.
            // An identifier's position in ImageList16 is therefore its numeric enum value; the
            // gaps between values get blanks. It must run after InitImagesHash.
            for (uint i = 0, last = (uint)((Png16[])Enum.GetValues(typeof(Png16))).Max(); i <= last; i++)
            {
                // Casting works for any number, even one with no named Png16 member. Such a value
                // has no key in imgRes16, and a Hashtable returns null for a key it does not hold.
                var png = (Png16) i;
                try
                {
                    // Any exception from the cast or from Small() goes to the catch below, so one
                    // bad entry cannot stop the loop or the constructor.
                    var img = ((Icons) imgRes16[png]).Small();
                    // This is reassigned for every image that loads, so the collection ends up
                    // with the size of the last image loaded. The blanks added in the catch do not
                    // change it.
                    iml16.ImageSize = new Size(img.Width, img.Height);
                    iml16.Images.Add(img);
                }
                catch
                {
                    // Adds a 16x16 blank so that every later image keeps its position equal to its
                    // enum value. If nothing were added here, each image after a failure would
                    // shift down by one index.
                    iml16.Images.Add(CreateEmptyImage(16));
                }
            }
        }

        /// <summary>
        /// Returns the image for one identifier, building and caching it on first request. EMPTY
        /// always yields a blank without consulting imgRes16. Unlike InitImageCollection there is
        /// no try/catch, so a failure goes to the caller and nothing is cached for that key. A
        /// later call then tries again.
        /// </summary>
        public Image this[Png16 index]
        {
            get
            {
                // The as-cast gives null both for a missing key and for a stored value that is not
                // an Image. Either way the image is built.
                var img=imgHash16[index] as Image;
                if (img == null)
                {
                    // EMPTY is special-cased even though imgRes16 also maps it to Icons.None, so
                    // the blank here never depends on what Small() does for that value.
                    if (Png16.EMPTY == index)
                    {
                        img = CreateEmptyImage(16);
                    }
                    else
                    {
                        img = ((Icons) imgRes16[index]).Small();
                    }
                    // Later calls with the same key return this same Image object instead of
                    // building a new one.
                    imgHash16[index] = img;
                }
                return img;
            }
        }

        /// <summary>
        /// Sequential layout keeps the fields in memory in declaration order, as native code
        /// expects when the type is marshalled. Being a class, it is passed by reference. The first
        /// eleven fields follow the Windows BITMAPINFOHEADER layout, with biPlanes and biBitCount
        /// as 16-bit values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class BITMAPINFO
        {
            /// <summary>
            /// Windows reads the header size from this field. It stays 0 unless a caller sets it;
            /// the full header is 40 bytes.
            /// </summary>
            public int biSize = 0;
            public int biWidth = 0;
            public int biHeight = 0;
            public short biPlanes = 0;
            public short biBitCount = 0;
            public int biCompression = 0;
            public int biSizeImage = 0;
            public int biXPelsPerMeter = 0;
            public int biYPelsPerMeter = 0;
            public int biClrUsed = 0;
            public int biClrImportant = 0;
            /// <summary>
            /// Sits just after the 40-byte header, in the 4 bytes where BITMAPINFO keeps its first
            /// color table entry.
            /// </summary>
            public int colors = 0;
        }

        /// <summary>
        /// Loads an image from an embedded resource. A null name or a resource that cannot be found
        /// gives null rather than an exception. The stream is not closed here; GDI+ requires the
        /// stream behind Image.FromStream to stay open for as long as the image is in use.
        /// </summary>
        private static Image GetImageFromResources(string resource)
        {
            Image img = null;
            if (resource != null)
            {
                // Called from this class, so the calling assembly seen inside
                // GetCommonEmbeddedResource is the one containing Images.
                Stream stream = GetCommonEmbeddedResource(resource);
                if (stream != null)
                {
                    // Image.FromStream throws ArgumentException when the stream does not hold a
                    // valid image, and that exception is not caught here.
                    img = Image.FromStream(stream);
                }
            }
            return img;
        }

        /// <summary>
        /// Looks the name up in the assembly of whatever method calls this one, not necessarily the
        /// assembly containing Images. The name must be the full manifest resource name.
        /// GetManifestResourceStream returns null when the assembly has no resource by that name.
        /// </summary>
        public static Stream GetCommonEmbeddedResource(string resource)
        {
            return Assembly.GetCallingAssembly().GetManifestResourceStream(resource);
        }

        /// <summary>
        /// Makes a square bitmap size by size pixels. Format32bppArgb includes an alpha channel.
        /// </summary>
        private static Bitmap CreateEmptyImage(int size)
        {
            return new Bitmap(size, size, PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Init all images from icon resources to hash table. Table key is Png16 enum element. 
        /// </summary>
        private void InitImagesHash()
        {
            // Entry order here does not matter for lookup because the table is a Hashtable. A
            // Png16 member with no entry has no image source for the indexer, which has no
            // fallback other than the EMPTY check.
            imgRes16.Add(Png16.IGNORED_RESULT, Icons.ArrowCurveLeftDown);
            imgRes16.Add(Png16.CATEGORIES, Icons.Category);
            imgRes16.Add(Png16.LOG_HISTORY, Icons.Log);
            imgRes16.Add(Png16.CHECK_ALL,Icons.SelectAll);
            imgRes16.Add(Png16.CHECK_SELECTED,Icons.SelectPart);
            imgRes16.Add(Png16.UNCHECK_ALL,Icons.SelectAllMinus);
            imgRes16.Add(Png16.UNCHECK_SELECTED,Icons.SelectPartMinus);
            imgRes16.Add(Png16.DATABASE,Icons.DatabaseConnect);
            imgRes16.Add(Png16.SERVER, Icons.Server);
            imgRes16.Add(Png16.SERVER_DETAILS,Icons.Servers);
            imgRes16.Add(Png16.FIELD_PRIMARY,Icons.Key);
            imgRes16.Add(Png16.CSHARP, Icons.None);
            imgRes16.Add(Png16.CSV,Icons.Csv);
            imgRes16.Add(Png16.EXCEL,Icons.Excel);
            imgRes16.Add(Png16.HTML,Icons.Html);
            imgRes16.Add(Png16.VB, Icons.None);
            imgRes16.Add(Png16.XML,Icons.Xml);
            imgRes16.Add(Png16.PROJECT,Icons.Project);
            imgRes16.Add(Png16.PROJECT_EDIT,Icons.ProjectEdit);

            // Shares Icons.Project with PROJECT, so both identifiers are built from the same icon
            // source.
            imgRes16.Add(Png16.PROJECT_NEW,Icons.Project);
            imgRes16.Add(Png16.SAVE,Icons.Save);
            imgRes16.Add(Png16.FOLDER_CLOSE,Icons.Folder);
            imgRes16.Add(Png16.FOLDER_OPEN,Icons.FolderOpen);
            imgRes16.Add(Png16.FILTER_NORMAL,Icons.Filter);
            imgRes16.Add(Png16.GRID_GROUP,Icons.GridGroup);
            imgRes16.Add(Png16.GRID_GROUP_COLLAPSE,Icons.GroupLess);
            imgRes16.Add(Png16.GRID_GROUP_EXPAND,Icons.GroupMore);
            imgRes16.Add(Png16.COMMENT,Icons.Comment);
            imgRes16.Add(Png16.INFO,Icons.Info);
            imgRes16.Add(Png16.TOOLTIP,Icons.Tooltip);
            imgRes16.Add(Png16.COLUMN,Icons.Column);
            imgRes16.Add(Png16.CONDITION,Icons.Condition);
            imgRes16.Add(Png16.DELETE,Icons.Delete);
            // The indexer never reads this entry, but InitImageCollection does read it when it
            // reaches EMPTY's numeric position.
            imgRes16.Add(Png16.EMPTY, Icons.None);
            // FAIL reuses Icons.Delete, the same source as DELETE.
            imgRes16.Add(Png16.FAIL,Icons.Delete);
            imgRes16.Add(Png16.MANAGE_QUICK_INFO, Icons.None);
            imgRes16.Add(Png16.MERGE_REFRESH, Icons.None);
            imgRes16.Add(Png16.MULTI_COLUMN_SORT, Icons.None);
            imgRes16.Add(Png16.MULTI_SCRIPT, Icons.None);
            imgRes16.Add(Png16.OUTPUT,Icons.Output);
            imgRes16.Add(Png16.OWNER_MAPPING, Icons.None);
            imgRes16.Add(Png16.PASS,Icons.Check);
            imgRes16.Add(Png16.INFORMATION,Icons.Info);
            imgRes16.Add(Png16.PLUS_GREEN, Icons.None);
            imgRes16.Add(Png16.PK_AND_CLUSTERED, Icons.None);
            imgRes16.Add(Png16.PROC_OUTPUT_PARAM, Icons.None);
            imgRes16.Add(Png16.PROC_RETURN_VALUE, Icons.None);
            imgRes16.Add(Png16.PROCEDURE_PARAMETER, Icons.None);
            imgRes16.Add(Png16.PROPERTY_PAGE, Icons.None);
            imgRes16.Add(Png16.PUSHPIN_NORMAL, Icons.None);
            imgRes16.Add(Png16.PUSHPIN_PUSHED, Icons.None);
            imgRes16.Add(Png16.QUESTION,Icons.Question);
            imgRes16.Add(Png16.QUESTION_RED, Icons.None);
            imgRes16.Add(Png16.RECOVERY_DROPPED_TABLE, Icons.None);
            imgRes16.Add(Png16.RECOVERY_TRUNC_DATA, Icons.None);
            imgRes16.Add(Png16.RENAMING,Icons.Rename);
            imgRes16.Add(Png16.RESULTS_GRID, Icons.None);
            imgRes16.Add(Png16.SHOW_EXECUTION_PLAN, Icons.None);
            imgRes16.Add(Png16.SHOW_RESULTS_PANEL, Icons.None);
            imgRes16.Add(Png16.SQL_FORMATTER, Icons.None);
            imgRes16.Add(Png16.SWITCH_GRID_VIEW,Icons.SwitchGridView);
            imgRes16.Add(Png16.TABLE_EDIT,Icons.EditTable);
            imgRes16.Add(Png16.TABLE_LIGHTNING_BOLT, Icons.None);
            imgRes16.Add(Png16.TABLE_NEW,Icons.TableNew);
            imgRes16.Add(Png16.TABLE_SHEDULE, Icons.None);
            imgRes16.Add(Png16.THEMES, Icons.None);
            imgRes16.Add(Png16.UNIQUE, Icons.None);
            imgRes16.Add(Png16.WARNING_RED,Icons.WarningCircled);
            // Both warning identifiers map to Icons.WarningCircled, so both are built from the
            // same source.
            imgRes16.Add(Png16.WARNING_YELLOW,Icons.WarningCircled);
            imgRes16.Add(Png16.MODULE_DATA, Icons.None);
            imgRes16.Add(Png16.MODULE_STRUCTURE, Icons.None);
            imgRes16.Add(Png16.ARROWS, Icons.None);
            imgRes16.Add(Png16.DOWN,Icons.MoveDown);
            imgRes16.Add(Png16.NAVIGATION_FIRST, Icons.None);
            imgRes16.Add(Png16.NAVIGATION_LAST, Icons.None);
            imgRes16.Add(Png16.NAVIGATION_LAST_GREEN, Icons.None);
            imgRes16.Add(Png16.SCRIPT_ERROR_STATEMENT,Icons.ScriptError);
            imgRes16.Add(Png16.SCRIPT_CURSOR_STATEMENT,Icons.ScriptCursor);
            imgRes16.Add(Png16.SCRIPT_UPDATE_STATEMENT,Icons.ScriptUpdate);
            imgRes16.Add(Png16.NAVIGATION_PREVIOUS_GREEN, Icons.None);
            imgRes16.Add(Png16.SCRIPT_MERGE_STATEMENT,Icons.ScriptMerge);
            imgRes16.Add(Png16.SCRIPT_INSERT_STATEMENT,Icons.ScriptInsert);
            imgRes16.Add(Png16.SCRIPT_DELETE_STATEMENT,Icons.ScriptDelete);
            imgRes16.Add(Png16.ANSI, Icons.None);
            imgRes16.Add(Png16.CHECK,Icons.CheckMark);
            imgRes16.Add(Png16.DEFAULTS,Icons.Default);
            imgRes16.Add(Png16.EXTENDED_PROPERTY, Icons.None);
            imgRes16.Add(Png16.FK,Icons.Fk);
            // IDENTITY_COLUMN, INFO and INFORMATION all map to Icons.Info.
            imgRes16.Add(Png16.IDENTITY_COLUMN,Icons.Info);
            imgRes16.Add(Png16.INDEX,Icons.Index);
            imgRes16.Add(Png16.BATCH,Icons.Asynchronous);
            imgRes16.Add(Png16.ASSING_SCRIPT,Icons.AssingScript);
            imgRes16.Add(Png16.SCRIPT,Icons.Script);
            imgRes16.Add(Png16.SCRIPT_STATEMENT,Icons.ScriptList);
            imgRes16.Add(Png16.SELSAREN_TABLE, Icons.None);
            imgRes16.Add(Png16.CHILDREN, Icons.None);
            imgRes16.Add(Png16.OBJECT_ALERT, Icons.ObjectAlert);
            imgRes16.Add(Png16.OBJECT_APPLICATION_ROLE, Icons.ObjectApplicationRole);
            imgRes16.Add(Png16.OBJECT_ASSEMBLY, Icons.ObjectAssembly);
            imgRes16.Add(Png16.OBJECT_ASYMMETRIC, Icons.ObjectAsymmetric);
            imgRes16.Add(Png16.OBJECT_BACKUP_DEVICE, Icons.ObjectBackupDevice);
            imgRes16.Add(Png16.OBJECT_CERTIFICATE, Icons.ObjectCertificate);
            imgRes16.Add(Png16.OBJECT_CONTRACT, Icons.ObjectContract);
            imgRes16.Add(Png16.OBJECT_CREDENTIAL, Icons.ObjectCredential);
            imgRes16.Add(Png16.OBJECT_CURSOR, Icons.None);
            imgRes16.Add(Png16.OBJECT_DATATYPE,Icons.ObjectDatatype);
            imgRes16.Add(Png16.OBJECT_DDL_TRIGGER, Icons.ObjectDdlTrigger);
            imgRes16.Add(Png16.OBJECT_DEFAULT,Icons.Default);
            imgRes16.Add(Png16.OBJECT_DML_TRIGGER,Icons.ObjectDmlTrigger);
            imgRes16.Add(Png16.OBJECT_ENDPOINT,Icons.ObjectEndpoint);
            // Reuses Icons.ObjectAlert, the same source as OBJECT_ALERT.
            imgRes16.Add(Png16.OBJECT_EVENT_NOTIFY, Icons.ObjectAlert);
            imgRes16.Add(Png16.OBJECT_FULLTEXT_CATALOG, Icons.ObjectFullCatalog);
            imgRes16.Add(Png16.OBJECT_FULLTEXT_STOPLIST, Icons.ObjectFulltextStoplist);
            imgRes16.Add(Png16.OBJECT_FUNCTION,Icons.ObjectFunction);
            imgRes16.Add(Png16.OBJECT_FUNCTION_SCALAR, Icons.None);
            imgRes16.Add(Png16.OBJECT_FUNCTION_TABLE,Icons.ObjectFunction);
            imgRes16.Add(Png16.OBJECT_JOB,Icons.ObjectJob);
            imgRes16.Add(Png16.OBJECT_LINKED_SERVER,Icons.ObjectLinkedServer);
            imgRes16.Add(Png16.OBJECT_MESSAGE_TYPE,Icons.ObjectMessageType);
            imgRes16.Add(Png16.OBJECT_OPERATOR,Icons.ObjectOperator);
            imgRes16.Add(Png16.OBJECT_PARTITION_FUNCTION,Icons.ObjectPartitionFunction);
            imgRes16.Add(Png16.OBJECT_PARTITION_SCHEME,Icons.ObjectPartitionScheme);
            imgRes16.Add(Png16.OBJECT_PROCEDURE,Icons.ObjectProcedure);
            imgRes16.Add(Png16.OBJECT_QUEUE,Icons.ObjectQueue);
            imgRes16.Add(Png16.OBJECT_REMOTE_SERVICE_BINDING,Icons.ObjectRemoteServiceBinding);
            imgRes16.Add(Png16.OBJECT_ROLE,Icons.ObjectRole);
            imgRes16.Add(Png16.OBJECT_ROUTE,Icons.ObjectRoute);
            imgRes16.Add(Png16.OBJECT_RULE,Icons.ObjectRule);
            imgRes16.Add(Png16.OBJECT_SCHEMA,Icons.ObjectSchema);
            imgRes16.Add(Png16.OBJECT_SERVER_ROLE,Icons.ObjectServerRole);
            imgRes16.Add(Png16.OBJECT_SERVICE,Icons.ObjectService);
            imgRes16.Add(Png16.OBJECT_STATISTIC,Icons.ObjectStatistic);
            imgRes16.Add(Png16.OBJECT_SYMMETRIC,Icons.ObjectSymmetric);
            imgRes16.Add(Png16.OBJECT_SYNONYM,Icons.ObjectSynonym);
            imgRes16.Add(Png16.OBJECT_TABLE,Icons.ObjectTable);
            // OBJECT_TRIGGER shares Icons.ObjectDmlTrigger with OBJECT_DML_TRIGGER.
            imgRes16.Add(Png16.OBJECT_TRIGGER,Icons.ObjectDmlTrigger);
            imgRes16.Add(Png16.OBJECT_TRIGGER_DISABLED, Icons.None);
            imgRes16.Add(Png16.OBJECT_TRIGGER_ENABLED, Icons.None);
            imgRes16.Add(Png16.OBJECT_USER,Icons.ObjectUser);
            imgRes16.Add(Png16.OBJECT_VIEW,Icons.ObjectView);
            imgRes16.Add(Png16.OBJECT_XML_SCHEMA_COLLECTION,Icons.ObjectXmlSchemaCollection);
            imgRes16.Add(Png16.PACKAGE,Icons.Package);
            imgRes16.Add(Png16.PACKAGE_DELETE, Icons.None);
            imgRes16.Add(Png16.PACKAGE_EXPORT, Icons.None);
            imgRes16.Add(Png16.PACKAGE_LARGE, Icons.None);
            imgRes16.Add(Png16.PACKAGES, Icons.None);
            imgRes16.Add(Png16.PARENTS, Icons.None);
            // RULEBASE shares Icons.Servers with SERVER_DETAILS.
            imgRes16.Add(Png16.RULEBASE,Icons.Servers);
            imgRes16.Add(Png16.SQL_SERVER_PACKAGES, Icons.None);
            imgRes16.Add(Png16.SYSTEM_TABLE, Icons.None);

            // Overlay, grant and permission identifiers. All of these entries map to Icons.None.
            imgRes16.Add(Png16.OVERLAY_BLUE_CHECK, Icons.None);
            imgRes16.Add(Png16.OVERLAY_DELETE, Icons.None);
            imgRes16.Add(Png16.OVERLAY_GRANT, Icons.None);
            imgRes16.Add(Png16.OVERLAY_REVOKE, Icons.None);
            imgRes16.Add(Png16.OVERLAY_RUN, Icons.None);
            imgRes16.Add(Png16.GRANT, Icons.None);
            imgRes16.Add(Png16.PERMISSIONS_CHECK_RED, Icons.None);
            imgRes16.Add(Png16.PERMISSIONS_CLEAR_GREEN, Icons.None);
            imgRes16.Add(Png16.PERMISSIONS_CLEAR_GREEN_RED, Icons.None);
            imgRes16.Add(Png16.PERMISSIONS_CLEAR_RED, Icons.None);
            imgRes16.Add(Png16.PERMISSIONS_UNCHECK_GREEN, Icons.None);
            imgRes16.Add(Png16.REVOKE, Icons.None);

            // Project management identifiers. Every entry in this group maps to Icons.None.
            imgRes16.Add(Png16.COMPARE_PROJECT, Icons.None);
            imgRes16.Add(Png16.DELETE_PROJECT, Icons.None);
            imgRes16.Add(Png16.EDIT_THIS_PROJECT, Icons.None);
            imgRes16.Add(Png16.MANAGE_PROJECTS, Icons.None);
            imgRes16.Add(Png16.NEW_PROJECT, Icons.None);
            imgRes16.Add(Png16.PROJECT_CHECKMARK, Icons.None);
            imgRes16.Add(Png16.PROJECT_PENCIL, Icons.None);
            imgRes16.Add(Png16.PROJECTS, Icons.None);
            imgRes16.Add(Png16.RUN_PROJECT, Icons.None);
            imgRes16.Add(Png16.SINGLE_PROJECT, Icons.None);

            // Refactor and script action identifiers. All map to Icons.None; VIEW_DDL below is
            // listed separately with its own icon.
            imgRes16.Add(Png16.REFACTOR_ADD_SUROGATE_KEY, Icons.None);
            imgRes16.Add(Png16.REFACTOR_CHANGE_PARAMETERS, Icons.None);
            imgRes16.Add(Png16.REFACTOR_CHECK_SYNTAX, Icons.None);
            imgRes16.Add(Png16.REFACTOR_COPY_SQL_CODE_AS, Icons.None);
            imgRes16.Add(Png16.REFACTOR_CUSTOMIZE_LANGUAGES, Icons.None);
            imgRes16.Add(Png16.REFACTOR_ENCAPSULATE_AS, Icons.None);
            imgRes16.Add(Png16.REFACTOR_EXPAND_WILDCARDS, Icons.None);
            imgRes16.Add(Png16.REFACTOR_FIND_UNUSED_PARAMS, Icons.None);
            imgRes16.Add(Png16.REFACTOR_QUALIFY_OBJECT_NAME, Icons.None);
            imgRes16.Add(Png16.REFACTOR_REPLACE_ONE_TO_MANY, Icons.None);
            imgRes16.Add(Png16.REFACTORS, Icons.None);
            imgRes16.Add(Png16.REFACTORS_REMOVE_PARAMETER, Icons.None);
            imgRes16.Add(Png16.REFACTORS_SMART_RENAME, Icons.None);
            imgRes16.Add(Png16.DDL, Icons.None);
            imgRes16.Add(Png16.DDL_UNDO, Icons.None);
            imgRes16.Add(Png16.OUTPUT_SCRIPT, Icons.None);
            imgRes16.Add(Png16.SCRIPT_ALTER, Icons.None);
            imgRes16.Add(Png16.SCRIPT_DELETE, Icons.None);
            imgRes16.Add(Png16.SCRIPT_DROP, Icons.None);
            imgRes16.Add(Png16.SCRIPT_EXECUTE, Icons.None);
            imgRes16.Add(Png16.SCRIPT_FORMAT, Icons.None);
            imgRes16.Add(Png16.SCRIPT_INSERT, Icons.None);
            imgRes16.Add(Png16.SCRIPT_MASTER, Icons.None);
            imgRes16.Add(Png16.SCRIPT_OUTPUT, Icons.None);
            imgRes16.Add(Png16.SCRIPT_REDO, Icons.None);
            imgRes16.Add(Png16.SCRIPT_REDO_ACTION, Icons.None);
            imgRes16.Add(Png16.SCRIPT_SELECT, Icons.None);
            imgRes16.Add(Png16.SCRIPT_TARGET, Icons.None);
            imgRes16.Add(Png16.SCRIPT_UNDO, Icons.None);
            imgRes16.Add(Png16.SCRIPT_UPDATE, Icons.None);
            imgRes16.Add(Png16.TRANSACTION_UNDO_SCRIPT, Icons.None);

            imgRes16.Add(Png16.VIEW_DDL, Icons.ViewCode);

            // Severity identifiers. Only SEVERITY_ALERT, SEVERITY_PIRATES_RED and SEVERITY_YELLOW
            // have their own Icons value; the rest map to Icons.None.
            imgRes16.Add(Png16.SEVERITY_ALERT, Icons.SeverityRing);
            imgRes16.Add(Png16.SEVERITY_BLUE, Icons.None);
            imgRes16.Add(Png16.SEVERITY_DARK_BLUE, Icons.None);
            imgRes16.Add(Png16.SEVERITY_GREEN, Icons.None);
            imgRes16.Add(Png16.SEVERITY_GREY, Icons.None);
            imgRes16.Add(Png16.SEVERITY_INFO, Icons.None);
            imgRes16.Add(Png16.SEVERITY_NUCLEAR, Icons.None);
            imgRes16.Add(Png16.SEVERITY_ORANGE, Icons.None);
            imgRes16.Add(Png16.SEVERITY_PIRATES, Icons.None);
            imgRes16.Add(Png16.SEVERITY_PIRATES_BLUE, Icons.None);
            imgRes16.Add(Png16.SEVERITY_PIRATES_RED, Icons.DecisionRed);
            imgRes16.Add(Png16.SEVERITY_RED, Icons.None);
            imgRes16.Add(Png16.SEVERITY_SKULL, Icons.None);
            imgRes16.Add(Png16.SEVERITY_VIOLET, Icons.None);
            imgRes16.Add(Png16.SEVERITY_YELLOW, Icons.DecisionYellow);

            // Source control, label and lock identifiers. Most of them map to Icons.None.
            imgRes16.Add(Png16.CHECK_IN, Icons.None);
            imgRes16.Add(Png16.CHECK_IN_AND_APPLY, Icons.None);
            imgRes16.Add(Png16.CHECK_OUT, Icons.None);
            imgRes16.Add(Png16.CHECK_OUT_AND_APPLY, Icons.None);
            imgRes16.Add(Png16.DATABASE_MAPPING_STATUS, Icons.None);
            imgRes16.Add(Png16.DATABASE_SOURCE_CONTROL_DIFF, Icons.None);
            imgRes16.Add(Png16.LABEL, Icons.None);
            imgRes16.Add(Png16.LABEL_ARROW, Icons.None);
            imgRes16.Add(Png16.LABEL_ASTERISK, Icons.None);
            imgRes16.Add(Png16.LABEL_EYEGLASSES, Icons.None);
            imgRes16.Add(Png16.MAPPINGS_DELETE_LOCK, Icons.None);
            imgRes16.Add(Png16.MAPPINGS_EDIT_LOCK, Icons.None);
            imgRes16.Add(Png16.MAPPINGS_LOCK, Icons.None);
            imgRes16.Add(Png16.NEW_FILE_GREENCHECKMARK, Icons.None);
            imgRes16.Add(Png16.NEW_FILE_LOCK, Icons.None);
            imgRes16.Add(Png16.NEW_FILE_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_ASSEMBLY_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_ASYMMETRIC_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_CERTIFICATE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_CONTRACT_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_CREDENTIAL_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_DATATYPE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_DDL_TRIGGER_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_DEFAULT_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_DML_TRIGGER_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_EVENT_NOTIFY_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_FULLTEXT_CATALOG_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_FUNCTION_GREENCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_FUNCTION_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_FUNCTION_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_MESSAGE_TYPE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_PARTITION_FUNCTION_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_PARTITION_SCHEME_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_PROCEDURE_GREENCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_PROCEDURE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_PROCEDURE_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_QUEUE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_REMOTE_SERVICE_BINDING_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_ROLE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_ROUTE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_RULE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_SCHEMA_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_SERVICE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_SYMMETRIC_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_SYNONYM_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_TABLE_GREENCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_TABLE_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_TABLE_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_TRIGGER_GREENCHECKMARK, Icons.None);
            // The only lock identifier in this group with a dedicated icon, Icons.ScriptLock.
            imgRes16.Add(Png16.OBJECT_TRIGGER_LOCK, Icons.ScriptLock);
            imgRes16.Add(Png16.OBJECT_TRIGGER_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_USER_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_VIEW_GREENCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_VIEW_LOCK, Icons.None);
            imgRes16.Add(Png16.OBJECT_VIEW_REDCHECKMARK, Icons.None);
            imgRes16.Add(Png16.OBJECT_XML_SCHEMA_COLLECTION_LOCK, Icons.None);
            // SHOW_HISTORY maps to Icons.Version, but the VERSION identifier itself maps to
            // Icons.None.
            imgRes16.Add(Png16.SHOW_HISTORY,Icons.Version);
            imgRes16.Add(Png16.SOURCE_CONTROL_EDIT, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_EDIT_ITEM, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_MINUS, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_NEW, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PLUS, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PROJECTS, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PROJECTS_ASTERISK, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PROJECTS_DELETE, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PROJECTS_RENAME, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_PROJECTS_TWO_OVERLAID, Icons.None);
            imgRes16.Add(Png16.SOURCE_CONTROL_VIEW, Icons.None);
            imgRes16.Add(Png16.UNDO_CHECKOUT,Icons.UndoCheckout);
            imgRes16.Add(Png16.UPDATE_OBJECT,Icons.UpdateObject);
            imgRes16.Add(Png16.UPDATE_OBJECT_LATEST_VERSION, Icons.None);
            imgRes16.Add(Png16.UPDATE_OBJECT_SPECIFIC_VERSION, Icons.None);
            imgRes16.Add(Png16.UPDATE_SOURCE_CONTROL_ITEM, Icons.None);
            imgRes16.Add(Png16.VERSION, Icons.None);
            imgRes16.Add(Png16.VERSION_ARROW, Icons.None);
            imgRes16.Add(Png16.VERSION_ARROWS, Icons.None);
            imgRes16.Add(Png16.VERSION_CLOCK_ARROW, Icons.None);
            imgRes16.Add(Png16.WORKING_FOLDER, Icons.None);
        
            // Template identifiers. All of them map to Icons.None.
            imgRes16.Add(Png16.OPEN_TEMPLATE_FILE, Icons.None);
            imgRes16.Add(Png16.TEMPLATE_DELETE, Icons.None);
            imgRes16.Add(Png16.TEMPLATE_FOLDER_DELETE, Icons.None);
            imgRes16.Add(Png16.TEMPLATE_OPEN_IN_CURRENT_WINDOW, Icons.None);
            imgRes16.Add(Png16.TEMPLATE_OPEN_IN_NEW_WINDOW, Icons.None);
            imgRes16.Add(Png16.TEMPLATE_REFRESH, Icons.None);
            imgRes16.Add(Png16.TEMPLATES, Icons.None);

            // Option, run and window identifiers. Only INPUT_PARAM, REFRESH, REPORTING, RUN,
            // RUN_EXCLAMAT and WINDOW_CLOSE have their own icons.
            imgRes16.Add(Png16.COMPILE, Icons.None);
            imgRes16.Add(Png16.INPUT_PARAM, Icons.InputParameter);
            imgRes16.Add(Png16.INPUT_PARAM_SETTINGS, Icons.None);
            imgRes16.Add(Png16.MAPPING_OPTIONS, Icons.None);
            imgRes16.Add(Png16.OPTIONS, Icons.None);
            imgRes16.Add(Png16.OPTIONS_FILTER, Icons.None);
            imgRes16.Add(Png16.OPTIONS_GEARS, Icons.None);
            imgRes16.Add(Png16.OPTIONS_USERS, Icons.None);
            imgRes16.Add(Png16.REFRESH,Icons.Refresh);
            imgRes16.Add(Png16.REPORTING,Icons.Reporting);
            imgRes16.Add(Png16.RUN,Icons.Run);
            imgRes16.Add(Png16.RUN_EXCLAMAT, Icons.RunExclamSign);
            imgRes16.Add(Png16.SETTINGS, Icons.None);
            imgRes16.Add(Png16.STOP, Icons.None);
            imgRes16.Add(Png16.WINDOW, Icons.None);
            imgRes16.Add(Png16.WINDOW_CLOSE,Icons.WindowClose);
            imgRes16.Add(Png16.WINDOW_HORIZONTAL_SPLIT, Icons.None);
            imgRes16.Add(Png16.WINDOW_VERTICAL_SPLIT, Icons.None);
            imgRes16.Add(Png16.WINDOWS_CASCADE, Icons.None);
            imgRes16.Add(Png16.WINDOWS_CLOSE, Icons.None);
            imgRes16.Add(Png16.WINDOWS_LIST, Icons.None);
            imgRes16.Add(Png16.WINDOWS_TILE_HORIZONTALLY, Icons.None);
            imgRes16.Add(Png16.WINDOWS_TILE_VERTICALLY, Icons.None);
        }
    }
}

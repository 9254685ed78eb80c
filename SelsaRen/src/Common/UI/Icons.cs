/*
 * Declares the icon names and the background, overlay, dock and size choices that callers pass,
 * plus extension methods that turn an icon into an image. Every method ends in Blank, which
 * allocates a new, fully transparent, square 32-bit ARGB bitmap; only the method chosen sets the
 * side, while the icon and option arguments do not change the result.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SelsaRen.Common.UI
{
    /// <summary>
    /// The common icon set. Its pictures are not in the repository: each size is a blank
    /// placeholder image drawn in code.
    /// </summary>
    public enum Icons
    {
        /// <summary>
        /// Values are implicit and count up from None = 0, so default(Icons) reads as None, and
        /// inserting a member anywhere but the end renumbers every member after it.
        /// </summary>
        None,
        ActivationActivateproduct,
        ArrowCurveLeftDown,
        AssingScript,
        Asynchronous,
        Category,
        Check,
        CheckMark,
        Column,
        Comment,
        Compile,
        Condition,
        Copy,
        Csv,
        Cut,
        DatabaseConnect,
        DecisionRed,
        DecisionYellow,
        Default,
        Delete,
        EditTable,
        Excel,
        Export,
        Filter,
        Find,
        Fk,
        Folder,
        FolderOpen,
        GoTo,
        GridGroup,
        GroupLess,
        GroupMore,
        Html,
        IgnoreList,
        IndentDecrease,
        IndentIncrease,
        Index,
        Info,
        InfoConnection,
        InfoEmail,
        InputParameter,
        Key,
        Log,
        MoveDown,
        ObjectAlert,
        ObjectApplicationRole,
        ObjectAssembly,
        ObjectAsymmetric,
        ObjectBackupDevice,
        ObjectCertificate,
        ObjectContract,
        ObjectCredential,
        ObjectDatatype,
        ObjectDdlTrigger,
        ObjectDmlTrigger,
        ObjectEndpoint,
        ObjectFullCatalog,
        ObjectFulltextStoplist,
        ObjectFunction,
        ObjectJob,
        ObjectLinkedServer,
        ObjectMessageType,
        ObjectOperator,
        ObjectPartitionFunction,
        ObjectPartitionScheme,
        ObjectProcedure,
        ObjectQueue,
        ObjectRemoteServiceBinding,
        ObjectRole,
        ObjectRoute,
        ObjectRule,
        ObjectSchema,
        ObjectServerRole,
        ObjectService,
        ObjectStatistic,
        ObjectSymmetric,
        ObjectSynonym,
        ObjectTable,
        ObjectUser,
        ObjectView,
        ObjectXmlSchemaCollection,
        OtherOptions,
        Output,
        Package,
        Paste,
        Project,
        ProjectEdit,
        Question,
        Redo,
        Refresh,
        Rename,
        Replace,
        Reporting,
        ResourcesHelp,
        ResourcesProductpage,
        ResourcesUpdateproduct,
        ResourcesWebsitesSupportcenter,
        RuleAdd,
        RuleClone,
        RuleDelete,
        RuleEdit,
        Rules,
        Run,
        RunExclamSign,
        Save,
        Script,
        ScriptCursor,
        ScriptDelete,
        ScriptError,
        ScriptInsert,
        ScriptList,
        ScriptLock,
        ScriptMerge,
        ScriptUpdate,
        SelectAll,
        SelectAllMinus,
        SelectPart,
        SelectPartMinus,
        Server,
        Servers,
        SeverityRing,
        SqlServerConnected,
        SwitchGridView,
        TableNew,
        ThumbsDown,
        ThumbsUp,
        ToolsRunqueries,
        Tooltip,
        Uncomment,
        Undo,
        UndoCheckout,
        UpdateObject,
        Version,
        ViewCode,
        WarningCircled,
        Window,
        WindowClose,
        Windows,
        WindowsExceptCurrent,
        Xml
    }

    /// <summary>The background an icon is drawn for.</summary>
    public enum BackColorType
    {
        /// <summary>
        /// Default is 0, so it is also default(BackColorType).
        /// </summary>
        Default,
        Light
    }

    /// <summary>A small sign drawn over an icon's corner.</summary>
    public enum Overlays
    {
        /// <summary>
        /// Implicit values 0 to 2, with Remove as the default.
        /// </summary>
        Remove,
        Run,
        Close
    }

    public enum OverlayDock
    {
        /// <summary>
        /// The only member, so it is also default(OverlayDock).
        /// </summary>
        BottomRight
    }

    public enum OverlaySize
    {
        Small
    }

    /// <summary>
    /// The icon images by size: 16 pixels for menus, small icons and the status bar, 24 for medium
    /// and 32 for the ribbon. Each call gives a new image.
    /// </summary>
    public static class IconsExtensions
    {
        /// <summary>
        /// Called as an extension, for example Icons.Save.Menu(); the caller owns the returned
        /// bitmap and should dispose of it, since each call allocates a new GDI+ image.
        /// </summary>
        public static Image Menu(this Icons icon)
        {
            return Blank(16);
        }

        public static Image Small(this Icons icon)
        {
            return Blank(16);
        }

        public static Image Small(this Icons icon, BackColorType backColor)
        {
            return Blank(16);
        }

        public static Image Small(this Icons icon, Overlays overlay, OverlayDock dock, OverlaySize size, BackColorType backColor)
        {
            return Blank(16);
        }

        public static Image Status(this Icons icon)
        {
            return Blank(16);
        }

        public static Image Medium(this Icons icon, BackColorType backColor)
        {
            return Blank(24);
        }

        public static Image Ribbon(this Icons icon)
        {
            // The largest size: a 32 by 32 image at 4 bytes per pixel holds 4096 bytes of pixel
            // data, against 1024 for the 16-pixel ones.
            return Blank(32);
        }

        private static Image Blank(int size)
        {
            // A new Bitmap starts with every pixel zero, which in Format32bppArgb is fully
            // transparent, so the image draws as nothing on any background.
            return new Bitmap(size, size, PixelFormat.Format32bppArgb);
        }
    }
}

/*
 * Works out how a column's or parameter's SMO data type appears in sys.columns terms and as
 * written in a definition. A static table built once maps native type names to ids, ignoring case.
 * The constructor picks a branch by SMO type kind, resolves user types and XML schema collections
 * through the Sql2005Database, and fills in the ids, names, byte length, precision, scale and
 * Text. TypeId and TypeText are helpers that the constructor uses and that can also be called on
 * their own.
 */
using System;
using System.Collections.Generic;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// The type of a column or parameter as sys.columns gives it: native and user type ids and names,
    /// length in bytes, precision and scale, XML schema collection.
    /// </summary>
    internal sealed class Sql2005DataTypeInfo
    {
        /// <summary>
        /// Keys compare ignoring case, so TypeId("NVarChar") finds the nvarchar entry.
        /// </summary>
        private static readonly Dictionary<string, int> typeIds = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        static Sql2005DataTypeInfo()
        {
            // Names and ids alternate in one space-separated string; the pair loop below relies on
            // an even count, and a repeated name would keep its last id.
            string[] ids = ("image 34 text 35 uniqueidentifier 36 date 40 time 41 datetime2 42 datetimeoffset 43 tinyint 48 smallint 52 "
                + "int 56 smalldatetime 58 real 59 money 60 datetime 61 float 62 sql_variant 98 ntext 99 bit 104 decimal 106 "
                + "numeric 108 smallmoney 122 bigint 127 varbinary 165 varchar 167 binary 173 char 175 timestamp 189 "
                + "nvarchar 231 nchar 239 xml 241 sysname 256 hierarchyid 128 geometry 129 geography 130").Split(' ');
            for (int i = 0; i < ids.Length; i += 2)
            {
                typeIds[ids[i]] = int.Parse(ids[i + 1]);
            }
        }

        internal Sql2005DataTypeInfo(Sql2005Database db, Smo.DataType t)
        {
            if (t == null)
            {
                // A computed column whose type is not known.
                return;
            }
            // Precision and scale are read before the switch so the native-type branches keep
            // them; the user-type branch replaces them with the type's own values.
            Precision = t.NumericPrecision;
            Scale = t.NumericScale;
            switch (t.SqlDataType)
            {
                case Smo.SqlDataType.UserDefinedDataType:
                case Smo.SqlDataType.UserDefinedType:
                case Smo.SqlDataType.UserDefinedTableType:
                    bool tableType = t.SqlDataType == Smo.SqlDataType.UserDefinedTableType;
                    // Table types are found in db.DataTypes, and other user types through
                    // db.FindType; a type that is not found throws InvalidOperationException
                    // instead of leaving the ids unset.
                    Sql2005Type type = tableType ? (Sql2005Type)db.Find(db.DataTypes, t.Name, t.Schema) : db.FindType(t.Name, t.Schema);
                    if (type == null)
                    {
                        throw new InvalidOperationException("Cannot find type " + t.Schema + "." + t.Name);
                    }
                    NativeTypeName = type.NativeType;
                    UserTypeId = type.Id;
                    // Assembly types get native id 240 and table types get 243; any other type
                    // takes the id of its native type name, or 0 when that name is not in the
                    // table.
                    NativeTypeId = type.IsAssemblyType ? 240 : tableType ? 243 : TypeId(type.NativeType);
                    UserTypeName = type.QualifiedName;
                    MaxLength = type.MaxLength;
                    Precision = type.Precision;
                    Scale = type.Scale;
                    Text = type.QualifiedName;
                    return;
                case Smo.SqlDataType.Geography:
                case Smo.SqlDataType.Geometry:
                case Smo.SqlDataType.HierarchyId:
                    // The lower-cased enum name gives geography, geometry or hierarchyid, which
                    // the table maps to 130, 129 and 128 for UserTypeId, while the native id is
                    // 240 as for assembly types.
                    NativeTypeName = t.SqlDataType.ToString().ToLowerInvariant();
                    NativeTypeId = 240;
                    UserTypeId = TypeId(NativeTypeName);
                    UserTypeName = SqlObject.Quote(NativeTypeName);
                    MaxLength = -1;
                    Text = NativeTypeName;
                    return;
                case Smo.SqlDataType.SysName:
                    NativeTypeName = "nvarchar";
                    NativeTypeId = TypeId(NativeTypeName);
                    UserTypeId = TypeId("sysname");
                    UserTypeName = "[sysname]";
                    MaxLength = 256;
                    Text = "sysname";
                    return;
                case Smo.SqlDataType.Variant:
                    NativeTypeName = "sql_variant";
                    break;
                default:
                    NativeTypeName = t.SqlDataType.ToString().ToLowerInvariant();
                    break;
            }
            // SMO names max types with a max suffix; for example, NVarCharMax lower-cases to
            // nvarcharmax, which is trimmed here to nvarchar with max set.
            bool max = NativeTypeName.EndsWith("max");
            if (max)
            {
                NativeTypeName = NativeTypeName.Substring(0, NativeTypeName.Length - 3);
            }
            // For plain types the native and user ids are equal, and both are 0 for a name not in
            // the table.
            NativeTypeId = UserTypeId = TypeId(NativeTypeName);
            UserTypeName = SqlObject.Quote(NativeTypeName);
            if (t.SqlDataType == Smo.SqlDataType.Xml)
            {
                MaxLength = -1;
                IsXmlDocument = t.XmlDocumentConstraint == Smo.XmlDocumentConstraint.Document;
                // An empty type name or xml means untyped XML; any other name is looked up as a
                // schema collection, so DOCUMENT with a found collection gives Text xml(DOCUMENT
                // followed by the collection's qualified name.
                SqlObject collection = string.IsNullOrEmpty(t.Name) || string.Compare(t.Name, "xml", true) == 0
                    ? null : db.Find(db.XmlSchemaCollections, t.Name, t.Schema);
                XmlCollectionId = collection == null ? 0 : collection.Id;
                Text = collection == null ? "xml" : "xml(" + (IsXmlDocument ? "DOCUMENT " : "CONTENT ") + collection.QualifiedName + ")";
                return;
            }
            // MaxLength is in bytes: nchar and nvarchar double the character count, so
            // nvarchar(50) gives 100, and max types give -1; Text keeps the character length.
            MaxLength = max ? -1 : NativeTypeName.StartsWith("n") && NativeTypeName.EndsWith("char") ? t.MaximumLength * 2 : t.MaximumLength;
            Text = TypeText(NativeTypeName, max ? -1 : t.MaximumLength, Precision, Scale);
        }

        internal string NativeTypeName { get; private set; }
        internal int NativeTypeId { get; private set; }
        internal string UserTypeName { get; private set; }
        internal int UserTypeId { get; private set; }
        internal int MaxLength { get; private set; }
        internal int Precision { get; private set; }
        internal int Scale { get; private set; }
        internal int XmlCollectionId { get; private set; }
        internal bool IsXmlDocument { get; private set; }

        /// <summary>
        /// The type as a definition writes it: nvarchar(50), decimal(10,2), [dbo].[MyType]...
        /// </summary>
        internal string Text { get; private set; }

        internal static int TypeId(string nativeTypeName)
        {
            int id;
            // Both null and unknown names give 0.
            return typeIds.TryGetValue(nativeTypeName ?? string.Empty, out id) ? id : 0;
        }

        /// <summary>
        /// A native type with its length (in characters, -1 for max), precision or scale.
        /// </summary>
        internal static string TypeText(string nativeTypeName, int length, int precision, int scale)
        {
            // Matching ignores case, but the output keeps the given spelling; for example,
            // ("decimal", 0, 10, 2) gives decimal(10,2), ("varchar", -1, 0, 0) gives varchar(max),
            // and the time types show only their scale.
            switch (nativeTypeName.ToLowerInvariant())
            {
                case "char":
                case "varchar":
                case "nchar":
                case "nvarchar":
                case "binary":
                case "varbinary":
                    return nativeTypeName + "(" + (length == -1 ? "max" : length.ToString()) + ")";
                case "decimal":
                case "numeric":
                    return nativeTypeName + "(" + precision + "," + scale + ")";
                case "time":
                case "datetime2":
                case "datetimeoffset":
                    return nativeTypeName + "(" + scale + ")";
                default:
                    return nativeTypeName;
            }
        }
    }
}

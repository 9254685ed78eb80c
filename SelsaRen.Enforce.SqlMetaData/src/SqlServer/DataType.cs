/*
 * Describes the data type of a column, a parameter or an SMO data type, exposing its name, schema,
 * length, precision, scale, an SqlDataType category and an XML document constraint. Each
 * constructor fills the fields once. The column and parameter constructors first catch the sysname
 * case, then resolve user-defined types through the database's scripter type list, and otherwise
 * classify the native type name with ParseSqlDataType. XML columns bound to a schema collection
 * take their name and schema from the database's XML schema collections. A lookup that finds no
 * match throws MetadataLoadException, so construction either yields a named type or fails.
 */
using System;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Data type object
    /// </summary>
    public sealed class DataType
    {
        // data types
        private const string NChar = "nchar";
        /// <summary>
        /// IsUnicodeDataType compares these names against the lower-cased type name, and NVarChar
        /// is also compared case-insensitively with the native type name when detecting sysname.
        /// </summary>
        private const string NText = "ntext";
        private const string NVarChar = "nvarchar";
        private const string NVarCharMax = "nvarcharmax";
        /// <summary>
        /// The bracketed form is compared with the user type name, and the bare form is the name
        /// stored in its place.
        /// </summary>
        private const string WrappedSysName = "[sysname]";
        private const string SysName = "sysname";

        /// <summary>
        /// Holds the column or parameter this type belongs to, and is null for the SMO constructor;
        /// only the not-found exception messages read it.
        /// </summary>
        private readonly SqlSubObject scripterObject;

        /// <summary>
        /// Raw length as reported by the source; MaximumLength converts it for unicode types.
        /// </summary>
        private readonly int maximumLength;
        private string name;
        private readonly int numericPrecision;
        private readonly int numericScale;
        private string schema;
        private readonly XmlDocumentConstraint xmlDocumentConstraint;

        /// <summary>
        /// Name, schema and sqlDataType are not readonly because the private lookup helpers, which
        /// are not constructors, assign them.
        /// </summary>
        private SqlDataType sqlDataType;

        /// <summary>
        /// Set only by the column and parameter constructors from the native type name; it stays
        /// false for SMO-built types, so their MaximumLength is the raw value.
        /// </summary>
        private readonly bool isUnicode; //is nvarchar, nchar data type

        #region Constructors
        /// <summary>
        /// Copies values straight from the SMO data type. The SqlDataType cast keeps the SMO enum's
        /// numeric value, and any XML constraint other than Content or Document becomes Default.
        /// </summary>
        internal DataType(Microsoft.SqlServer.Management.Smo.DataType smoDT)
        {
            this.scripterObject = null;
            this.maximumLength = smoDT.MaximumLength;
            this.name = smoDT.Name;
            this.numericPrecision = smoDT.NumericPrecision;
            this.numericScale = smoDT.NumericScale;
            this.schema = smoDT.Schema;
            this.sqlDataType = (SqlDataType)smoDT.SqlDataType;

            switch (smoDT.XmlDocumentConstraint)
            {
                case Microsoft.SqlServer.Management.Smo.XmlDocumentConstraint.Content:
                    this.xmlDocumentConstraint = SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Content;
                    break;
                case Microsoft.SqlServer.Management.Smo.XmlDocumentConstraint.Document:
                    this.xmlDocumentConstraint = SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Document;
                    break;
                default:
                    this.xmlDocumentConstraint = SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Default;
                    break;
            }
        }

        /// <summary>
        /// The sysname check comes before the user-type branch, so a column whose user type name is
        /// [sysname] over native nvarchar is reported as SysName and does not fall into the later
        /// branches.
        /// </summary>
        internal DataType(Sql2005Column column, Database db)
        {
            this.scripterObject = column;
            this.maximumLength = column.MaxLength;
            // Precision is kept only for numeric and date/time types; any other native type gets
            // 0.
            this.numericPrecision = GetPrecisionFromDataType(column.NativeTypeName, column.Precision);
            this.numericScale = column.Scale;
            this.isUnicode = IsUnicodeDataType(column.NativeTypeName);

            //fix buggy SYSTEM_DATATYPE_NAMES field of [sysname] column type
            if (((string.Compare(column.UserTypeName, WrappedSysName, true) == 0) &&
                    (string.Compare(column.NativeTypeName, NVarChar, true) == 0)))
            {
                this.name = SysName;
                this.schema = string.Empty;
                this.sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.SysName;
            }
            else if (column.NativeTypeId != column.UserTypeId)
            {
                // Cleared before the lookup, which either sets name, schema and sqlDataType or
                // throws.
                this.name = null;
                this.schema = null;
                InitializeNameAndSchemaFromUDDT(column.UserTypeId, column.NativeTypeId, db);
            }
            else
            {
                this.schema = string.Empty;
                this.name = string.Empty;
                this.sqlDataType = ParseSqlDataType(column);

                if (this.sqlDataType == SelsaRen.Enforce.SqlServer.SqlDataType.Xml)
                {
                    // IsXmlDocument selects Document and otherwise Content; Default is used only
                    // for non-XML native types in this constructor.
                    this.xmlDocumentConstraint = (column.IsXmlDocument ?
                                                    SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Document : SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Content);

                    // A positive collection id marks typed XML, whose name and schema come from
                    // the XML schema collection; untyped XML keeps the native name with an empty
                    // schema.
                    if (column.XmlCollectionId > 0)
                        InitializeNameAndSchemaFromXmlSchemaCollection(column.XmlCollectionId, db);
                    else
                        this.name = column.NativeTypeName;
                }
                else
                {
                    this.name = column.NativeTypeName;
                    this.xmlDocumentConstraint = SelsaRen.Enforce.SqlServer.XmlDocumentConstraint.Default;
                }
            }
        }

        /// <summary>
        /// Resolves in the same order as the column constructor, but a native type takes its name
        /// before parsing, and xmlDocumentConstraint is not assigned here.
        /// </summary>
        internal DataType(Sql2005Parameter parameter, Database db)
        {
            this.scripterObject = parameter;
            this.maximumLength = parameter.MaxLength;
            this.numericPrecision = GetPrecisionFromDataType(parameter.NativeTypeName, parameter.Precision);
            this.numericScale = parameter.Scale;

            this.isUnicode = IsUnicodeDataType(parameter.NativeTypeName);

            //fix buggy SYSTEM_DATATYPE_NAMES field of [sysname] column type
            if (((string.Compare(parameter.UserTypeName, WrappedSysName, true) == 0) &&
                    (string.Compare(parameter.NativeTypeName, NVarChar, true) == 0)))
            {
                this.name = SysName;
                this.schema = string.Empty;
                this.sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.SysName;
            }
            else if (parameter.NativeTypeId != parameter.UserTypeId)
            {
                this.name = null;
                this.schema = null;
                InitializeNameAndSchemaFromUDDT(parameter.UserTypeId, parameter.NativeTypeId, db);
            }
            else
            {
                this.name = parameter.NativeTypeName;
                this.schema = string.Empty;
                this.sqlDataType = ParseSqlDataType(parameter);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Max length in characters. Regardles of type of character set!
        /// </summary>
        public int MaximumLength
        {
            // For a unicode type with a positive length the raw value is halved, so a raw 100
            // gives 50. Zero and negative values pass through unchanged, so -1 stays -1.
            get 
            {
                if (this.maximumLength > 0 && this.isUnicode)
                    return this.maximumLength / 2;
                else
                    return this.maximumLength;
            }
        }

        ///<summary>
        /// Name of SQL Server's data type object
        ///</summary>
        public string Name
        {
            get { return name; }
        }

        ///<summary>
        /// Returns numeric precission.
        ///</summary>
        public int NumericPrecision
        {
            get { return numericPrecision; }
        }

        ///<summary>
        /// Returns numeric scale.
        ///</summary>
        public int NumericScale
        {
            get { return numericScale; }
        }

        /// <summary>
        /// Schema of the type (only applies to user-defined data types).
        /// </summary>
        public string Schema
        {
            get { return schema; }
        }

        /// <summary>
        /// SqlDataType of data type.
        /// </summary>
        public SqlDataType SqlDataType
        {
            get { return sqlDataType; }
        }

        /// <summary>
        /// Get the type of XML document constrain of data type
        /// </summary>
        public XmlDocumentConstraint XmlDocumentConstraint
        {
            get { return xmlDocumentConstraint; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returns name of this data type object
        /// </summary>
        public override string ToString()
        {
            // Returns the resolved name, so a sysname column prints sysname and typed XML prints
            // the schema collection name.
            return this.Name;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Parses the column sqldatatype.
        /// </summary>
        /// <param name="column">The column.</param>
        private static SqlDataType ParseSqlDataType(ISql2005TopObjectColumn column)
        {
            // Matched after Trim and case-insensitively, and mapped to Variant directly instead of
            // going through Enum.Parse.
            if (string.Compare(column.NativeTypeName.Trim(), "sql_variant", true) == 0)
                return SqlDataType.Variant;
            
            // Parses the native name case-insensitively; a name with no matching SqlDataType
            // member makes Enum.Parse throw ArgumentException.
            SqlDataType sqlDT = (SqlDataType)Enum.Parse(typeof(SqlDataType), column.NativeTypeName, true);
            // A MaxLength of -1 turns NVarChar, VarBinary and VarChar into their Max members. Xml
            // stays Xml, and any other type is left as parsed.
            if (column.MaxLength == -1)
            {
                switch (sqlDT)
                {
                    case SelsaRen.Enforce.SqlServer.SqlDataType.Xml:
                        break;

                    case SelsaRen.Enforce.SqlServer.SqlDataType.NVarChar:
                        sqlDT = SqlDataType.NVarCharMax;
                        break;

                    case SelsaRen.Enforce.SqlServer.SqlDataType.VarBinary:
                        sqlDT = SqlDataType.VarBinaryMax;
                        break;

                    case SelsaRen.Enforce.SqlServer.SqlDataType.VarChar:
                        sqlDT = SqlDataType.VarCharMax;
                        break;
                }
            }

            return sqlDT;
        }

        /// <summary>
        /// Native id 240 with user id 130, 129 or 128 maps directly to Geography, Geometry or
        /// HierarchyId with an empty schema and no lookup. Every other combination is searched by
        /// user id in the database's scripter type list.
        /// </summary>
        private void InitializeNameAndSchemaFromUDDT(int userTypeId, int nativeTypeId, Database db)
        {
            if (nativeTypeId == 240)
            {
                if (userTypeId == 130)
                {
                    // Lower-casing the enum member name yields names such as geography and
                    // hierarchyid.
                    this.name = SqlDataType.Geography.ToString().ToLower();
                    schema = String.Empty;
                    this.sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.Geography;

                    return;
                }
                
                if (userTypeId == 129)
                {
                    this.name = SqlDataType.Geometry.ToString().ToLower();
                    schema = String.Empty;
                    sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.Geometry;

                    return;
                }
                
                if (userTypeId == 128)
                {
                    this.name = SqlDataType.HierarchyId.ToString().ToLower();
                    schema = String.Empty;
                    sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.HierarchyId;

                    return;
                }
            }
                
            // The scan is linear and the first type whose Id equals userTypeId wins. Assembly
            // types become UserDefinedType and others UserDefinedDataType. If nothing matches,
            // MetadataLoadException is thrown naming the owning column or parameter.
            foreach (Sql2005Type type in db.Scripter.DataTypes)
            {
                if (type.Id == userTypeId)
                {
                    this.name = type.Name;
                    this.schema = type.SchemaName;
                    if (type.IsAssemblyType)
                        this.sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.UserDefinedType;
                    else
                        this.sqlDataType = SelsaRen.Enforce.SqlServer.SqlDataType.UserDefinedDataType;
                    return;
                }
            }

            // Data type not found
            throw new MetadataLoadException(String.Format("Cannot find type with ID = {0} for {1}:{2}",
                                                                userTypeId, this.scripterObject.ObjectClassName, this.scripterObject.Name));
        }

        /// <summary>
        /// Searches the database's scripter XML schema collections by id, and the first match sets
        /// name and schema. sqlDataType stays the Xml value set by the caller. If nothing matches,
        /// MetadataLoadException is thrown.
        /// </summary>
        private void InitializeNameAndSchemaFromXmlSchemaCollection(int schemaId, Database db)
        {
            foreach (Sql2005XmlSchemaCollection schemaCollection in db.Scripter.XmlSchemaCollections)
            {
                if (schemaCollection.Id == schemaId)
                {
                    this.name = schemaCollection.Name;
                    this.schema = schemaCollection.SchemaName;
                    return;
                }
            }

            // Xml type not found
            throw new MetadataLoadException(String.Format("Cannot find type with ID = {0} for {1}:{2}",
                                                                schemaId, this.scripterObject.ObjectClassName, this.scripterObject.Name));
        }

        /// <summary>
        /// Indicates whether the data type can store unicode text
        /// </summary>
        /// <param name="typeName">Name of the data type</param>
        /// <returns>True if a unicode data type, otherwise false</returns>
        private static bool IsUnicodeDataType(string typeName)
        {
            // Null or empty names are not unicode. The comparison is case-insensitive through
            // ToLower, so NVARCHAR matches.
            if (string.IsNullOrEmpty(typeName))
                return false;

            string nativeType = typeName.ToLower();
            if (nativeType == NChar ||
                nativeType == NText ||
                nativeType == NVarChar ||
                nativeType == NVarCharMax)
                return true;

            return false;
        }

        /// <summary>
        /// Get the precision of a data type.
        /// </summary>
        /// <param name="typeName">Name of the data type</param>
        /// <param name="defaultPrecision">The default precision</param>
        /// <returns>Integer, defaultPrecision value if the precision of a type can not be defined otherwise,
        /// 0 if the data type does not specify a precision</returns>
        internal static int GetPrecisionFromDataType(string typeName, int defaultPrecision)
        {
            // Returns defaultPrecision for a null or empty name and for the listed numeric and
            // date/time types, and 0 for any other name. For example, ("Decimal", 18) gives 18 and
            // ("varchar", 10) gives 0.
            if (string.IsNullOrEmpty(typeName))
                return defaultPrecision;

            switch (typeName.ToLower())
            {
                case "bigint":
                case "bit":
                case "datetime":
                case "datetime2":
                case "datetimeoffset":
                case "decimal":
                case "float":
                case "int":
                case "money":
                case "numeric":
                case "real":
                case "smalldatetime":
                case "smallint":
                case "smallmoney":
                case "time":
                case "tinyint":
                    return defaultPrecision;
                default:
                    return 0;
            }
        }
        #endregion
    }
}

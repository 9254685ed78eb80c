// Stands in for SMO's DataType: a column's, parameter's or function's type as the catalog script declares it.
namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>A data type: a system type with its length, precision and scale, or a user-defined type.</summary>
    public partial class DataType
    {
        public DataType()
        {
        }

        public DataType(SqlDataType sqlDataType)
        {
            SqlDataType = sqlDataType;
            Name = sqlDataType.ToString().ToLowerInvariant().Replace("max", "");
        }

        public SqlDataType SqlDataType { get; set; }

        /// <summary>The type's name (nvarchar, int, or the user-defined type's name).</summary>
        public string Name { get; set; }

        /// <summary>The user-defined type's schema.</summary>
        public string Schema { get; set; }

        /// <summary>The length in characters or bytes (-1 for max).</summary>
        public int MaximumLength { get; set; }

        public int NumericPrecision { get; set; }

        public int NumericScale { get; set; }

        public XmlDocumentConstraint XmlDocumentConstraint { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

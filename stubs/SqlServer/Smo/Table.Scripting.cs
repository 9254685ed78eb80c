// Stands in for SMO (Microsoft.SqlServer.Management.Smo): members of tables and their parts that the metadata
// library SelsaRen.Common.Scripting reads besides those of Table.cs.
using System.Collections.Specialized;

namespace Microsoft.SqlServer.Management.Smo
{
    public sealed partial class Table
    {
        /// <summary>The partition scheme the table is on (ON names one), else empty.</summary>
        public string PartitionScheme
        {
            get { return Parent.PartitionSchemes.Contains(FileGroup) ? FileGroup : string.Empty; }
        }

        public string FileStreamFileGroup { get; set; }

        public bool Replicated { get; internal set; }
    }

    public sealed partial class UserDefinedTableType
    {
        public string Collation { get; internal set; }
    }

    public sealed partial class Column
    {
        public decimal IdentitySeedAsDecimal
        {
            get { return IdentitySeed; }
        }

        public decimal IdentityIncrementAsDecimal
        {
            get { return IdentityIncrement; }
        }
    }

    public sealed partial class Trigger
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }

    public sealed partial class FullTextIndex
    {
        public bool IsEnabled { get; internal set; } = true;
    }

    public sealed partial class FullTextIndexColumn
    {
        public string TypeColumnName { get; set; }
    }
}

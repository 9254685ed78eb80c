// Stands in for SMO (Microsoft.SqlServer.Management.Smo): the CLR members of procedures and DDL triggers that the
// metadata library SelsaRen.Common.Scripting reads besides those of Programmability.cs.
namespace Microsoft.SqlServer.Management.Smo
{
    public sealed partial class StoredProcedure
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }

    public sealed partial class DatabaseDdlTrigger
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string MethodName { get; set; }
    }
}

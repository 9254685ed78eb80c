// Stands in for SMO (Microsoft.SqlServer.Management.Smo): the interface of objects with extended properties, through
// which the metadata library SelsaRen.Common.Scripting reads them.
namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>An object that has extended properties.</summary>
    public interface IExtendedProperties
    {
        ExtendedPropertyCollection ExtendedProperties { get; }
    }

    public abstract partial class ScriptNameObjectBase : IExtendedProperties
    {
    }
}

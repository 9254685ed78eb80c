// Stands in for SMO (Microsoft.SqlServer.Management.Smo): extended properties, which the metadata library
// SelsaRen.Common.Scripting reads from the objects that have them.
namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>An object that has extended properties.</summary>
    public interface IExtendedProperties
    {
        ExtendedPropertyCollection ExtendedProperties { get; }
    }

    /// <summary>A named value attached to an object (sp_addextendedproperty).</summary>
    public sealed partial class ExtendedProperty : NamedSmoObject
    {
        public object Value { get; set; }
    }

    public sealed partial class ExtendedPropertyCollection : SimpleObjectCollectionBase<ExtendedProperty, SqlSmoObject>
    {
        internal ExtendedPropertyCollection(SqlSmoObject parent) : base(parent) { }
    }
}

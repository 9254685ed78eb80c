// Stands in for the enums of the IDE extensibility framework: the IDE's theme, the IDE itself and
// the type of an Object Explorer node.
namespace SelsaRen.Common.Extensibility.Enums
{
    /// <summary>The IDE's colour theme.</summary>
    public enum Theme
    {
        Blue,
        Light,
        Dark
    }

    /// <summary>The IDE that loads the add-in.</summary>
    public enum IDE
    {
        Unknown,
        VisualStudio,
        SSMS
    }

    /// <summary>The type of an Object Explorer node.</summary>
    public enum ServerObjectType
    {
        Unknown,
        Server,
        Database,
        Table
    }
}

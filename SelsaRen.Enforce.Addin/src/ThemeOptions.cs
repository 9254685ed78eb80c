using System.Linq;

/// <summary>
/// Holds the name of the theme to apply through Theming.ApplyThemes.
/// </summary>
class ThemeOptions : SelsaRen.Common.UI.IThemeOptions
{
    //Selected Theme (Name) from list of available themes
    public string Theme
    {
        get;
        set;
    }
    
    public ThemeOptions()
    {

    }
}

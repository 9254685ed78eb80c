using DevExpress.LookAndFeel;

namespace SelsaRen.Common.UI
{
    /// <summary>
    /// Settings that carry the name of the skin to show.
    /// </summary>
    public interface IThemeOptions
    {
        string Theme { get; set; }
    }

    /// <summary>
    /// Applies the chosen skin to every DevExpress control of the application.
    /// </summary>
    public static class Theming
    {
        public static string GetDefaultTheme()
        {
            return "Visual Studio 2013 Light";
        }

        /// <summary>
        /// An empty theme name gives the default skin.
        /// </summary>
        public static void ApplyThemes(IThemeOptions options)
        {
            UserLookAndFeel.Default.SkinName = string.IsNullOrEmpty(options.Theme) ? GetDefaultTheme() : options.Theme;
        }
    }
}

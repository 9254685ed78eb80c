namespace SelsaRen.Common.UI
{
    /// <summary>
    /// The update checker's settings, saved by the product that owns them.
    /// </summary>
    public interface IUpdaterOptions
    {
        bool CheckForUpdatesAtStartup { get; set; }
        bool DontShowRenewal { get; set; }
        bool ShowPatches { get; set; }
        void SaveUpdaterOptions();
    }
}

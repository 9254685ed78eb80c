/*
 * Shows a save or open file dialog set up with a title, filter, starting file name and folder, and
 * returns the chosen path. Each public method builds its dialog with one check switched on and
 * passes it to Show, which fills in the shared settings, runs it modally over the owner and then
 * disposes it.
 */
using System.Windows.Forms;

namespace SelsaRen.Common.UI
{
    /// <summary>
    /// File dialogs. Each returns the chosen path, or an empty string when the user cancels.
    /// </summary>
    public static class DialogHelper
    {
        public static string ShowSaveFileDialog(IWin32Window owner, string title, string filter, string fileName, string initialDir)
        {
            return Show(new SaveFileDialog { OverwritePrompt = true }, owner, title, filter, fileName, initialDir);
        }

        public static string ShowOpenFileDialog(IWin32Window owner, string title, string filter, string fileName, string initialDir)
        {
            return Show(new OpenFileDialog { CheckFileExists = true }, owner, title, filter, fileName, initialDir);
        }

        private static string Show(FileDialog dialog, IWin32Window owner, string title, string filter, string fileName, string initialDir)
        {
            // The using block disposes the dialog whether ShowDialog returns or throws, so callers
            // never hold it.
            using (dialog)
            {
                dialog.Title = title;
                dialog.Filter = filter;
                dialog.FileName = fileName;
                dialog.InitialDirectory = initialDir;
                return dialog.ShowDialog(owner) == DialogResult.OK ? dialog.FileName : string.Empty;
            }
        }
    }
}

using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace SelsaRen.Common.Logging
{
    /// <summary>
    /// Packs the log files into one zip file for support.
    /// </summary>
    public static class LogFilesCollector
    {
        /// <summary>Asks where to save, then zips the log folder there.</summary>
        public static void PackLogFiles(Form owner, object productInfo, object options)
        {
            if (string.IsNullOrEmpty(Logger.LogFolder) || !Directory.Exists(Logger.LogFolder))
            {
                MessageBox.Show(owner, "There are no log files.", owner?.Text);
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Zip files (*.zip)|*.zip", FileName = "Logs.zip" })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return;
                File.Delete(dialog.FileName);
                ZipFile.CreateFromDirectory(Logger.LogFolder, dialog.FileName);
            }
        }
    }
}

using System.Drawing;
using System.Drawing.Imaging;
using DevExpress.Utils;

namespace SelsaRen.Common.UI.Controls
{
    /// <summary>
    /// Image sets of the common UI. Their pictures are not in the repository: each is a blank
    /// placeholder of the set's size.
    /// </summary>
    public class ImageLibrary
    {
        /// <summary>
        /// The number of severity pictures a rulebase can choose from.
        /// </summary>
        private const int SeverityCount = 10;

        public ImageLibrary()
        {
            Severities = new ImageCollection { ImageSize = new Size(16, 16) };
            for (int i = 0; i < SeverityCount; i++)
                Severities.Images.Add(new Bitmap(16, 16, PixelFormat.Format32bppArgb));
        }

        /// <summary>
        /// The severity pictures, by a severity's image index.
        /// </summary>
        public ImageCollection Severities { get; private set; }
    }
}

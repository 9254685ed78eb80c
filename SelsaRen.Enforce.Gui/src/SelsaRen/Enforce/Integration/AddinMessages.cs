using System.Windows.Forms;
using SelsaRen.Common.UI.Forms;

namespace SelsaRen.Enforce.Integration
{
    /// <summary>
    /// Singleton implementation of MetroMessageBase.
    /// </summary>
    public class AddinMessages
    {
        /// <summary>
        /// Built when AddinMessages is first initialized, which also creates the shared AddinInfo
        /// instance, so every dialog shows the same product details.
        /// </summary>
        public static readonly MetroMessageBase s_instance = new MetroMessageBase(AddinInfo.Instance);

        /// <summary>
        /// Singleton instance
        /// </summary>

        public static MetroMessageBase Instance
        {
            get { return s_instance; }
        }
    }
}

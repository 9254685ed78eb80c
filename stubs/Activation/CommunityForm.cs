// Stand-in for the maker's edition notice (licence library): tells the user that the current
// edition does not include a feature.
using System.Windows.Forms;

namespace SelsaRen.Activation
{
    /// <summary>Notice that a feature is not in the current edition.</summary>
    public class CommunityForm : Form
    {
        private readonly Label m_label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };

        public CommunityForm()
        {
            Controls.Add(m_label);
            Width = 400;
            Height = 150;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>Sets the notice for the product and the edition it runs as.</summary>
        public void NoticeEdition(string product, string edition)
        {
            Text = product;
            m_label.Text = "This feature is not available in the " + edition + " edition of " + product + ".";
        }
    }
}

using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// The steps that the overlay progress shows next.
    /// </summary>
    public class OverlayProgressInfo
    {
        private static readonly OverlayProgressInfo instance = new OverlayProgressInfo();

        public static OverlayProgressInfo Instance
        {
            get { return instance; }
        }

        public List<string> ProgressSteps { get; set; }
    }

    /// <summary>
    /// A busy panel over the active form while a long operation runs on the UI thread: it shows the
    /// steps of OverlayProgressInfo and a moving bar until StopProgress.
    /// </summary>
    public static class OverlayProgressBar
    {
        private static Form overlay;

        public static void ShowProgress(bool topMost)
        {
            StopProgress();
            Form owner = Form.ActiveForm;
            List<string> steps = OverlayProgressInfo.Instance.ProgressSteps;
            overlay = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false,
                TopMost = topMost,
                ClientSize = new Size(320, 60)
            };
            overlay.Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Dock = DockStyle.Bottom });
            overlay.Controls.Add(new Label { Text = steps != null ? string.Join("\n", steps.ToArray()) : string.Empty, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            overlay.Show(owner);
            if (owner != null)
                overlay.Location = new Point(owner.Left + (owner.Width - overlay.Width) / 2, owner.Top + (owner.Height - overlay.Height) / 2);
            overlay.Refresh();
        }

        public static void StopProgress()
        {
            if (overlay != null)
            {
                overlay.Close();
                overlay.Dispose();
                overlay = null;
            }
        }
    }
}

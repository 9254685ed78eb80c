using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// The work that a ProgressForm runs and reports on.
    /// </summary>
    public interface IProgressInfo
    {
        /// <summary>The names of the steps, in order.</summary>
        List<string> InitializeSteps();

        /// <summary>Runs the work (off the UI thread); false means it failed.</summary>
        bool StartWork();

        void CancelWork();

        /// <summary>Set by the form before StartWork, for the work to report through.</summary>
        IProgressUpdate ProgressUpdate { get; set; }
    }

    public interface IProgressUpdate
    {
        /// <summary>Shows the step that is reached when this many steps are left.</summary>
        void StartStep(int stepsLeft);

        /// <summary>Shows a percentage; a negative value shows that the step is busy.</summary>
        void SetProgress(int percent);
    }

    /// <summary>
    /// A dialog that runs an IProgressInfo's work on a background thread, shows its steps and
    /// progress, and closes with OK when the work succeeds (Abort when it fails, Cancel when cancelled).
    /// </summary>
    public class ProgressForm : Form, IProgressUpdate
    {
        private readonly IProgressInfo info;
        private readonly Label lblStep = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
        private List<string> steps;
        private bool cancelled;

        public ProgressForm(IProgressInfo info, bool cancellable)
        {
            this.info = info;
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 90);
            btnCancel.Enabled = cancellable;
            btnCancel.Click += btnCancel_Click;
            Controls.AddRange(new Control[] { btnCancel, progressBar, lblStep });
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            steps = info.InitializeSteps() ?? new List<string>();
            progressBar.Maximum = Math.Max(1, steps.Count);
            StartStep(steps.Count);
            info.ProgressUpdate = this;
            new Thread(() =>
            {
                bool done = false;
                try
                {
                    done = info.StartWork();
                }
                finally
                {
                    BeginInvoke((Action)(() =>
                    {
                        DialogResult = cancelled ? DialogResult.Cancel : (done ? DialogResult.OK : DialogResult.Abort);
                    }));
                }
            }) { IsBackground = true }.Start();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            cancelled = true;
            btnCancel.Enabled = false;
            info.CancelWork();
        }

        public void StartStep(int stepsLeft)
        {
            OnUiThread(() =>
            {
                int index = Math.Max(0, Math.Min(steps.Count - stepsLeft, steps.Count - 1));
                lblStep.Text = steps.Count > 0 ? steps[index] : string.Empty;
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Value = Math.Min(index, progressBar.Maximum);
            });
        }

        public void SetProgress(int percent)
        {
            OnUiThread(() =>
            {
                progressBar.Style = percent < 0 ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
                if (percent >= 0)
                    progressBar.Value = progressBar.Maximum * Math.Min(percent, 100) / 100;
            });
        }

        private void OnUiThread(Action action)
        {
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}

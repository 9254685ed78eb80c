/*
 * A small fixed dialog that asks for one whole number under a caption the caller sets. The caller
 * sets Caption and Value, shows the form modally and reads Value back when the result is OK. Enter
 * and Escape press OK and Cancel through AcceptButton and CancelButton.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SelsaRen.Common.UI.Forms
{
    /// <summary>
    /// Asks for a number, such as the line to go to.
    /// </summary>
    public class GotoFormDevX : XtraForm
    {
        private readonly Label lblCaption = new Label { Dock = DockStyle.Top, Height = 20 };
        /// <summary>
        /// The range of 0 to uint.MaxValue matches uint, so the uint cast in Value's getter cannot
        /// overflow and the setter never gets a value out of range.
        /// </summary>
        private readonly NumericUpDown numValue = new NumericUpDown { Dock = DockStyle.Top, Minimum = 0, Maximum = uint.MaxValue };

        public GotoFormDevX()
        {
            var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(110, 50) };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(195, 50) };
            // Top-docked controls stack in reverse order of adding, so lblCaption, added last,
            // sits above numValue.
            Controls.AddRange(new Control[] { btnOk, btnCancel, numValue, lblCaption });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            Text = "Go To Line";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(280, 80);
        }

        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value; }
        }

        public uint Value
        {
            get { return (uint)numValue.Value; }
            set { numValue.Value = value; }
        }
    }
}

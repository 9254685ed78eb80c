using System.Windows.Forms;

namespace SelsaRen.Enforce.Gui.Utils
{
    /// <summary>
    /// Lays out the plain dialogs: captioned rows in a table, OK and Cancel at the bottom.
    /// </summary>
    internal static class DialogLayout
    {
        /// <summary>Creates the table of rows and the buttons on the form.</summary>
        internal static TableLayoutPanel Create(Form form, string caption, string okText = "OK")
        {
            form.Text = caption;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Size = new System.Drawing.Size(520, 360);
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button ok = new Button { Text = okText, DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.Add(table);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return table;
        }

        /// <summary>Adds a row: the caption, then the control.</summary>
        internal static T AddRow<T>(this TableLayoutPanel table, string caption, T control) where T : Control
        {
            control.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            return control;
        }
    }
}

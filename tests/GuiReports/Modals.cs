using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Tests.GuiReports
{
    /// <summary>
    /// Answers, from a timer, the modal windows that a command opens, in the order given; each
    /// answer gets the window and closes it. Windows beyond the answers are closed unanswered.
    /// The text of each window (a message box's message, or a form's caption and control texts)
    /// is kept in <see cref="Texts"/>.
    /// </summary>
    internal sealed class Modals : IDisposable
    {
        private readonly Queue<Action<Form>> answers;
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 50 };

        public readonly List<string> Texts = new List<string>();

        public Modals(params Action<Form>[] answers)
        {
            this.answers = new Queue<Action<Form>>(answers);
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
                if (form == null)
                    return;
                seen.Add(form);
                FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Texts.Add(message != null ? (string)message.GetValue(form) : form.Text + "|" + string.Join("|", All(form).Select(c => c.Text)));
                if (this.answers.Count > 0)
                    this.answers.Dequeue()(form);
                else
                    form.Close();
            };
            timer.Start();
        }

        public static void Ok(Form form)
        {
            form.DialogResult = DialogResult.OK;
        }

        public static void Yes(Form form)
        {
            form.DialogResult = DialogResult.Yes;
        }

        public static void No(Form form)
        {
            form.DialogResult = DialogResult.No;
        }

        public static void Close(Form form)
        {
            form.Close();
        }

        /// <summary>In a file dialog, types the file name (a full path, or a name in the folder it shows) and clicks Save or Open.</summary>
        public static Action<Form> File(string name)
        {
            return form =>
            {
                All(form).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = name;
                All(form).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
        }

        /// <summary>Sets a form's control, found by its field name, then runs the next answer.</summary>
        public static Action<Form> Set<T>(string field, Action<T> set, Action<Form> then)
        {
            return form =>
            {
                set((T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                then(form);
            };
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                yield return control;
                foreach (Control child in All(control))
                    yield return child;
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}

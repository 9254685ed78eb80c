using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Tests.GuiRules
{
    /// <summary>
    /// Answers the modal windows a command opens, in order, from a timer of the thread's message
    /// loop: a message box gets a button, a file dialog a path, a form the given action. A window
    /// that nothing expects, or that the next answer does not fit, is cancelled and noted in
    /// <see cref="Unexpected"/>.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        private readonly Queue<(Func<Form, bool> Fits, Action<Form> Act)> answers = new Queue<(Func<Form, bool>, Action<Form>)>();
        private readonly HashSet<Form> seen = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Unexpected = new List<string>();
        public readonly List<string> Messages = new List<string>();

        public Dialogs()
        {
            timer.Tick += Tick;
            timer.Start();
            Application.ThreadException += ThreadException;
        }

        private void ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Unexpected.Add(e.Exception.ToString());
        }

        public bool Done => answers.Count == 0 && Unexpected.Count == 0;

        /// <summary>The next message box is answered with the button.</summary>
        public Dialogs Answer(DialogResult button)
        {
            answers.Enqueue((IsMessageBox, f =>
            {
                Messages.Add((string)Get(f, "msgbox_text"));
                f.DialogResult = button;
            }));
            return this;
        }

        /// <summary>The next file dialog gets the path and its Open or Save button.</summary>
        public Dialogs File(string path)
        {
            answers.Enqueue((IsFileDialog, f =>
            {
                object dialog = Get(f, "owner");
                ((ComboBox)Get(dialog, "fileNameComboBox")).Text = path;
                ((Button)Get(dialog, "openSaveButton")).PerformClick();
            }));
            return this;
        }

        /// <summary>The next form is handed to the action, which fills it and closes it.</summary>
        public Dialogs Form(Action<Form> action)
        {
            answers.Enqueue((f => !IsMessageBox(f) && !IsFileDialog(f), action));
            return this;
        }

        private static bool IsMessageBox(Form form) => form.GetType().Name == "MessageBoxForm";

        private static bool IsFileDialog(Form form) => form.GetType().Name == "DialogForm" && Get(form, "owner") is FileDialog;

        private void Tick(object sender, EventArgs e)
        {
            if (Unexpected.Count > 0)
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    open.DialogResult = DialogResult.Cancel;
                return;
            }
            Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
            if (modal == null)
                return;
            seen.Add(modal);
            if (answers.Count > 0 && answers.Peek().Fits(modal))
            {
                // Run after the tick: a window that the answer opens gets its own tick.
                Action<Form> answer = answers.Dequeue().Act;
                modal.BeginInvoke((Action)(() => answer(modal)));
                return;
            }
            Unexpected.Add(modal.GetType().Name + ": " + (IsMessageBox(modal) ? Get(modal, "msgbox_text") : modal.Text));
            modal.DialogResult = DialogResult.Cancel;
        }

        public void Dispose()
        {
            timer.Dispose();
            Application.ThreadException -= ThreadException;
        }

        /// <summary>A field of the object or of its bases, by name.</summary>
        internal static object Get(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}

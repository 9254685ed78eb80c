/*
 * Builds one editor per option by reflecting over the public instance fields of Options and
 * reading each field's value from dc.Options. Text options get a text box, number options a
 * numeric box and yes/no options a check box; other fields get no row. On OK each editor's value
 * is written back to its option, then the options are saved and listeners are notified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Edits the text, number and yes/no options; OK saves them.
    /// </summary>
    public class OptionsForm : EnforceForm
    {
        private readonly Dictionary<OptionBase, Control> editors = new Dictionary<OptionBase, Control>();

        public OptionsForm()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "Options");
            Size = new System.Drawing.Size(640, 560);
            foreach (FieldInfo field in typeof(Options).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                OptionBase option = field.GetValue(dc.Options) as OptionBase;
                // Minimum and Maximum come before Value in the initializer, so any int fits;
                // setting Value first would reject values outside the default 0 to 100 range.
                Control editor = option is StringOptionBase text ? new TextBox { Text = text.ConfigValue }
                    : option is IntOptionBase number ? new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue, Value = number.ConfigValue }
                    : option is BoolOptionBase flag ? new CheckBox { Checked = flag.ConfigValue }
                    : (Control)null;
                if (editor != null)
                    editors.Add(option, table.AddRow(field.Name, editor));
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            foreach (KeyValuePair<OptionBase, Control> pair in editors)
            {
                if (pair.Key is StringOptionBase text)
                    text.ConfigValue = pair.Value.Text;
                else if (pair.Key is IntOptionBase number)
                    number.ConfigValue = (int)((NumericUpDown)pair.Value).Value;
                else
                    ((BoolOptionBase)pair.Key).ConfigValue = ((CheckBox)pair.Value).Checked;
            }
            dc.SaveOptions();
            dc.InvokeOptionsChanged();
        }
    }
}

/*
 * Edits a rule through plain WinForms controls laid out as caption and control rows. Setting Rule
 * fills every control from the rule. The public properties read the controls live, so an owner
 * reads them and writes the rule itself; the exception is the multi-object types, which
 * SaveMultiObjects writes. Text changes in a row's control, version box changes and multi-object
 * checks set Dirty, which raises OnDirtyChanged only when its value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.Gui.UserControls
{
    /// <summary>
    /// Editor of a rule's details: name, object type, category, severity, impact, description,
    /// advice, condition and its language, the SQL Server versions, and the object types of a
    /// multi-object rule.
    /// </summary>
    public class RuleDetailsEdit : EnforceUserControl
    {
        private readonly TextBox txtName = new TextBox();
        private readonly ComboBox cmbObjectType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbSeverity = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// Maximum is uint.MaxValue and Minimum stays at its default of zero, so every uint impact
        /// fits and the getter's cast stays in range.
        /// </summary>
        private readonly NumericUpDown numImpact = new NumericUpDown { Maximum = uint.MaxValue };
        private readonly TextBox txtDescription = new TextBox { Multiline = true, Height = 40 };
        private readonly TextBox txtAdvice = new TextBox { Multiline = true, Height = 40 };
        private readonly TextBox txtCondition = new TextBox { Multiline = true, Height = 80, ScrollBars = ScrollBars.Both, WordWrap = false };
        private readonly Button btnCondition = new Button { Text = "Edit condition..." };
        private readonly ComboBox cmbLanguage = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly CheckBox chk2005 = new CheckBox { Text = "2005" }, chk2008 = new CheckBox { Text = "2008" },
            chk2012 = new CheckBox { Text = "2012" }, chk2014 = new CheckBox { Text = "2014" },
            chk2016 = new CheckBox { Text = "2016" }, chkvNext = new CheckBox { Text = "vNext" };
        private readonly CheckedListBox lstMultiObjects = new CheckedListBox { Height = 60, CheckOnClick = true };
        private EnforceRulePrincipal rule;
        private bool dirty;

        public RuleDetailsEdit()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The version boxes share one row. They must be in this panel before AddRow runs,
            // because AddRow hooks only the check boxes it finds inside the control at that
            // moment.
            FlowLayoutPanel versions = new FlowLayoutPanel { AutoSize = true };
            versions.Controls.AddRange(new Control[] { chk2005, chk2008, chk2012, chk2014, chk2016, chkvNext });
            AddRow(table, "Name", txtName);
            AddRow(table, "Object type", cmbObjectType);
            AddRow(table, "Category", cmbCategory);
            AddRow(table, "Severity", cmbSeverity);
            AddRow(table, "Impact", numImpact);
            AddRow(table, "Description", txtDescription);
            AddRow(table, "Advice", txtAdvice);
            AddRow(table, "Language", cmbLanguage);
            AddRow(table, "Condition", txtCondition);
            AddRow(table, "", btnCondition);
            AddRow(table, "SQL Server", versions);
            AddRow(table, "Multi-object types", lstMultiObjects);
            Controls.Add(table);
            // The list holds every SqlObjectTypeScope value, so Rule and MultiObjects can cast
            // each entry straight back to its scope.
            foreach (SqlObjectTypeScope scope in Enum.GetValues(typeof(SqlObjectTypeScope)))
                lstMultiObjects.Items.Add(scope);
            lstMultiObjects.ItemCheck += (s, e) => Dirty = true;
            btnCondition.Click += (s, e) => EditCondition();
        }

        /// <summary>Opens the condition editor; the condition it saves comes back here.</summary>
        private void EditCondition()
        {
            // The editor gets the condition, object type and language shown on screen, not the
            // rule's stored ones. On OK its text replaces the box, and that text change sets Dirty
            // through the row hook.
            using (ScriptEditorForm editor = new ScriptEditorForm(Condition, ObjectType, Language, rule))
            {
                if (editor.ShowDialog(FindForm()) == DialogResult.OK)
                    Condition = editor.SavedScriptText;
            }
        }

        private void AddRow(TableLayoutPanel table, string caption, Control control)
        {
            // Every row hooks TextChanged to mark the editor dirty. For a container row, such as
            // the versions panel, the hook also goes on each check box directly inside it.
            control.Dock = DockStyle.Fill;
            table.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
            EventHandler changed = (s, e) => Dirty = true;
            control.TextChanged += changed;
            foreach (CheckBox box in control.Controls.OfType<CheckBox>())
                box.CheckedChanged += changed;
        }

        /// <summary>Raised when <see cref="Dirty"/> changes.</summary>
        public event EventHandler OnDirtyChanged;

        public bool Dirty
        {
            get { return dirty; }
            set
            {
                // Equal values return early, so OnDirtyChanged fires only on a real change;
                // setting true twice raises it once.
                if (dirty == value)
                    return;
                dirty = value;
                OnDirtyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Fills the editor from the rule.</summary>
        public EnforceRulePrincipal Rule
        {
            set
            {
                rule = value;
                // A null rule is stored, but the controls keep what they showed.
                if (rule == null)
                    return;
                // Each combo is refilled from the controller's current lists, so newly added
                // categories or severities appear, and the rule's own value is selected.
                Fill(cmbObjectType, dc.ObjectTypes, rule.ObjectType);
                Fill(cmbCategory, dc.Categories, rule.Category);
                Fill(cmbSeverity, dc.Severities, rule.SeverityValue);
                Fill(cmbLanguage, Enum.GetValues(typeof(ConditionLanguage)), rule.Language);
                txtName.Text = rule.Name;
                Impact = rule.Impact;
                txtDescription.Text = rule.Description;
                txtAdvice.Text = rule.Advice;
                Condition = rule.Condition;
                chk2005.Checked = rule.MSSQL2005;
                chk2008.Checked = rule.MSSQL2008;
                chk2012.Checked = rule.MSSQL2012;
                chk2014.Checked = rule.MSSQL2014;
                chk2016.Checked = rule.MSSQL2016;
                chkvNext.Checked = rule.MSSQLvNext;
                // Each list entry is checked when the rule's MultiObjects contains that scope, and
                // unchecked otherwise.
                for (int i = 0; i < lstMultiObjects.Items.Count; i++)
                    lstMultiObjects.SetItemChecked(i, rule.MultiObjects.Contains((SqlObjectTypeScope)lstMultiObjects.Items[i]));
            }
        }

        private static void Fill(ComboBox combo, System.Collections.IEnumerable items, object selected)
        {
            // The combo is cleared before adding, so repeated fills don't stack entries.
            combo.Items.Clear();
            combo.Items.AddRange(items.Cast<object>().ToArray());
            combo.DisplayMember = "Name";
            combo.SelectedItem = selected;
        }

        public string RuleName => txtName.Text;
        public SqlObjectType ObjectType => cmbObjectType.SelectedItem as SqlObjectType;
        public Category Category => cmbCategory.SelectedItem as Category;
        public SeverityModel Severity => cmbSeverity.SelectedItem as SeverityModel;

        public uint Impact
        {
            // NumericUpDown holds a decimal; the limits set on numImpact keep it within uint.
            get { return (uint)numImpact.Value; }
            set { numImpact.Value = value; }
        }

        public string Description => txtDescription.Text;
        public string Advice => txtAdvice.Text;

        public string Condition
        {
            get { return txtCondition.Text; }
            set { txtCondition.Text = value; }
        }

        /// <summary>
        /// Unboxes the selected enum value, so a language must be selected.
        /// </summary>
        public ConditionLanguage Language => (ConditionLanguage)cmbLanguage.SelectedItem;

        public bool Version2005 => chk2005.Checked;
        public bool Version2008 => chk2008.Checked;
        public bool Version2012 => chk2012.Checked;
        public bool Version2014 => chk2014.Checked;
        public bool Version2016 => chk2016.Checked;
        public bool VersionvNext => chkvNext.Checked;

        /// <summary>The object types checked for a multi-object rule.</summary>
        public List<SqlObjectTypeScope> MultiObjects => lstMultiObjects.CheckedItems.Cast<SqlObjectTypeScope>().ToList();

        /// <summary>Stores the checked object types in the rule.</summary>
        public void SaveMultiObjects()
        {
            // Overwrites the rule's list with a new list of the checked scopes; a rule must have
            // been set first.
            rule.MultiObjects = MultiObjects;
        }
    }
}

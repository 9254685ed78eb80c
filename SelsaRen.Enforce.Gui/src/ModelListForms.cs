/*
 * Shows a rulebase collection in a list on the left and the chosen item's fields beside it, with
 * New, Save and Delete buttons below. Subclasses supply the collection and the item-specific show,
 * save and delete steps, and the base form wires the list and buttons to them. Save and Delete go
 * through Run, which refills the list from Items after a success and shows any exception in a
 * message instead of letting it leave the click handler.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// A list of rulebase items (categories or severities) with the fields of the chosen one:
    /// Save stores a new or changed item through the controller, Delete removes it.
    /// </summary>
    public abstract class ModelListForm : EnforceForm
    {
        private readonly ListBox lstItems = new ListBox { Dock = DockStyle.Left, Width = 180 };
        protected readonly TableLayoutPanel Fields;

        protected ModelListForm(string caption)
        {
            Fields = DialogLayout.Create(this, caption, "Close");
            // Whatever AcceptButton DialogLayout.Create set up also becomes CancelButton, so
            // Escape triggers the same button as Enter.
            CancelButton = AcceptButton;
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            Button btnNew = new Button { Text = "New" }, btnSave = new Button { Text = "Save" }, btnDelete = new Button { Text = "Delete" };
            buttons.Controls.AddRange(new Control[] { btnNew, btnSave, btnDelete });
            Controls.Add(lstItems);
            Fields.Controls.Add(buttons, 1, 10);
            lstItems.SelectedIndexChanged += (s, e) => ShowItem(lstItems.SelectedItem);
            // Clearing the selection and then the fields leaves a blank form, and a Save after
            // this passes null to SaveItem.
            btnNew.Click += (s, e) => { lstItems.SelectedItem = null; ShowItem(null); };
            btnSave.Click += (s, e) => Run(() => SaveItem(lstItems.SelectedItem));
            btnDelete.Click += (s, e) =>
            {
                // Nothing happens without a selection or without a Yes; the question shows the
                // item's ToString, not its Name.
                if (lstItems.SelectedItem != null && MetroMessage.Question(this, "Delete " + lstItems.SelectedItem + "?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    Run(() => DeleteItem(lstItems.SelectedItem));
            };
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillList();
        }

        /// <summary>
        /// FillList runs only when the action returned normally, so a failed save or delete leaves
        /// the list as it was.
        /// </summary>
        private void Run(Action action)
        {
            try
            {
                action();
                FillList();
            }
            catch (Exception ex)
            {
                MetroMessage.Exception(this, ex);
            }
        }

        private void FillList()
        {
            // ToList copies the current items, so the list box shows a snapshot that changes only
            // on the next FillList; DisplayMember makes each entry show its Name property.
            lstItems.DataSource = Items.Cast<object>().ToList();
            lstItems.DisplayMember = "Name";
        }

        protected abstract IEnumerable Items { get; }
        protected abstract void ShowItem(object item);
        protected abstract void SaveItem(object item);
        protected abstract void DeleteItem(object item);
    }

    /// <summary>Edits the categories of the rulebase.</summary>
    public class CategoriesForm : ModelListForm
    {
        private readonly TextBox txtName, txtDescription;

        public CategoriesForm() : base("Categories")
        {
            txtName = Fields.AddRow("Name", new TextBox());
            txtDescription = Fields.AddRow("Description", new TextBox { Multiline = true, Height = 60 });
        }

        protected override IEnumerable Items => dc.Categories;

        protected override void ShowItem(object item)
        {
            // The as cast turns null or a non-Category into null, and the null-conditional reads
            // then blank both boxes.
            Category category = item as Category;
            txtName.Text = category?.Name;
            txtDescription.Text = category?.Description;
        }

        /// <summary>
        /// Casting null stays null, so a Save after New hands dc.Update a null category together
        /// with the typed name and description.
        /// </summary>
        protected override void SaveItem(object item) => dc.Update((Category)item, txtName.Text, txtDescription.Text);

        protected override void DeleteItem(object item) => dc.Delete((Category)item);
    }

    /// <summary>Edits the severities of the rulebase.</summary>
    public class SeveritiesForm : ModelListForm
    {
        private readonly TextBox txtName, txtDescription;
        private readonly NumericUpDown numImage, numImpact;

        public SeveritiesForm() : base("Severities")
        {
            txtName = Fields.AddRow("Name", new TextBox());
            txtDescription = Fields.AddRow("Description", new TextBox { Multiline = true, Height = 60 });
            numImage = Fields.AddRow("Image index", new NumericUpDown());
            numImpact = Fields.AddRow("Impact", new NumericUpDown { Maximum = 1000 });
        }

        protected override IEnumerable Items => dc.Severities;

        protected override void ShowItem(object item)
        {
            SeverityModel severity = item as SeverityModel;
            txtName.Text = severity?.Name;
            txtDescription.Text = severity?.Description;
            // With no severity both numbers fall back to 0.
            numImage.Value = severity?.ImageIndex ?? 0;
            numImpact.Value = severity?.Impact ?? 0;
        }

        /// <summary>
        /// The impact box keeps NumericUpDown's default minimum of 0 and has a maximum of 1000, so
        /// the uint cast only ever sees 0 to 1000.
        /// </summary>
        protected override void SaveItem(object item) =>
            dc.Update((SeverityModel)item, txtName.Text, (int)numImage.Value, txtDescription.Text, (uint)numImpact.Value);

        protected override void DeleteItem(object item) => dc.Delete((SeverityModel)item);
    }
}

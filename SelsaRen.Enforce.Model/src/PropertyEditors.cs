/*
 * Provides property grid helpers for the model: an attribute and a converter that order a grid's
 * properties by number, and type editors that edit a value in a modal dialog, through the
 * controller's condition-edit signal, or from a drop-down list. The converter reads each
 * property's PropertyOrderAttribute. The drop-down editors share one base that fills a list box
 * from Items, which the two subclasses take from the controller's categories or severities. The
 * dialog and drop-down editors depend on the grid's provider supplying IWindowsFormsEditorService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// Place of a property in the property grid (PropertySorter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }

    /// <summary>
    /// Lists the properties in the order of their PropertyOrder attributes.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            List<PropertyDescriptor> ordered = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor property in properties)
                ordered.Add(property);
            // Sorts by order number first and then by name, so properties with orders 1 and 2 come
            // before unordered ones, and two properties that both have order 1 appear as Alpha
            // before Beta.
            ordered.Sort((a, b) => Order(a) != Order(b) ? Order(a).CompareTo(Order(b)) : string.Compare(a.Name, b.Name));
            // The sorted names are only used as a key list, so the returned collection holds the
            // grid's own descriptors in that order.
            return properties.Sort(ordered.ConvertAll(p => p.Name).ToArray());
        }

        private static int Order(PropertyDescriptor property)
        {
            PropertyOrderAttribute order = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
            // A property without the attribute gets int.MaxValue, which places every such property
            // after all ordered ones, by name among themselves.
            return order == null ? int.MaxValue : order.Order;
        }
    }

    /// <summary>
    /// A one-line text, edited in the grid itself.
    /// </summary>
    public class SingleLineTextPropertyEditor : UITypeEditor
    {
    }

    /// <summary>
    /// A text of several lines, edited in the MultiLineTextEditorForm dialog.
    /// </summary>
    public class MultiLineTextPropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // The edited value must be a string or null, or the cast throws before the dialog
            // opens.
            using (MultiLineTextEditorForm form = new MultiLineTextEditorForm { Value = (string)value })
                return edSvc.ShowDialog(form) == DialogResult.OK ? form.Value : value;
        }
    }

    /// <summary>
    /// Opens the condition editor: the listeners of Controller.OnEnforceRuleConditionEdit show it.
    /// </summary>
    public class EnforceRuleConditionPropertyEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // The grid must be editing an EnforceRulePrincipal, because the cast fails on any
            // other instance.
            EnforceRulePrincipal rule = (EnforceRulePrincipal)context.Instance;
            Controller.Instance.SignalEditCondition(new EnforceRuleEventArgs(rule, false));
            // Condition is read only after the signal returns, so the grid stores whatever the
            // listeners left in the rule.
            return rule.Condition;
        }
    }

    /// <summary>
    /// Drop-down list of the rulebase's items; the pick closes it.
    /// </summary>
    public abstract class ModelDropDownEditor : UITypeEditor
    {
        protected abstract IEnumerable Items { get; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (ListBox list = new ListBox())
            {
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                list.BorderStyle = BorderStyle.None;
                // The list shows items in alphabetical order of their text, whatever order Items
                // yields them in.
                list.Sorted = true;
                foreach (object item in Items)
                    list.Items.Add(item);
                // Preselects the current value; if the value is not among the items, nothing is
                // selected.
                list.SelectedItem = value;
                // The handler is attached after preselection, so setting SelectedItem does not
                // close the drop-down before it opens.
                list.SelectedIndexChanged += (s, e) => edSvc.CloseDropDown();
                // Blocks until the drop-down closes, either on a pick or when the user clicks
                // away.
                edSvc.DropDownControl(list);
                // When the list closes with nothing selected, the old value is kept.
                return list.SelectedItem ?? value;
            }
        }
    }

    public class CategoryDropDownEditor : ModelDropDownEditor
    {
        protected override IEnumerable Items
        {
            get { return Controller.Instance.Categories; }
        }
    }

    public class SeverityDropDownEditor : ModelDropDownEditor
    {
        protected override IEnumerable Items
        {
            get { return Controller.Instance.Severities; }
        }
    }
}

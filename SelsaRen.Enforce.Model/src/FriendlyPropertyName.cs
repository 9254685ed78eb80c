using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// A custom type descriptor for human friendly rule property names
    /// </summary>
    class FriendlyPropertyName : CustomTypeDescriptor
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FriendlyPropertyName()
        {
        }
    }

    /// <summary>
    /// Object type has more friendly values available to the user
    /// </summary>
    class SqlObjectTypeDropDownEditor : UITypeEditor
    {
        /// <summary>
        /// Determines if the editor has a dropdown
        /// </summary>
        /// <param name="context">Context object</param>
        /// <returns>DropDown</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Builds the drop down editor
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="provider">Service provider</param>
        /// <param name="value">Value to pass to the editor</param>
        /// <returns>List box</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (System.Windows.Forms.ListBox ctrlObjectType = new System.Windows.Forms.ListBox())
            {
                ctrlObjectType.BorderStyle = BorderStyle.None;
                ctrlObjectType.SelectionMode = System.Windows.Forms.SelectionMode.One;
                // With sorting on, the list order comes from the item text, not from the order of
                // ObjectTypes.
                ctrlObjectType.Sorted = true;

                foreach (SqlObjectType objType in Controller.Instance.ObjectTypes)
                {
                    ctrlObjectType.Items.Add(objType);
                }

                // context.Instance must be an EnforceRulePrincipal, or this cast throws.
                EnforceRulePrincipal aRule = (EnforceRulePrincipal)context.Instance;
                // If the rule's object type is not in the list, IndexOf returns -1 and nothing is
                // selected. The drop-down then returns null unless the user picks an item.
                ctrlObjectType.SelectedIndex = ctrlObjectType.Items.IndexOf(aRule.ObjectType);

                //set the size of the drop-down to show all items
                int maxHeight = 15 * ctrlObjectType.GetItemHeight(0);
                // Height is capped at 15 rows; for example, with 13-pixel items the cap is 195
                // pixels. Shorter lists use their preferred height instead.
                if (ctrlObjectType.PreferredHeight < maxHeight)
                {
                    maxHeight = ctrlObjectType.PreferredHeight;
                }
                ctrlObjectType.Height = maxHeight;

                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService) provider.GetService(typeof (IWindowsFormsEditorService));

                // The editor service is kept in Tag so the static handler can close the drop-down
                // without any other state.
                ctrlObjectType.Tag = edSvc;
                // The handler is attached after the current item is selected, so setting the
                // initial selection does not close the drop-down at once.
                ctrlObjectType.SelectedIndexChanged += new System.EventHandler(listBox_SelectedIndexChanged);

                // DropDownControl blocks until the drop-down closes. The selection is read
                // afterwards, while the list box is still alive inside the using block.
                edSvc.DropDownControl(ctrlObjectType);

                return ctrlObjectType.SelectedItem;
            }
        }

        /// <summary>
        /// List box event handler to close the drop down
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private static void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((IWindowsFormsEditorService)((Control)sender).Tag).CloseDropDown();
        }
    }

    /// <summary>
    /// Condition language requires more human readable values to the user
    /// </summary>
    class ConditionLanguageDropDownEditor : UITypeEditor
    {
        /// <summary>
        /// Determines if the editor has a dropdown
        /// </summary>
        /// <param name="context">Context object</param>
        /// <returns>DropDown</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Builds the drop down editor
        /// </summary>
        /// <param name="context">Context object</param>
        /// <param name="provider">Service provider</param>
        /// <param name="value">Value to pass to the editor</param>
        /// <returns>List box</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (System.Windows.Forms.ListBox ctrlLanguageType = new System.Windows.Forms.ListBox())
            {
                ctrlLanguageType.BorderStyle = BorderStyle.None;
                ctrlLanguageType.SelectionMode = System.Windows.Forms.SelectionMode.One;
  
                ctrlLanguageType.Sorted = true;

                // Only C# and VB.NET are offered as condition languages.
                ctrlLanguageType.Items.Add(ConditionLanguage.CSharp);
                ctrlLanguageType.Items.Add(ConditionLanguage.VbNet);

                EnforceRulePrincipal aRule = (EnforceRulePrincipal)context.Instance;
                // An unlisted language leaves nothing selected, and the editor then returns null
                // unless the user picks an item.
                ctrlLanguageType.SelectedIndex = ctrlLanguageType.Items.IndexOf(aRule.Language);

                //set the size of the drop-down to show all items
                int maxHeight = 15 * ctrlLanguageType.GetItemHeight(0);
                if (ctrlLanguageType.PreferredHeight < maxHeight)
                {
                    maxHeight = ctrlLanguageType.PreferredHeight;
                }
                ctrlLanguageType.Height = maxHeight;

                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                ctrlLanguageType.Tag = edSvc;
                // As with the object type editor, the handler is attached after the initial
                // selection so the drop-down stays open until the user chooses.
                ctrlLanguageType.SelectedIndexChanged += new System.EventHandler(listBox_SelectedIndexChanged);

                edSvc.DropDownControl(ctrlLanguageType);

                return ctrlLanguageType.SelectedItem;
            }
        }

        /// <summary>
        /// List box event handler to close the drop down
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event parameters</param>
        private static void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ((IWindowsFormsEditorService)((Control)sender).Tag).CloseDropDown();
        }
    }
}

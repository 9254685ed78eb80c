using System.Collections.Generic;
using DevExpress.XtraBars;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui.AddinForms
{
    /// <summary>
    /// The add-in's main form as AddinResult uses it: the popup menu of the result grid, its
    /// ignore items, and the ignore lists of the current result set.
    /// </summary>
    public partial class AddinResultForm
    {
        /// <summary>
        /// Get the popup menu with the commands for the selected results
        /// </summary>
        internal PopupMenu GetcmnuRun
        {
            get { return popupMenu1; }
        }

        /// <summary>
        /// For unignore selected rows from popup menu.
        /// </summary>
        public BarButtonItem UnignoredRows
        {
            get { return barUnignore; }
        }

        /// <summary>
        /// For edit ignored rules and Notes entries.
        /// </summary>
        public BarButtonItem EditIgnoredRule
        {
            get { return barIgnoreResult; }
        }

        /// <summary>
        /// The ignore item shows the image of its current command ("ignore_result" or "edit_result").
        /// </summary>
        public void RefreshIcons()
        {
            barIgnoreResult.Glyph = GuiHelper.GetImage(barIgnoreResult.Name);
            barIgnoreObjects.Glyph = GuiHelper.GetImage(GuiHelper.IGNORE_OBJECT);
            barUnignore.Glyph = GuiHelper.GetImage(GuiHelper.UNIGNORE_RESULT);
        }

        /// <summary>
        /// Takes the ignore lists stored with the current result set.
        /// </summary>
        public void BindIgnoredRulesFromXml()
        {
            KeyValueIgnoredRows = dc.CurrentResultset.KeyValueIgnoredRows;
            ObjectForIgnore = dc.CurrentResultset.ObjectForIgnore;
        }

        /// <summary>
        /// Shows the results of the rules run.
        /// </summary>
        public void RunRules(List<EnforceRulePrincipal> theRules)
        {
            addinResult1.RunRules(theRules);
        }
    }
}

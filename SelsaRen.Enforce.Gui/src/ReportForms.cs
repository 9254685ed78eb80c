/*
 * Two option dialogs shown before a results export. Each reads its choice from the stored options
 * in its constructor. Only when closed with OK does it write the choice back and save the options;
 * any other close leaves the stored options as they were. The XML form keeps one flag, and the
 * HTML form keeps a mode plus four result kinds.
 */
using System.ComponentModel;
using System.Windows.Forms;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Gui
{
    /// <summary>
    /// Asks which results the XML export holds: all, or the checked ones.
    /// </summary>
    public class XmlExportForm : EnforceForm
    {
        private readonly RadioButton rbAll, rbChecked;

        public XmlExportForm()
        {
            TableLayoutPanel table = DialogLayout.Create(this, "XML export", "Create");
            // Both buttons mirror one stored flag, so exactly one starts checked: false checks
            // All, true checks Checked.
            rbAll = table.AddRow("Export", new RadioButton { Text = "All results", Checked = !dc.Options.ResultExportSelectedXml.ConfigValue });
            rbChecked = table.AddRow("", new RadioButton { Text = "Checked results only", Checked = dc.Options.ResultExportSelectedXml.ConfigValue });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            // Only the second button is stored; choosing All is the flag's false value.
            dc.Options.ResultExportSelectedXml.ConfigValue = rbChecked.Checked;
            dc.SaveOptions();
        }
    }

    /// <summary>
    /// Asks which results the HTML report holds: all, the checked ones, or those of the chosen kinds.
    /// </summary>
    public class HtmlReportForm : EnforceForm
    {
        private readonly RadioButton rbAll, rbChecked, rbFilter;
        private readonly CheckBox chkFailed, chkPassed, chkIgnored, chkErrors;

        public HtmlReportForm()
        {
            HtmlOptions options = dc.Options.HtmlReport.ConfigValue;
            TableLayoutPanel table = DialogLayout.Create(this, "HTML report", "Create");
            // Three buttons come from two flags. FilterSelection wins; otherwise SelectionAll
            // picks All (true) or Checked (false). For example, FilterSelection false with
            // SelectionAll false checks Checked results only.
            rbAll = table.AddRow("Report", new RadioButton { Text = "All results", Checked = !options.FilterSelection && options.SelectionAll });
            rbChecked = table.AddRow("", new RadioButton { Text = "Checked results only", Checked = !options.FilterSelection && !options.SelectionAll });
            rbFilter = table.AddRow("", new RadioButton { Text = "Results of these kinds:", Checked = options.FilterSelection });
            chkFailed = table.AddRow("", new CheckBox { Text = "Failed", Checked = options.ResultFailed });
            chkPassed = table.AddRow("", new CheckBox { Text = "Passed", Checked = options.ResultPassed });
            chkIgnored = table.AddRow("", new CheckBox { Text = "Ignored", Checked = options.ResultIgnored });
            chkErrors = table.AddRow("", new CheckBox { Text = "Errors", Checked = options.ResultErrors });
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (DialogResult != DialogResult.OK)
                return;
            HtmlOptions options = dc.Options.HtmlReport.ConfigValue;
            // This is the reverse mapping: choosing Checked gives FilterSelection false and
            // SelectionAll false. The kind boxes are stored whatever mode is chosen.
            options.FilterSelection = rbFilter.Checked;
            options.SelectionAll = rbAll.Checked;
            options.ResultFailed = chkFailed.Checked;
            options.ResultPassed = chkPassed.Checked;
            options.ResultIgnored = chkIgnored.Checked;
            options.ResultErrors = chkErrors.Checked;
            dc.Options.HtmlReport.ConfigValue = options;
            dc.SaveOptions();
        }
    }
}

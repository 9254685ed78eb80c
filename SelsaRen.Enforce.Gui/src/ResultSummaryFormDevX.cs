/*
 * Fills a summary form for a Resultset of evaluated rules. When the form loads, a waiting scope
 * surrounds DataBind, which works through these steps in order: it sets the checkbox, counts and
 * labels the Pass/Fail/Error/Ignore results and severities, builds the charts, and adds the
 * category and object-type statistics groups. The four result counts are kept in fields behind
 * private properties, and zero means "not counted yet", so each Get*RulesCount scans the set at
 * most once per non-zero result. Every percentage divides by SummaryResultset.Count() and is
 * formatted to one decimal. The three CustomDrawSeriesPoint handlers add a "%" to each pie slice
 * label as it is drawn.
 */
using DevExpress.Utils;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows.Forms;
using System.Drawing;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Common.UI.Controls;
using DevExpress.XtraBars.Navigation;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;

namespace SelsaRen.Enforce.Gui
{
    #region Class ResultSummaryForm

    /// <summary>
    /// Dispaly static results after evalution pass
    /// </summary>
    public partial class ResultSummaryFormDevX : EnforceForm
    {
        /// <summary>
        /// Runs base.OnLoad first, so the Load event handlers fire before any data is bound. The
        /// using block disposes the WaitingOperation scope once DataBind returns or throws.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            using (new SelsaRen.Common.UI.WaitingOperation(this))
            {
                base.OnLoad(e);
                DataBind();
            }
        }

        /// <summary>
        /// Raised for every point each time the result pie is drawn. The label text comes from the
        /// event arguments and is never stored, so the "%" is added once per draw and does not pile
        /// up across redraws.
        /// </summary>
        private void resultPieChert_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
        {
            e.LabelText = e.LabelText + "%";
        }

        /// <summary>
        /// Same per-point label suffix as the result pie, applied to the severity pie's slices.
        /// </summary>
        private void severityPieChert_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
        {
            e.LabelText = e.LabelText + "%";
        }

        /// <summary>
        /// Same per-point label suffix, applied to the category pie's slices.
        /// </summary>
        private void categoryPieChert_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
        {
            e.LabelText = e.LabelText + "%";
        }

        #region Fields

        /// <summary>
        /// Set in DataBind from the current theme name. It stays at the default Color value until
        /// DataBind runs with a non-null result set.
        /// </summary>
        private Color pieTextColor;
        /// <summary>
        /// Set only by the constructor that takes a Resultset. When it is null, DataBind returns
        /// without touching any control.
        /// </summary>
        private SelsaRen.Enforce.Model.Resultset summaryResultset;
        /// <summary>
        /// Zero here means the matching Get*RulesCount has not found any items yet. A set with no
        /// matching items is scanned again on every call, and the result is still zero.
        /// </summary>
        private int m_passRulesCount = 0, m_ignoreRulesCount = 0, m_failRulesCount = 0, m_errorRulesCount = 0;
        /// <summary>
        /// Severity counters start at zero, in the same style as the result counters above.
        /// </summary>
        private int m_lowRulesCount=0, m_mediumRulesCount=0, m_highRulesCount=0;
        private List<string> alignColumn = new List<string>();
        private List<string> randomColorName = new List<string>();
        private List<string> processed_categories = new List<string>();
        private List<string> processed_object_types = new List<string>();
        private List<KeyValuePair<string, int>> processed_categories_count = new List<KeyValuePair<string, int>>();
        List<CategoryObjectTypeStatistics> category_statistics = new List<CategoryObjectTypeStatistics>();
        #endregion

        #region Designer fields

        /// <summary>
        /// Holds the designer-created components. The controls and layout items below are created
        /// and arranged by InitializeComponent; DataBind and the methods it calls write the text of
        /// the lbl*Result labels.
        /// </summary>
        private IContainer components;
        private LayoutWrapper layoutWrapper1;
        private LayoutControlGroup layoutControlGroup1;
        private LayoutWrapper layoutWrapper3;
        private LayoutControlGroup SourceLayoutWrapper;
        private LayoutWrapper layoutWrapper2;
        private LayoutControlGroup CategoryLayoutWrapper;
        private LayoutWrapper SeverityLayoutWrapper;
        private LayoutControlGroup layoutControlGroup2;
        private LayoutWrapper ResultLayoutWrapper;
        private LayoutControlGroup Root;
        private LayoutControlItem layoutControlItem1;
        private LayoutControlItem layoutControlItem2;
        private LayoutControlItem layoutControlItem3;
        private LayoutControlItem layoutControlItem4;
        private PictureEdit pbPass;
        private LayoutControlItem layoutControlItem8;
        private LabelControl lblFail;
        private PictureEdit pbFail;
        private AxChart axPieChartResult;
        private LabelControl lblPass;
        private LayoutControlItem layoutControlItem9;
        private EmptySpaceItem emptySpaceItem2;
        private LayoutControlItem layoutControlItem7;
        private LayoutControlItem layoutControlItem10;
        private LayoutControlItem layoutControlItem11;
        private EmptySpaceItem emptySpaceItem1;
        private LabelControl lblError;
        private LabelControl lblIgnore;
        private PictureEdit pbError;
        private PictureEdit pbIgnore;
        private LayoutControlItem layoutControlItem12;
        private LayoutControlItem layoutControlItem13;
        private LayoutControlItem layoutControlItem14;
        private LayoutControlItem layoutControlItem15;
        private EmptySpaceItem emptySpaceItem3;
        private EmptySpaceItem emptySpaceItem4;
        private LabelControl lblErrorResult;
        private LabelControl lblIgnoreResult;
        private LabelControl lblFailResult;
        private LabelControl lblPassResult;
        private LayoutControlItem layoutControlItem16;
        private LayoutControlItem layoutControlItem17;
        private LayoutControlItem layoutControlItem18;
        private LayoutControlItem layoutControlItem19;
        private LabelControl lblLow;
        private LabelControl lblMedium;
        private LabelControl lblHigh;
        private AxChart axChartSeverity;
        private LayoutControlItem layoutControlItem20;
        private LayoutControlItem lowControlItem;
        private LayoutControlItem mediumControlItem;
        private LayoutControlItem highControlItem;
        private LabelControl lblLowResult;
        private LabelControl lblMediumResult;
        private LabelControl lblHighResult;
        private PictureEdit pbLow;
        private PictureEdit pbMedium;
        private PictureEdit pbHigh;
        private LayoutControlItem lowPictureControlItem;
        private LayoutControlItem highPictureControlItem;
        private LayoutControlItem mediumPictureControlItem;
        private LayoutControlItem lblLowResultControlItem;
        private LayoutControlItem lblMediumResultControlItem;
        private LayoutControlItem lblHighResultControlItem;
        private EmptySpaceItem emptySpaceItem5;
        private EmptySpaceItem emptySpaceItem6;
        private EmptySpaceItem emptySpaceItem7;
        private AxChart axChartCategory;
        private LayoutControlItem layoutControlItem30;
        private LayoutWrapper layoutWrapper6;
        private LayoutControlGroup layoutControlGroup4;
        private LayoutControlItem layoutControlItem21;
        private LabelControl lblSource;
        private LabelControl lblDabase;
        private LabelControl lblServer;
        private LabelControl lblRulebase;
        private LayoutControlItem layoutControlItem31;
        private LayoutControlItem layoutControlItem32;
        private LayoutControlItem layoutControlItem33;
        private EmptySpaceItem emptySpaceItem10;
        private EmptySpaceItem emptySpaceItem11;
        private EmptySpaceItem emptySpaceItem12;
        private EmptySpaceItem emptySpaceItem13;
        private LayoutControlItem layoutControlItem34;
        private EmptySpaceItem emptySpaceItem8;
        private EmptySpaceItem emptySpaceItem14;
        private LabelControl lblSummary;
        private LabelControl lblImpactScore;
        private LabelControl lblResult;
        private LabelControl lblAttribution;
        private LabelControl lblDatabaseResult;
        private LabelControl lblServerResult;
        private LabelControl lblRulabseResult;
        private LayoutControlItem layoutControlItem35;
        private LayoutControlItem layoutControlItem36;
        private LayoutControlItem layoutControlItem37;
        private EmptySpaceItem emptySpaceItem17;
        private EmptySpaceItem emptySpaceItem15;
        private EmptySpaceItem emptySpaceItem16;
        private EmptySpaceItem emptySpaceItem18;
        private LayoutControlItem attributionControlItem;
        private LayoutControlItem layoutControlItem39;
        private LayoutControlItem layoutControlItem40;
        private EmptySpaceItem emptySpaceItem27;
        private EmptySpaceItem emptySpaceItem29;
        private EmptySpaceItem emptySpaceItem25;
        private EmptySpaceItem emptySpaceItem26;
        private LayoutControlItem layoutControlItem41;
        private EmptySpaceItem emptySpaceItem20;
        private EmptySpaceItem emptySpaceItem21;
        private EmptySpaceItem emptySpaceItem22;
        private EmptySpaceItem emptySpaceItem23;
        private EmptySpaceItem emptySpaceItem24;
        private LabelControl lblResultScore;
        private LabelControl lblAttributionResult;
        private LayoutControlItem attributionControlItemResult;
        private EmptySpaceItem emptySpaceItem28;
        private LayoutControlItem layoutControlItem43;
        private LabelControl lblImpactScoreResult;
        private LayoutControlItem layoutControlItem44;
        private EmptySpaceItem emptySpaceItem32;
        private EmptySpaceItem emptySpaceItem30;
        private EmptySpaceItem emptySpaceItem31;
        private EmptySpaceItem emptySpaceItem33;
        private EmptySpaceItem emptySpaceItem34;
        private EmptySpaceItem emptySpaceItem9;
        private LabelControl lblDurationResult;
        private LabelControl lblObjectProcessedResult;
        private LabelControl lblRuleProcessedResult;
        private LabelControl lblJob;
        private LabelControl lblObjectProcessed;
        private LabelControl lblRuleProcessed;
        private LabelControl lblDuration;
        private LayoutControlItem layoutControlItem45;
        private LayoutControlItem layoutControlItem46;
        private LayoutControlItem layoutControlItem47;
        private LayoutControlItem layoutControlItem48;
        private EmptySpaceItem emptySpaceItem37;
        private EmptySpaceItem emptySpaceItem35;
        private EmptySpaceItem emptySpaceItem38;
        private EmptySpaceItem emptySpaceItem36;
        private EmptySpaceItem emptySpaceItem39;
        private LayoutControlItem layoutControlItem49;
        private EmptySpaceItem emptySpaceItem40;
        private LayoutControlItem layoutControlItem50;
        private LayoutControlItem layoutControlItem51;
        private EmptySpaceItem emptySpaceItem42;
        private EmptySpaceItem emptySpaceItem43;
        private EmptySpaceItem emptySpaceItem41;
        private EmptySpaceItem emptySpaceItem19;
        private LabelControl lblRulebasePF;
        private PictureEdit pbRulebasePF;
        private LayoutControlItem layoutControlItem22;
        private LayoutControlItem layoutControlItem23;
        private EmptySpaceItem emptySpaceItem58;
        private EmptySpaceItem emptySpaceItem59;
        private LayoutWrapper layoutWrapper7;
        private CheckEdit chkShowFuture;
        private SimpleButton simpleButton1;
        private LayoutControlGroup layoutControlGroup5;
        private LayoutControlItem layoutControlItem42;
        private LayoutControlItem layoutControlItem53;
        private EmptySpaceItem emptySpaceItem44;
        private LayoutControlItem layoutControlItem38;
        private EmptySpaceItem emptySpaceItem45;
        private TabPane tabPane1;
        private TabNavigationPage tabNavigationPage1;
        private TabNavigationPage tabNavigationPage2;
        private LayoutWrapper layoutWrapper5;
        private LayoutControlGroup layoutControlGroup3;
        private LayoutControlGroup layoutControlGroupMy7;
        private LayoutControlGroup layoutControlGroupMy8;
        private LayoutControlGroup layoutControlGroupMy9;
        private LayoutControlGroup layoutControlGroupMy10;
        private LayoutControlGroup layoutControlGroupMy11;
        private LayoutControlGroup layoutControlGroupMy12;
        private EmptySpaceItem emptySpaceItem52;
        private EmptySpaceItem emptySpaceItem54;
        private EmptySpaceItem emptySpaceItem55;
        private EmptySpaceItem emptySpaceItem56;
        private EmptySpaceItem emptySpaceItem53;
        private TabNavigationPage tabNavigationPage3;
        private LayoutWrapper layoutWrapper8;
        private LabelControl lblBError;
        private LabelControl labelControl2;
        private LabelControl lblBIgnore;
        private LabelControl labelControl9;
        private LabelControl lblBPass;
        private LabelControl labelControl7;
        private LabelControl lblBFail;
        private LabelControl labelControl5;
        private LabelControl lblBTotal;
        private LabelControl labelControl3;
        private LayoutControlGroup layoutControlGroup6;
        private EmptySpaceItem emptySpaceItem60;
        private EmptySpaceItem emptySpaceItem62;
        private EmptySpaceItem emptySpaceItem67;
        private EmptySpaceItem emptySpaceItem68;
        private LayoutControlGroup layoutControlGroup8;
        private LayoutControlGroup layoutControlGroup15;
        private LayoutControlItem layoutControlItem27;
        private LayoutControlItem layoutControlItem28;
        private LayoutControlGroup layoutControlGroup9;
        private LayoutControlGroup layoutControlGroup16;
        private LayoutControlItem layoutControlItem29;
        private LayoutControlItem layoutControlItem52;
        private LayoutControlGroup layoutControlGroup10;
        private LayoutControlGroup layoutControlGroup17;
        private LayoutControlItem layoutControlItem54;
        private LayoutControlItem layoutControlItem55;
        private LayoutControlGroup layoutControlGroup12;
        private LayoutControlGroup layoutControlGroup18;
        private LayoutControlItem layoutControlItem56;
        private LayoutControlItem layoutControlItem57;
        private EmptySpaceItem emptySpaceItem70;
        private LayoutControlGroup layoutControlGroup11;
        private LayoutControlGroup layoutControlGroup13;
        private LayoutControlItem layoutControlItem58;
        private LayoutControlItem layoutControlItem59;
        private LayoutControlItem layoutControlItem5;
        private LayoutWrapper layoutWrapper4;
        private LayoutControlGroup layoutControlGroup19;
        private LayoutControlGroup layoutControlGroupMy4;
        private LayoutControlGroup layoutControlGroupMy6;
        private LayoutControlGroup layoutControlGroupMy5;
        private LayoutControlGroup layoutControlGroupMy3;
        private LayoutControlGroup layoutControlGroupMy2;
        private LayoutControlGroup layoutControlGroupMy1;
        private EmptySpaceItem emptySpaceItem46;
        private EmptySpaceItem emptySpaceItem47;
        private EmptySpaceItem emptySpaceItem51;
        private EmptySpaceItem emptySpaceItem48;
        private EmptySpaceItem emptySpaceItem49;
        private EmptySpaceItem emptySpaceItem61;
        private LayoutControlGroup layoutControlGroupMyCatTotalPercent;
        private EmptySpaceItem emptySpaceItem50;
        private LayoutControlGroup layoutControlGroupMyCatFailPercent;
        private EmptySpaceItem emptySpaceItem63;
        private EmptySpaceItem emptySpaceItem65;
        private LayoutControlGroup layoutControlGroupMyTypeTotalPercent;
        private EmptySpaceItem emptySpaceItem66;
        private LayoutControlGroup layoutControlGroupMyTypeFailPercent;
        private EmptySpaceItem emptySpaceItem57;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only access to the result set passed to the constructor. Every percentage method
        /// uses its Count() as the denominator.
        /// </summary>
        private SelsaRen.Enforce.Model.Resultset SummaryResultset
        {
            get
            {
                return summaryResultset;
            }
        }

        /// <summary>
        /// Plain accessor for the pass counter. GetPassRulesCount increments the counter through
        /// this property and treats zero as "not counted".
        /// </summary>
        private int PassRulesCount
        {
            get
            {
                return m_passRulesCount;
            }
            set
            {
                m_passRulesCount = value;
            }
        }

        /// <summary>
        /// Plain accessor for the fail counter, read and incremented by GetFailRulesCount and
        /// GetFailValuePercent.
        /// </summary>
        private int FailRulesCount
        {
            get
            {
                return m_failRulesCount;
            }
            set
            {
                m_failRulesCount = value;
            }
        }

        /// <summary>
        /// Plain accessor for the error counter, read and incremented by GetErrorRulesCount and
        /// GetErrorValuePercent.
        /// </summary>
        private int ErrorRulesCount
        {
            get
            {
                return m_errorRulesCount;
            }
            set
            {
                m_errorRulesCount = value;
            }
        }

        /// <summary>
        /// Plain accessor for the ignore counter, read and incremented by GetIgnoreRulesCount and
        /// GetIgnoreValuePercent.
        /// </summary>
        private int IgnoreRuleCount
        {
            get
            {
                return m_ignoreRulesCount;
            }
            set
            {
                m_ignoreRulesCount = value;
            }
        }

        #endregion

        #region Constructor and methodes

        /// <summary>
        /// Leaves summaryResultset null, so when the form loads, DataBind exits at its first check
        /// and every label keeps its designer text.
        /// </summary>
        public ResultSummaryFormDevX()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the controls first, then stores the result set. The data is not read until OnLoad
        /// calls DataBind.
        /// </summary>
        public ResultSummaryFormDevX(Resultset results)
        {
            InitializeComponent();
            this.summaryResultset = results;
        }

        /// <summary>
        /// The order of steps matters: the result labels call their Get*Percent methods, and those
        /// fill the counters that the pie chart comes after. Each statistics pass is followed right
        /// away by the call that fills its own set of eight layout groups. AlignPosition runs last,
        /// after every control has been added.
        /// </summary>
        private void DataBind()
        {
            if (this.SummaryResultset == null)
                return;

            // Compares the exact theme name string. Any other theme, including one that differs
            // only in case, gets black pie text.
            pieTextColor = dc.Options.Theme == "Visual Studio 2013 Dark" ? Color.Beige : Color.Black;

            // Syncs the checkbox with the stored option before any statistics are computed.
            ShowSummary();
            #region Category
            ReturnProcessedCategores(); // 1. This part of code collecting count of processed categories
            ReturnProcessedObjectTypes();// 2. This part of code collecting count of processed object types
            ReturnFailedCategoryCount(); // 3. This part of code collecting count of failed Category
            


            // Each Get*Percent counts its result first and then formats it. For example, 3 passing
            // items out of 8 give 37.5, so the label shows "37.5%".
            lblPassResult.Text = GetPassValuePercent() + "%";
            lblFailResult.Text = GetFailValuePercent() + "%";
            lblErrorResult.Text = GetErrorValuePercent() + "%";
            lblIgnoreResult.Text = GetIgnoreValuePercent() + "%";
          
            // Runs after the four percentages, so the pass, fail, error and ignore counters are
            // already filled when the chart is built.
            ResultPieChart();
            #endregion
            #region Severity
            // Severity results, high, medium, low.
            lblHighResult.Text = GetHighViolationPercent() + "%";
            // Follows the same label pattern as the high-severity line before it: a percentage
            // string with "%" appended.
            lblMediumResult.Text = GetMediumViolationPercent() + "%";
            lblLowResult.Text = GetLowViolationPercent() + "%";
            // Called after the three severity labels are set.
            ViolationBySeverityPieChart();
            // Fills the category group before the static labels and the statistics passes.
            DynamicalyAddingControlsInCategoryGroup();
            SetStaticLabels();
            // This first statistics pass works by "Category", and its output goes into the first
            // set of groups (My1–My6 plus the category total and fail percent groups).
            SetCategoryStatistics("Category");
            DynamicalyAddingControlsInCategoryStatistics(layoutControlGroupMy1, layoutControlGroupMy2, layoutControlGroupMy3, layoutControlGroupMy4, layoutControlGroupMy5, layoutControlGroupMy6, layoutControlGroupMyCatTotalPercent, layoutControlGroupMyCatFailPercent);
            // This second pass works by "Type", and the call that follows fills a separate set of
            // groups (My7–My12 plus the type total and fail percent groups). Keep each pass
            // directly followed by its own fill call.
            SetCategoryStatistics("Type");
            DynamicalyAddingControlsInCategoryStatistics(layoutControlGroupMy7, layoutControlGroupMy8, layoutControlGroupMy9, layoutControlGroupMy10, layoutControlGroupMy11, layoutControlGroupMy12, layoutControlGroupMyTypeTotalPercent, layoutControlGroupMyTypeFailPercent);
            SetStaticResultLabels();
            #endregion

            // Runs after every dynamic control exists, so positioning covers all of them.
            AlignPosition();
        }

        private void ShowSummary()
        {
            // Copies the ConfigValue of the ShowResultSummary option into the checkbox. Nothing in
            // this method writes the value back.
            chkShowFuture.Checked = dc.Options.ShowResultSummary.ConfigValue;
        }

        #region Point one: Calculate percentages - Pass/Fail/Ignore/Error

        /// <summary>
        /// Counts first, then divides in floating point because of the double cast. An empty set
        /// does not throw: 0/0 gives NaN. One pass in 3 items gives 33.333…, shown as "33.3".
        /// </summary>
        private string GetPassValuePercent()
        {
            GetPassRulesCount();
            double percentTotal = ((double)PassRulesCount / SummaryResultset.Count()) * 100;
            return String.Format("{0:F1}", percentTotal);
        }

        /// <summary>
        /// Matches on the text of EvalResult, so the name must be exactly "Pass", with the same
        /// case. Because the scan is skipped once the count is non-zero, a second call does not
        /// double the count.
        /// </summary>
        private void GetPassRulesCount()
        {
            if (PassRulesCount == 0)
            {
                foreach (ResultsetItem item in this.SummaryResultset)
                {
                    if (item.EvalResult.ToString() == "Pass")
                        PassRulesCount++;
                }
            }

        }

        /// <summary>
        /// Same calculation as the pass percentage, using the fail counter. For example, 2 failures
        /// in 8 items give "25.0".
        /// </summary>
        private string GetFailValuePercent()
        {
            GetFailRulesCount();
            double percentTotal = ((double)FailRulesCount / SummaryResultset.Count()) * 100;
            return String.Format("{0:F1}", percentTotal);
        }

        /// <summary>
        /// Counts items whose EvalResult text is exactly "Fail". It scans only while the counter is
        /// still zero.
        /// </summary>
        private void GetFailRulesCount()
        {
            if (FailRulesCount == 0)
            {
                foreach (ResultsetItem item in this.SummaryResultset)
                {
                    if (item.EvalResult.ToString() == "Fail")
                        FailRulesCount++;
                }
            }
        }

        /// <summary>
        /// Same calculation, using the error counter. The result is rounded to one decimal by the
        /// F1 format, which follows the current culture's decimal separator.
        /// </summary>
        private string GetErrorValuePercent()
        {
            GetErrorRulesCount();
            double percentTotal = ((double)ErrorRulesCount / SummaryResultset.Count()) * 100;
            return String.Format("{0:F1}", percentTotal);
        }

        /// <summary>
        /// Counts items whose EvalResult text is exactly "Error". It scans only while the counter
        /// is still zero.
        /// </summary>
        private void GetErrorRulesCount()
        {
            if (ErrorRulesCount == 0)
            {
                foreach (ResultsetItem item in this.SummaryResultset)
                {
                    if (item.EvalResult.ToString() == "Error")
                        ErrorRulesCount++;
                }
            }
        }

        /// <summary>
        /// Same calculation, using the ignore counter. The four percentages can add up to less than
        /// 100 when some items have other EvalResult values.
        /// </summary>
        private string GetIgnoreValuePercent()
        {
            GetIgnoreRulesCount();
            double percentTotal = ((double)IgnoreRuleCount / SummaryResultset.Count()) * 100;
            return String.Format("{0:F1}", percentTotal);
        }

        /// <summary>
        /// Counts items whose EvalResult text is exactly "Ignore". It scans only while the counter
        /// is still zero.
        /// </summary>
        private void GetIgnoreRulesCount()
        {
            if (IgnoreRuleCount == 0)
            {
                foreach (ResultsetItem item in this.SummaryResultset)
                {
                    if (item.EvalResult.ToString() == "Ignore")
                        IgnoreRuleCount++;
                }
            }
        }

        /// <summary>
        /// Calculate percentage severity value
        /// </summary>
        /// <param name="valuePercent"></param>
        /// <returns></returns>
        private string ReturnPercent(string valuePercent)
        {
            // Parses the incoming count text with double.Parse, which uses the current culture and
            // throws on non-numeric text, then turns it into a percentage of the whole set. For
            // example, "5" with 20 items gives "25.0".
            return String.Format("{0:F1}", (double.Parse(valuePercent) / SummaryResultset.Count()) * 100);
        }

        #endregion

        #region Point two: Crate a chart
        /// <summary>
        /// Title of chart, title properties
        /// </summary>
        /// <param name="titleText"></param>
        /// <returns></returns>
        private ChartTitle ChartTitles(string titleText)
        {
            // Builds a new title object on every call, so each chart gets its own instance.
            ChartTitle title = new ChartTitle();
            title.Text = titleText;
            // Near alignment with top docking places the title at the leading edge of the chart's
            // top.
            title.Alignment = StringAlignment.Near;
            title.Dock = ChartTitleDockStyle.Top;
            title.Visibility = DevExpress.Utils.DefaultBoolean.True;
            // Takes its color from the total label, so the chart titles match the label text
            // color.
            title.TextColor = lblBTotal.ForeColor;
            // The bold 11.25pt Tahoma font is created on each call and assigned to the title.
            title.Font = new Font("Tahoma", 11.25f, FontStyle.Bold);
            return title;
        }
        #endregion
        #endregion
    }
    #endregion
}

/*
 * Builds the three pie charts on the result summary form (overall results, failed rules by
 * severity, failed rules by category) and fills the run summary labels. Each chart method clears
 * its series and builds one pie series whose points are percentages of a count. It either adds
 * slices with matching colours or legend rows, or shows an empty-chart message, hides the title
 * and, for the first two charts, collapses the related layout items. Severity counts are cached
 * lazily in the m_*RulesCount fields. Category data passes through shared lists:
 * ReturnProcessedCategores fills processed_categories, ReturnFailedCategoryCount turns it into
 * processed_categories_count, and DynamicalyAddingControlsInCategoryGroup reads that, so they must
 * run in that order. SetStaticLabels reads the server, database, project, options and result set
 * from dc and lets abort information override the pass/fail text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI;
using SelsaRen.Common.UI.Controls;
using SelsaRen.Enforce.Gui.Utils;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlServer;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevX = DevExpress.XtraEditors;
using DevXControl = DevExpress.XtraEditors.Controls;
using LayoutVisibility = DevExpress.XtraLayout.Utils.LayoutVisibility;
using InsertType = DevExpress.XtraLayout.Utils.InsertType;
using SelsaRen.Enforce.Gui.Properties;

namespace SelsaRen.Enforce.Gui
{
    public partial class ResultSummaryFormDevX : EnforceForm
    {
        #region Methods
        /// <summary>
        /// Generate chart with results
        /// </summary>
        private void ResultPieChart()
        {
            // Clearing first means a repeat call does not stack a second series on the chart,
            // though titles are only appended here, never cleared.
            axPieChartResult.Series.Clear();
            ChartTitle chartTitle1 = ChartTitles("Results");
            // The series always gets added to the chart, but it only gets points in the non-empty
            // branch; left pointless, it is what makes the chart display its EmptyChartText.
            Series series1 = new Series("Resultset", ViewType.Pie);
            // {A} is the point argument ("Pass", "Fail" and so on) and {V} its value, which is
            // already a percentage, so a point of 37.5 shows as "Fail: 37.5%".
            series1.ToolTipPointPattern = "{A}: {V}%";

            // Colour entries are appended in step with the points below, so the n-th slice takes
            // the n-th colour; skipping a zero count skips both, which keeps them aligned.
            Palette palette1 = new Palette("MyPalette");
            ((PieSeriesLabel)series1.Label).Position = PieSeriesLabelPosition.TwoColumns;
            series1.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;

            // With all four counts zero there is nothing to chart and no base for percentages, so
            // the empty-chart path runs instead.
            if ((PassRulesCount + FailRulesCount + ErrorRulesCount + IgnoreRuleCount) != 0)
            {
                // Each slice is added only for a nonzero count, so no zero-width slice or unused
                // colour appears.
                if (PassRulesCount != 0)
                {
                    series1.Points.Add(new SeriesPoint("Pass", new double[] { Double.Parse(GetPassValuePercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(155, 187, 89)));
                }
                if (FailRulesCount != 0)
                {
                    series1.Points.Add(new SeriesPoint("Fail", new double[] { Double.Parse(GetFailValuePercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(192, 80, 77)));
                }
                if (ErrorRulesCount != 0)
                {
                    series1.Points.Add(new SeriesPoint("Error", new double[] { Double.Parse(GetErrorValuePercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(217, 150, 148)));
                }
                if (IgnoreRuleCount != 0)
                {
                    series1.Points.Add(new SeriesPoint("Ignore", new double[] { Double.Parse(GetIgnoreValuePercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(127, 127, 127)));
                }
            }
            else
            {
                // The message colour borrows lblBTotal's ForeColor so it matches the surrounding
                // text, and the title is hidden so only the message remains.
                EmptyChartText emptyChartTextResult = axPieChartResult.EmptyChartText;
                emptyChartTextResult.Text = "There is no relevant data to represent in results chart";
                emptyChartTextResult.TextColor = lblBTotal.ForeColor;
                chartTitle1.Visibility = DevExpress.Utils.DefaultBoolean.False;

                this.HideResultElementsVisibility(); 
            }
            // The palette is registered under a fixed name and then selected by that name, which
            // is how palette1 becomes the chart's active colour set.
            axPieChartResult.PaletteRepository.Add("MyPalette", palette1);
            axPieChartResult.PaletteName = "MyPalette";

            axPieChartResult.Series.Add(series1);
            axPieChartResult.Titles.AddRange(new ChartTitle[] {
                chartTitle1});
        }

        /// <summary>
        /// Hide result legend parametars if chart is empty
        /// </summary>
        private void HideResultElementsVisibility()
        {
            // Setting LayoutVisibility.Never on these twelve items removes them from the layout,
            // so the legend area collapses when the chart is empty.
            layoutControlItem8.Visibility = LayoutVisibility.Never;

            layoutControlItem10.Visibility = LayoutVisibility.Never;
            layoutControlItem12.Visibility = LayoutVisibility.Never;
            layoutControlItem13.Visibility = LayoutVisibility.Never;
            layoutControlItem9.Visibility = LayoutVisibility.Never;
            layoutControlItem11.Visibility = LayoutVisibility.Never;

            layoutControlItem14.Visibility = LayoutVisibility.Never;
            layoutControlItem15.Visibility = LayoutVisibility.Never;
            layoutControlItem16.Visibility = LayoutVisibility.Never;
            layoutControlItem17.Visibility = LayoutVisibility.Never;

            layoutControlItem18.Visibility = LayoutVisibility.Never;
            layoutControlItem19.Visibility = LayoutVisibility.Never;
        }
        #region Violation by severity chart helpers

        /// <summary>
        /// Get low violation count
        /// </summary>
        /// <returns>Number of low violations in project</returns>
        private int GetLowViolationCount()
        {
            // Lazy cache: a nonzero count is stored in m_lowRulesCount and returned later without
            // rescanning. A count of zero cannot be told apart from "not yet counted", so it
            // rescans on every call.
            if (m_lowRulesCount==0)
            {
                foreach (ResultsetItem item in SummaryResultset)
                {
                    // Only items whose severity name is exactly "Low" and whose result prints as
                    // "Fail" are counted; == on strings is ordinal and case-sensitive.
                    if (item.Severity.Name == "Low")
                    {
                        if (item.EvalResult.ToString() == "Fail")
                        {
                            m_lowRulesCount ++;
                        }
                    }
                }
            }
            return m_lowRulesCount;
        }

        /// <summary>
        /// Get low violation count in percents 
        /// </summary>
        /// <returns>Low violation percent</returns>
        private string GetLowViolationPercent()
        {
            // The base is failed rules, not all rules: 3 low of 12 failed gives 25.0. With
            // FailRulesCount 0 the double division gives NaN instead of throwing.
            double lowValuePercent = (((double)(GetLowViolationCount()) / (double)(FailRulesCount)) * 100);
            return string.Format("{0:F1}", lowValuePercent);
        }

        /// <summary>
        /// Used for count and percent for low violations
        /// </summary>
        /// <returns>Low violation number and percent</returns>
        private string LowViolation()
        {
            // Pairs the count with its percentage, e.g. 3 and "25.0" become "3/25.0%".
            return string.Format("{0}/{1}%", GetLowViolationCount().ToString(), GetLowViolationPercent());
        }


        /// <summary>
        /// Get medium violation count
        /// </summary>
        /// <returns>Medium violation nuber</returns>
        private int GetMediumViolationCount()
        {
            // Same lazy cache as the low count: zero is recounted on each call, a nonzero value is
            // reused.
            if (m_mediumRulesCount==0)
            {
                foreach (ResultsetItem item in SummaryResultset)
                {
                    if (item.Severity.Name == "Medium")
                    {
                        if (item.EvalResult.ToString() == "Fail")
                        {
                            m_mediumRulesCount ++;
                        }
                    }
                }
            }
            return m_mediumRulesCount;
        }

        /// <summary>
        /// Get medium violation count in percents 
        /// </summary>
        /// <returns>Medium violation percent</returns>
        private string GetMediumViolationPercent()
        {
            // Same base as the other severity shares, so the three add to 100 only if every failed
            // item is High, Medium or Low.
            double mediumValuePercent = (((double)(GetMediumViolationCount()) / (double)(FailRulesCount)) * 100);
            return string.Format("{0:F1}", mediumValuePercent);
        }

        /// <summary>
        /// Get high violation count
        /// </summary>
        /// <returns>High violation count</returns>
        private int GetHighViolationCount()
        {
            // Same lazy counting for "High"; the cached field is what ViolationBySeverityPieChart
            // reads through this method.
            if (m_highRulesCount == 0)
            {
                foreach (ResultsetItem item in SummaryResultset)
                {
                    if (item.Severity.Name == "High")
                    {
                        if (item.EvalResult.ToString() == "Fail")
                        {
                            m_highRulesCount++;
                        }
                    }
                }
            }
            return m_highRulesCount;
        }

        /// <summary>
        /// Get high violation count in percents 
        /// </summary>
        /// <returns>High violation percent</returns>
        private string GetHighViolationPercent()
        {
            // E.g. 2 high of 8 failed gives 25.0.
            double highValuePercent = (((double)(GetHighViolationCount()) / (double)(FailRulesCount)) * 100);
            return string.Format("{0:F1}", highValuePercent);
        }
        
        /// <summary>
        /// Generate chart with severity violations
        /// </summary>
        private void ViolationBySeverityPieChart()
        {
            axChartSeverity.Series.Clear();
            ChartTitle chartTitle1 = ChartTitles("Violations by severity");
            Series series1 = new Series("Resultset", ViewType.Pie);
            series1.ToolTipPointPattern = "{A}: {V}%";

            Palette palette1 = new Palette("MyPalette1");
            ((PieSeriesLabel)series1.Label).Position = PieSeriesLabelPosition.TwoColumns;
            series1.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;

            // Guarding on FailRulesCount means the percentage helpers below never divide by zero.
            if (FailRulesCount > 0)
            {
                // High, Medium, Low is both the slice order and the colour order; items with any
                // other severity name are not counted, so slices may total under 100.
                if (GetHighViolationCount() != 0)
                {
                    // The helper formats with one decimal in the current culture and Double.Parse
                    // reads it back in the same culture, so 2 of 8 becomes "25.0" and then 25.0.
                    series1.Points.Add(new SeriesPoint("High", new double[] { Double.Parse(GetHighViolationPercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(255, 70, 60)));
                }
                if (GetMediumViolationCount() != 0)
                {
                    series1.Points.Add(new SeriesPoint("Medium", new double[] { Double.Parse(GetMediumViolationPercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(254, 219, 77)));
                }
                if (GetLowViolationCount() != 0)
                {
                    series1.Points.Add(new SeriesPoint("Low", new double[] { Double.Parse(GetLowViolationPercent()) }));
                    palette1.Add(new PaletteEntry(Color.FromArgb(63, 177, 232)));
                }
            }
            else
            {
                EmptyChartText emptyChartTextResult = axChartSeverity.EmptyChartText;
                emptyChartTextResult.Text = "There is no relevant data to represent in violations by severity chart";
                emptyChartTextResult.TextColor = lblBTotal.ForeColor;
                chartTitle1.Visibility = DevExpress.Utils.DefaultBoolean.False;

                this.HideSeverityInfoVisibility();
            }
            // A name distinct from the results chart's "MyPalette" keeps the two colour sets
            // separate.
            axChartSeverity.PaletteRepository.Add("MyPalette1", palette1);
            axChartSeverity.PaletteName = "MyPalette1";

            axChartSeverity.Series.Add(series1);
            axChartSeverity.Titles.AddRange(new ChartTitle[] {
                chartTitle1});
        }

        /// <summary>
        /// Hide violation by severity legend if chart is empty
        /// </summary>
        private void HideSeverityInfoVisibility()
        {
            // Hides the nine severity legend items (one item, picture and result label per level)
            // when the chart is empty.
            highControlItem.Visibility = LayoutVisibility.Never;
            mediumControlItem.Visibility = LayoutVisibility.Never;
            lowControlItem.Visibility = LayoutVisibility.Never;

            highPictureControlItem.Visibility = LayoutVisibility.Never;
            mediumPictureControlItem.Visibility = LayoutVisibility.Never;
            lowPictureControlItem.Visibility = LayoutVisibility.Never;

            lblHighResultControlItem.Visibility = LayoutVisibility.Never;
            lblMediumResultControlItem.Visibility = LayoutVisibility.Never;
            lblLowResultControlItem.Visibility = LayoutVisibility.Never;

        }
        #endregion


        #region Violation by category chart helpers

        /// <summary>
        /// Check object lists and unduplicated add them in list
        /// </summary>
        private void ReturnProcessedCategores()
        {
            // The linear Contains check keeps each category name once, whatever the number of
            // items.
            foreach (var item in SummaryResultset)
            {
                if (!processed_categories.Contains(item.Category.Name))
                {
                    processed_categories.Add(item.Category.Name);
                }
            }
            // The default string comparer sorts alphabetically; ReturnFailedCategoryCount walks
            // the categories in this order.
            processed_categories.Sort();
        }

        /// <summary>
        /// Check object lists and unduplicated add them in list
        /// </summary>
        private void ReturnProcessedObjectTypes()
        {
            // Same deduplication as for categories, keyed on the object type's name.
            foreach (var item in SummaryResultset)
            {
                if (!processed_object_types.Contains(item.ObjectType.Name))
                {
                    processed_object_types.Add(item.ObjectType.Name);
                }
            }
            processed_object_types.Sort();
        }

        /// <summary>
        /// Calculate and return failed cateogory, and count of failed
        /// </summary>
        /// <returns>Failed category list</returns>
        private List<KeyValuePair<string, int>> ReturnFailedCategoryCount()
        {
            // The counter is reset after each category, so each pair carries only that category's
            // failures; categories without failures still get a pair with 0.
            int lCategoryFailCount = 0;
            foreach (string category in processed_categories)
            {
                foreach (var item in SummaryResultset)
                {
                    if (category == item.Category.Name)
                    {
                        if (item.EvalResult.ToString() == "Fail")
                        {
                            lCategoryFailCount++;
                        }
                    }
                }
                // Pairs accumulate in the shared processed_categories_count field, which
                // DynamicalyAddingControlsInCategoryGroup reads later; this method does not clear
                // it first.
                processed_categories_count.Add(new KeyValuePair<string, int>(category, lCategoryFailCount));
                lCategoryFailCount = 0;
            }
            // Sorting by Key through Compare puts the chart slices and legend rows in alphabetical
            // order.
            processed_categories_count.Sort(Compare);

            return processed_categories_count;
        }
        private static int Compare(KeyValuePair<string, int> a, KeyValuePair<string, int> b)
        {
            // Only the key is compared, using string.CompareTo, which is culture-sensitive; the
            // counts play no part in the order.
            return a.Key.CompareTo(b.Key);
        }

        /// <summary>
        /// Return category failed violations in percents
        /// </summary>
        /// <param name="categoryCount">Category failed violation count</param>
        /// <returns>Category failed violations in percent</returns>
        private string GetCategoryViolationPercent(int categoryCount)
        {
            // Same base as the severity shares: 4 of 16 failed gives "25.0".
            double categoryViolationPercent = (((double)(categoryCount)/ (double)(FailRulesCount)) * 100);
            return string.Format("{0:F1}", categoryViolationPercent);
        }

        /// <summary>
        /// Generate chart with category violations
        /// </summary>
        private void DynamicalyAddingControlsInCategoryGroup()
        {
            axChartCategory.Series.Clear();
            ChartTitle chartTitle1 = ChartTitles("Violations by category");
            Series series1 = new Series("Resultset", ViewType.Pie);
            series1.ToolTipPointPattern = "{A}: {V}%";
            ((PieSeriesLabel)series1.Label).Position = PieSeriesLabelPosition.TwoColumns;
            series1.Label.ResolveOverlappingMode = ResolveOverlappingMode.Default;

            // The colours come from the chart's existing palette named "AxChartPalette"; the
            // swatch of the n-th charted category takes entry n mod 10.
            Palette paletteCategory = axChartCategory.PaletteRepository["AxChartPalette"];
            int colorIndex = 0;
            // Each legend row is built inside layoutControlGroup4.
            LayoutControlGroup layoutControlGroupCategory = layoutControlGroup4;
            
            #region  Add elements in chart and legend
            if (FailRulesCount > 0)
            {
                foreach (var category in processed_categories_count)
                {
                    // Categories with zero failures get neither a slice nor a legend row, so
                    // colorIndex counts only charted categories.
                    if (category.Value != 0)
                    {
                        // The index wraps after ten, so the 11th charted category reuses entry 0
                        // and only indices 0 to 9 are read.
                        if (colorIndex == 10)
                        {
                            colorIndex = 0;
                        }

                        // Parsing the formatted percentage gives the slice the same one-decimal
                        // value that the legend label shows.
                        series1.Points.Add(new SeriesPoint(category.Key, new double[] { Double.Parse(GetCategoryViolationPercent(category.Value)) }));

                        // AddItem appends a new item to the group; the rest of the row is placed
                        // to the right of this item.
                        DevExpress.XtraLayout.LayoutControlItem swatchItem = layoutControlGroupCategory.AddItem();
                        PictureEdit swatch = new PictureEdit()
                        {
                                Cursor = Cursors.Default,
                                Properties = { Appearance = {BackColor = Color.Transparent} },
                                Size = new Size(24,20),
                                BorderStyle = DevXControl.BorderStyles.NoBorder,
                                StyleController = SeverityLayoutWrapper,
                        };
                        // A single-space NullText keeps the empty editor blank, so the swatch
                        // shows only its BackColor.
                        swatch.Properties.NullText = " ";
                        swatch.Properties.SizeMode = DevXControl.PictureSizeMode.Clip;

                        swatch.BackColor = paletteCategory[colorIndex].Color;
                        swatch.Properties.AllowFocused = false;
                        // The size is copied from pbHigh, but the minimum and maximum that follow
                        // pin the swatch to 24x20.
                        swatch.Size = pbHigh.Size;
                        swatch.MaximumSize = new System.Drawing.Size(24, 20);
                        swatch.MinimumSize = new System.Drawing.Size(24, 20);
                        // Assigning an empty strip replaces the editor's built-in picture menu, so
                        // a right-click offers nothing.
                        swatch.Properties.ContextMenuStrip = new ContextMenuStrip();
                        swatchItem.Control = swatch;

                        DevExpress.XtraLayout.LayoutControlItem nameItem = new DevExpress.XtraLayout.LayoutControlItem(layoutControlGroupCategory);
                        LabelControl lblCategoryName = new DevExpress.XtraEditors.LabelControl()
                        {
                            Text = category.Key,
                            Padding = new Padding(4, 4, 2, 2)
                        };
                        nameItem.Control = lblCategoryName;

                        // The row is laid out as swatch, name, gap, percent, each item moved to
                        // the right of the one before.
                        nameItem.Move(swatchItem, InsertType.Right);

                        EmptySpaceItem spacerItem = new EmptySpaceItem(layoutControlGroupCategory);
                        spacerItem.Move(nameItem, InsertType.Right);
                        // Every spacer created here gets this same name.
                        spacerItem.Name = "emptySpaceItem5";
                        spacerItem.Size = new System.Drawing.Size(59, 24);

                        DevExpress.XtraLayout.LayoutControlItem percentItem = new DevExpress.XtraLayout.LayoutControlItem(layoutControlGroupCategory);
                        LabelControl lblCategoryPercent = new DevExpress.XtraEditors.LabelControl()
                        {
                            Text = GetCategoryViolationPercent(category.Value) + "%",
                        };
                        percentItem.Control = lblCategoryPercent;

                        percentItem.Move(spacerItem, InsertType.Right);

                        // The caption is hidden so the item shows only the colour swatch.
                        swatchItem.TextVisible = false;
                        // The index moves on only for charted categories, keeping each swatch in
                        // step with its slice.
                        colorIndex++;
                    }
                }
            }
            else
            {
                // Unlike the other two charts, this empty path hides no layout items.
                EmptyChartText emptyChartTextCategory = axChartCategory.EmptyChartText;
                emptyChartTextCategory.Text = "There is no relevant data to represent in violations by category chart";
                emptyChartTextCategory.TextColor = lblBTotal.ForeColor;
                chartTitle1.Visibility = DevExpress.Utils.DefaultBoolean.False;
            }
            #endregion
            axChartCategory.Series.Add(series1);
            axChartCategory.Titles.AddRange(new ChartTitle[] {
            chartTitle1});
        }
        #endregion

        /// <summary>
        /// Set static labels
        /// </summary>
        private void SetStaticLabels()
        {
            #region Result tab string according to score

            // Selected[0] is used throughout, so the summary describes only the first selected
            // database.
            lblServerResult.Text = "["+dc.Server.Name+"]";
            lblDatabaseResult.Text = "["+dc.Server.Databases.Selected[0].Name+"]";
            // Drops everything from the last dot on, e.g. "Core.rules" becomes "Core". A name
            // without a dot is shown whole.
            lblRulabseResult.Text = dc.Project.ProjectName.LastIndexOf(".") < 0 ? dc.Project.ProjectName : dc.Project.ProjectName.Substring(0, dc.Project.ProjectName.LastIndexOf("."));
            // The run result for that database is computed over all results; its text drives the
            // icon and may be overridden by the abort branch.
            lblResultScore.Text = SummaryResultset.GetRunResultByDatabase(dc.Server.Databases.Selected[0].Name, SummaryResultset.GetAllResults()).ToString();
            // The icon is chosen here, before the abort override, so an aborted run keeps the icon
            // this comparison picked.
            pbRulebasePF.EditValue = lblResultScore.Text.Equals("Pass") ? Icons.ThumbsUp.Medium(BackColorType.Light) : Icons.ThumbsDown.Medium(BackColorType.Light);

            // N0 adds group separators and no decimals, e.g. 12345.6 becomes "12,346" under a
            // culture using comma grouping.
            lblImpactScoreResult.Text = SummaryResultset.ImpactScore.ToString("N0");

            DatabaseRunInfo runInfo = null;
            // Run info may be absent for the database. In that case runInfo stays null and the
            // abort section is skipped.
            if(SummaryResultset.RunInfoNamed.ContainsKey(dc.Server.Databases.Selected[0].Name))
            {
                // A cast is needed because RunInfoNamed entries are read as the run info base
                // type.
                runInfo = (DatabaseRunInfo)SummaryResultset.RunInfoNamed[dc.Server.Databases.Selected[0].Name];
            }

            lblRuleProcessedResult.Text = dc.ActiveRules.Count.ToString("N0");
            lblObjectProcessedResult.Text = SummaryResultset.Count.ToString("N0");
            // The elapsed value is treated as ticks of 100 ns: 25,000,000 ticks give 2.5 s, shown
            // as "2.5 seconds".
            lblDurationResult.Text = string.Format("{0:f1} seconds", TimeSpan.FromTicks((long)SummaryResultset.GetTimeElapsed()).TotalSeconds);

            // The check is strictly greater than, so an impact score equal to the threshold does
            // not reveal the attribution rows.
            if (SummaryResultset.ImpactScore > dc.Options.FailThreshold.ConfigValue)
            {

                lblAttributionResult.Text = "Impact score is higher than "+dc.Options.FailThreshold.ConfigValue.ToString("N0");
                attributionControlItem.Visibility = LayoutVisibility.Always;
                attributionControlItemResult.Visibility = LayoutVisibility.Always;
            }

            // This runs after the threshold block, so an abort replaces the threshold message and
            // the shown result text.
            if(null != runInfo && runInfo.Suspended)
            {
                lblResultScore.Text = "Abort";
                lblAttribution.Text = "Abort reason";

                attributionControlItem.Visibility = LayoutVisibility.Always;
                attributionControlItemResult.Visibility = LayoutVisibility.Always;

                // The default case shares the Impact branch, so any reason not listed shows the
                // impact message; each message embeds the matching option value.
                switch (runInfo.SuspendReason)
                {
                    case RunInfoBase.SuspendReasonTypes.Errors:
                        lblAttributionResult.Text = string.Format(GuiStrings.SuspendedReasonMaxErrorsReached, dc.Options.ErrorCount.ConfigValue);
                        break;
                    case RunInfoBase.SuspendReasonTypes.Impact:
                    default:
                        lblAttributionResult.Text = string.Format(GuiStrings.SuspendedReasonMaxImpactReached, dc.Options.ImpactCount.ConfigValue);
                        break;
                    case RunInfoBase.SuspendReasonTypes.Violations:
                        lblAttributionResult.Text = string.Format(GuiStrings.SuspendedReasonMaxViolationsReached, dc.Options.ViolationCount.ConfigValue);
                        break;
                }
            }

            #endregion

            // The final score text, after any Abort override, is copied to the second result
            // label.
            lblRulebasePF.Text = lblResultScore.Text;
        }
        #endregion
    }
}

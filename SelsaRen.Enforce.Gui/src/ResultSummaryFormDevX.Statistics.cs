/*
 * Builds the statistics tables of a result summary form from string rows. SetCategoryStatistics
 * puts a header row of column titles into category_statistics, then adds one row per processed
 * category or object type, counting the items in SummaryResultset whose result text matches.
 * DynamicalyAddingControlsInCategoryStatistics turns those rows into label controls across eight
 * layout groups, bolds the first row and then empties the list, so each table needs a fill
 * followed by a render. The names collected while rendering let AlignPosition add hidden labels
 * that carry the longest name. The other handlers save the show-summary option and close the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SelsaRen.Enforce;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.Gui.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;

namespace SelsaRen.Enforce.Gui
{
	public partial class ResultSummaryFormDevX : EnforceForm
	{
		/// <summary>
		/// Builds one row per entry of category_statistics across eight column groups. columnGroups must hold
		/// at least eight groups in this order: name, total, fail, pass, ignore, error, total %,
		/// fail %.
		/// </summary>
		private void DynamicalyAddingControlsInCategoryStatistics(params LayoutControlGroup[] columnGroups)
		{
			// The first row is treated as the header, which relies on SetCategoryStatistics adding
			// the title row before any data rows. If the list is filled another way, the first
			// data row is shown in bold.
			bool isHeaderRow = true;

			foreach (CategoryObjectTypeStatistics item in category_statistics)
			{
				LayoutControlItem layoutColumnName = columnGroups[0].AddItem();
				layoutColumnName.ControlAlignment = ContentAlignment.MiddleLeft;
				LabelControl colName = new LabelControl();
				colName.Text = item.Name;

				if (isHeaderRow)
				{
					colName.Font = new Font(colName.Font.FontFamily, colName.Font.Size, FontStyle.Bold);
				}

				// Every name, header included, is collected so AlignPosition can size the name
				// column by its longest text.
				alignColumn.Add(item.Name);

				layoutColumnName.Control = colName;
				// **************************************************************************************
				LayoutControlItem layoutTotal = columnGroups[1].AddItem();
				layoutTotal.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl total = new LabelControl();
				// A header cell is recognised by its title text. Any other value must parse as an
				// int, or int.Parse throws a FormatException. For example, "1234" becomes "1,234"
				// under the current culture's N0 format.
				total.Text = item.Total == "Total" ? item.Total : int.Parse(item.Total).ToString("N0");

				if (isHeaderRow)
				{
					total.Font = new Font(total.Font.FontFamily, total.Font.Size, FontStyle.Bold);
				}

				layoutTotal.Control = total;
				// *****************************************************************************************
				LayoutControlItem layoutFail = columnGroups[2].AddItem();
				layoutFail.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl fail = new LabelControl();
				fail.Text = item.Fail == "Fail" ? item.Fail : int.Parse(item.Fail).ToString("N0");

				if (isHeaderRow)
				{
					fail.Font = new Font(fail.Font.FontFamily, fail.Font.Size, FontStyle.Bold);
				}

				layoutFail.Control = fail;
				// *****************************************************************************************
				LayoutControlItem layoutPass = columnGroups[3].AddItem();
				layoutPass.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl pass = new LabelControl();
				pass.Text = item.Pass == "Pass" ? item.Pass : int.Parse(item.Pass).ToString("N0");

				if (isHeaderRow)
				{
					pass.Font = new Font(pass.Font.FontFamily, pass.Font.Size, FontStyle.Bold);
				}

				layoutPass.Control = pass;
				// *****************************************************************************************
				LayoutControlItem layoutIgnore = columnGroups[4].AddItem();
				layoutIgnore.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl ignore = new LabelControl();
				ignore.Text = item.Ignore == "Ignore" ? item.Ignore : int.Parse(item.Ignore).ToString("N0");

				if (isHeaderRow)
				{
					ignore.Font = new Font(ignore.Font.FontFamily, ignore.Font.Size, FontStyle.Bold);
				}

				layoutIgnore.Control = ignore;
				// *****************************************************************************************
				LayoutControlItem layoutError = columnGroups[5].AddItem();
				layoutError.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl error = new LabelControl();
				error.Text = item.Error == "Error" ? item.Error : int.Parse(item.Error).ToString("N0");

				if (isHeaderRow)
				{
					error.Font = new Font(error.Font.FontFamily, error.Font.Size, FontStyle.Bold);
				}

				layoutError.Control = error;
				// *****************************************************************************************
				// *****************************************************************************************
				LayoutControlItem layoutTotalPercent = columnGroups[6].AddItem();
				layoutTotalPercent.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl totalPercent = new LabelControl();
				// Percentage cells are not parsed. Data text only gets a "%" suffix, so "12.5" is
				// shown as "12.5%".
				totalPercent.Text = item.TotalPercent == "Total (%)" ? item.TotalPercent : item.TotalPercent + "%";

				if (isHeaderRow)
				{
					totalPercent.Font = new Font(totalPercent.Font.FontFamily, totalPercent.Font.Size, FontStyle.Bold);
				}

				layoutTotalPercent.Control = totalPercent;
				// *****************************************************************************************
				LayoutControlItem layoutFailPercent = columnGroups[7].AddItem();
				layoutFailPercent.ControlAlignment = ContentAlignment.MiddleCenter;
				LabelControl failPercent = new LabelControl();
				failPercent.Text = item.FailPercent == "Fail (%)" ? item.FailPercent : item.FailPercent + "%";

				if (isHeaderRow)
				{
					failPercent.Font = new Font(failPercent.Font.FontFamily, failPercent.Font.Size, FontStyle.Bold);
				}

				layoutFailPercent.Control = failPercent;

				// Every row after the first keeps the default font.
				isHeaderRow = false;
			}

			// Emptying the list lets the next SetCategoryStatistics call start with a fresh
			// header. Without it, the previous table's rows would be rendered again. alignColumn
			// is not cleared here, so names build up across tables.
			category_statistics.Clear();
		}

		private void SetStaticResultLabels()
		{
			// The total is the sum of the four counters. For example, 10 pass, 3 fail, 1 error and
			// 2 ignore show as "16".
			lblBTotal.Text = (PassRulesCount + FailRulesCount + ErrorRulesCount + IgnoreRuleCount).ToString("N0");
			lblBFail.Text = FailRulesCount.ToString("N0");
			lblBPass.Text = PassRulesCount.ToString("N0");
			lblBIgnore.Text = IgnoreRuleCount.ToString("N0");
			lblBError.Text = ErrorRulesCount.ToString("N0");
		}

		/// <summary>
		/// Any name other than "Category" selects object-type rows, and the name also becomes the
		/// header's first cell.
		/// </summary>
		private void SetCategoryStatistics(string name = "Category")
		{
			CategoryObjectTypeStatistics data = new CategoryObjectTypeStatistics();

			data.Name = name;
			data.Fail = "Fail";
			data.Pass = "Pass";
			data.Ignore = "Ignore";
			data.Error = "Error";
			data.Total = "Total";
			data.TotalPercent = "Total (%)";
			data.FailPercent = "Fail (%)";

			category_statistics.Add(data);

			// The mode is picked by comparing the header name, so a caller that passes "Category"
			// explicitly gets category rows as well.
			if (data.Name == "Category")
			{
				ProcessCategories();
			}
			else
			{
				ProcessObjectTypes();
			}
		}

		private void ProcessCategories()
		{
			foreach (var item in processed_categories)
			{
				CategoryObjectTypeStatistics data = new CategoryObjectTypeStatistics();

				data.Name = item;
				data.Fail = CategoriesStatisticsCounter(item, "Fail");
				data.Pass = CategoriesStatisticsCounter(item, "Pass");
				data.Ignore = CategoriesStatisticsCounter(item, "Ignore");
				data.Error = CategoriesStatisticsCounter(item, "Error");
				// The total is rebuilt from the four counts, so a result item whose result text
				// matches none of the four is not part of any total. For example, 4 fail and 1
				// pass give "5".
				data.Total = (int.Parse(data.Pass) + int.Parse(data.Fail) + int.Parse(data.Ignore) + int.Parse(data.Error)).ToString();
				// A non-zero count that ReturnPercent reports as "0.0" is shown as "0.1", so a row
				// with results never reads as zero percent. A count of "0" keeps whatever
				// ReturnPercent returns.
				data.TotalPercent = data.Total != "0" && ReturnPercent(data.Total) == "0.0" ? "0.1" : ReturnPercent(data.Total);
				data.FailPercent = data.Fail != "0" && ReturnPercent(data.Fail) == "0.0" ? "0.1" : ReturnPercent(data.Fail);

				category_statistics.Add(data);
			}
		}

		/// <summary>
		/// Each call scans all of SummaryResultset, matching on Category.Name and on the string
		/// form of EvalResult. ProcessCategories makes four calls per category, so the work grows
		/// with categories times result items.
		/// </summary>
		private string CategoriesStatisticsCounter(string category, string results)
		{
			int count = 0;

			foreach (ResultsetItem item in SummaryResultset)
			{
				if (category == item.Category.Name)
				{
					if (item.EvalResult.ToString() == results)
					{
						count++;
					}
				}
			}

			// The count is returned as text because the row fields are strings, and
			// ProcessCategories parses them back to add up the total.
			return count.ToString();
		}

		private void ProcessObjectTypes()
		{
			foreach (var item in processed_object_types)
			{
				CategoryObjectTypeStatistics data = new CategoryObjectTypeStatistics();

				data.Name = item;
				data.Fail = ObjectTypeStatisticsCounter(item, "Fail");
				data.Pass = ObjectTypeStatisticsCounter(item, "Pass");
				data.Ignore = ObjectTypeStatisticsCounter(item, "Ignore");
				data.Error = ObjectTypeStatisticsCounter(item, "Error");
				data.Total = (int.Parse(data.Pass) + int.Parse(data.Fail) + int.Parse(data.Ignore) + int.Parse(data.Error)).ToString();
				data.TotalPercent = data.Total != "0" && ReturnPercent(data.Total) == "0.0" ? "0.1" : ReturnPercent(data.Total);
				data.FailPercent = data.Fail != "0" && ReturnPercent(data.Fail) == "0.0" ? "0.1" : ReturnPercent(data.Fail);

				category_statistics.Add(data);
			}
		}

		/// <summary>
		/// Works like CategoriesStatisticsCounter but matches on ObjectType.Name, with the same
		/// full scan per call.
		/// </summary>
		private string ObjectTypeStatisticsCounter(string objectType, string results)
		{
			int count = 0;

			foreach (ResultsetItem item in SummaryResultset)
			{
				if (objectType == item.ObjectType.Name)
				{
					if (item.EvalResult.ToString() == results)
					{
						count++;
					}
				}
			}

			return count.ToString();
		}

		private void AlignPosition()
		{
			// This is null when alignColumn is empty.
			string longest_item = alignColumn.OrderByDescending(s => s.Length).FirstOrDefault();

			// Adds an item whose label holds the longest collected name, with its content hidden.
			// The item still stays in the group, so the group can be sized for that text. If
			// alignColumn is empty, the label text is null.
			LayoutControlItem layoutAlign = layoutControlGroupMy1.AddItem();
			layoutAlign.ControlAlignment = ContentAlignment.MiddleLeft;
			LabelControl lblAlign = new LabelControl();
			lblAlign.Text = longest_item;
			layoutAlign.Control = lblAlign;
			layoutAlign.ContentVisible = false;

			// The same hidden longest-name label is added to a second group, so both groups are
			// sized from the same text.
			LayoutControlItem layoutAlign2 = layoutControlGroupMy7.AddItem();
			layoutAlign2.ControlAlignment = ContentAlignment.MiddleLeft;
			LabelControl colName = new LabelControl();
			colName.Text = longest_item;
			layoutAlign2.Control = colName;
			layoutAlign2.ContentVisible = false;

			// Scrolling is turned on only when lblDuration's X position is greater than 620.
			// Otherwise it is turned off explicitly, which resets any earlier setting.
			layoutWrapper3.AutoScroll = lblDuration.Location.X > 620 ? true : false;
		}

		private void chkShowFuture_CheckedChanged(object sender, EventArgs e)
		{
			// Every toggle of the checkbox writes the option and saves the options straight away,
			// with no batching.
			dc.Options.ShowResultSummary.ConfigValue = chkShowFuture.Checked;

			dc.SaveOptions();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Closing only ends the form. The checkbox handler has already saved the option, so
			// nothing else has to be stored here.
			this.Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only during explicit disposal and only when it was created.
			// The base class is always called afterwards so it can release its own resources.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

/*
 * Defines a private data holder, nested in ResultSummaryFormDevX, for one row of category or
 * object-type statistics. Every count and percentage is kept as a string, so this class does no
 * arithmetic and holds whatever text is assigned.
 */
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.Properties;
using SelsaRen.Enforce.Model;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Gui
{
    public partial class ResultSummaryFormDevX : EnforceForm
    {
        #region Classes

        private class CategoryObjectTypeStatistics
        {
            public string Name { get; set; }
            public string Total { get; set; }
            public string Pass { get; set; }
            public string Fail { get; set; }
            public string Ignore { get; set; }
            public string Error { get; set; }
            public string TotalPercent { get; set; }
            public string FailPercent { get; set; }
        }

        #endregion
    }
}

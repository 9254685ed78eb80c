// Stands in for DevExpress WinForms charts (DevExpress.XtraCharts): a chart control that draws pie series with GDI+,
// slices coloured from its palette, labels in two columns beside the pie, titles, and a text when there is no data.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>Kind of series.</summary>
    public enum ViewType { Pie }

    /// <summary>Where pie labels stand.</summary>
    public enum PieSeriesLabelPosition { Outside, TwoColumns }

    /// <summary>How overlapping labels are moved.</summary>
    public enum ResolveOverlappingMode { None, Default }

    /// <summary>Where a title stands.</summary>
    public enum ChartTitleDockStyle { Top, Bottom }

    /// <summary>A point's label about to be drawn; its text can be changed.</summary>
    public class CustomDrawSeriesPointEventArgs : EventArgs
    {
        internal CustomDrawSeriesPointEventArgs(string labelText)
        {
            LabelText = labelText;
        }

        /// <summary>The label's text.</summary>
        public string LabelText { get; set; }
    }

    /// <summary>Handles the drawing of a point.</summary>
    public delegate void CustomDrawSeriesPointEventHandler(object sender, CustomDrawSeriesPointEventArgs e);

    /// <summary>Text shown when the chart has no data.</summary>
    public class EmptyChartText
    {
        /// <summary>The text.</summary>
        public string Text { get; set; } = "";

        /// <summary>Its colour.</summary>
        public Color TextColor { get; set; } = SystemColors.GrayText;
    }

    /// <summary>A chart title.</summary>
    public class ChartTitle
    {
        /// <summary>The text.</summary>
        public string Text { get; set; }

        /// <summary>Horizontal alignment.</summary>
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;

        /// <summary>Where it stands.</summary>
        public ChartTitleDockStyle Dock { get; set; }

        /// <summary>Whether it shows.</summary>
        public DefaultBoolean Visibility { get; set; }

        /// <summary>Text colour.</summary>
        public Color TextColor { get; set; } = SystemColors.ControlText;

        /// <summary>Text font.</summary>
        public Font Font { get; set; }
    }

    /// <summary>One colour of a palette.</summary>
    public class PaletteEntry
    {
        /// <summary>An entry of the colour.</summary>
        public PaletteEntry(Color color)
        {
            Color = color;
        }

        /// <summary>The colour.</summary>
        public Color Color { get; set; }
    }

    /// <summary>Colours given to points in turn.</summary>
    public class Palette : Collection<PaletteEntry>
    {
        /// <summary>An empty palette.</summary>
        public Palette(string name)
        {
        }
    }

    /// <summary>Palettes by name.</summary>
    public class PaletteRepository : Dictionary<string, Palette>
    {
    }

    /// <summary>A point: an argument and its values.</summary>
    public class SeriesPoint
    {
        /// <summary>A point of the argument and values.</summary>
        public SeriesPoint(object argument, double[] values)
        {
            Argument = argument;
            Values = values;
        }

        internal object Argument { get; }

        internal double[] Values { get; }
    }

    /// <summary>Label settings of a series.</summary>
    public class SeriesLabelBase
    {
        /// <summary>How overlapping labels are moved.</summary>
        public ResolveOverlappingMode ResolveOverlappingMode { get; set; }
    }

    /// <summary>Label settings of a pie series.</summary>
    public class PieSeriesLabel : SeriesLabelBase
    {
        /// <summary>Where labels stand.</summary>
        public PieSeriesLabelPosition Position { get; set; }
    }

    /// <summary>A series of points.</summary>
    public class Series
    {
        /// <summary>A named series of the kind.</summary>
        public Series(string name, ViewType viewType)
        {
        }

        /// <summary>Tooltip of a point: {A} is its argument, {V} its value.</summary>
        public string ToolTipPointPattern { get; set; }

        /// <summary>Label settings.</summary>
        public SeriesLabelBase Label { get; } = new PieSeriesLabel();

        /// <summary>The points.</summary>
        public List<SeriesPoint> Points { get; } = new List<SeriesPoint>();
    }

    /// <summary>Series of a chart.</summary>
    public class SeriesCollection : Collection<Series>
    {
        private readonly Control chart;

        internal SeriesCollection(Control chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            chart.Invalidate();
        }
    }

    /// <summary>Titles of a chart.</summary>
    public class ChartTitleCollection : Collection<ChartTitle>
    {
        /// <summary>Adds the titles.</summary>
        public void AddRange(ChartTitle[] titles)
        {
            foreach (ChartTitle title in titles)
            {
                Add(title);
            }
        }
    }

    /// <summary>Draws its series as pies.</summary>
    public class ChartControl : Control
    {
        private readonly ToolTip toolTip = new ToolTip();
        private readonly List<Tuple<GraphicsPath, string>> slices = new List<Tuple<GraphicsPath, string>>();
        private string tip;

        /// <summary>An empty chart.</summary>
        public ChartControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            Series = new SeriesCollection(this);
            BackColor = SystemColors.Window;
        }

        /// <summary>The series.</summary>
        public SeriesCollection Series { get; }

        /// <summary>Text shown when there is no data.</summary>
        public EmptyChartText EmptyChartText { get; } = new EmptyChartText();

        /// <summary>Palettes by name.</summary>
        public PaletteRepository PaletteRepository { get; } = new PaletteRepository();

        /// <summary>Name of the palette in use.</summary>
        public string PaletteName { get; set; }

        /// <summary>The titles.</summary>
        public ChartTitleCollection Titles { get; } = new ChartTitleCollection();

        /// <summary>Raised before each point's label is drawn.</summary>
        public event CustomDrawSeriesPointEventHandler CustomDrawSeriesPoint;

        /// <summary>Draws the titles, then each pie with its labels, or the empty text.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle area = ClientRectangle;
            foreach (ChartTitle title in Titles.Where(t => t.Visibility != DefaultBoolean.False))
            {
                Font font = title.Font ?? new Font(Font.FontFamily, 12f);
                int height = TextRenderer.MeasureText(title.Text ?? "", font).Height + 4;
                Rectangle place = title.Dock == ChartTitleDockStyle.Top ? new Rectangle(area.X, area.Y, area.Width, height) : new Rectangle(area.X, area.Bottom - height, area.Width, height);
                TextFormatFlags align = title.Alignment == StringAlignment.Near ? TextFormatFlags.Left : title.Alignment == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter;
                TextRenderer.DrawText(g, title.Text, font, place, title.TextColor, align | TextFormatFlags.VerticalCenter);
                area = title.Dock == ChartTitleDockStyle.Top ? Rectangle.FromLTRB(area.Left, place.Bottom, area.Right, area.Bottom) : Rectangle.FromLTRB(area.Left, area.Top, area.Right, place.Top);
            }
            slices.ForEach(s => s.Item1.Dispose());
            slices.Clear();
            List<Series> drawn = Series.Where(s => s.Points.Sum(p => p.Values[0]) > 0).ToList();
            if (drawn.Count == 0)
            {
                TextRenderer.DrawText(g, EmptyChartText.Text, Font, area, EmptyChartText.TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
                return;
            }
            int width = area.Width / drawn.Count;
            for (int i = 0; i < drawn.Count; i++)
            {
                DrawPie(g, drawn[i], new Rectangle(area.X + i * width, area.Y, width, area.Height));
            }
        }

        private void DrawPie(Graphics g, Series series, Rectangle area)
        {
            Palette palette;
            PaletteRepository.TryGetValue(PaletteName ?? "", out palette);
            bool twoColumns = (series.Label as PieSeriesLabel)?.Position == PieSeriesLabelPosition.TwoColumns;
            int labelWidth = twoColumns ? Math.Min(area.Width / 4, 120) : 0;
            int diameter = Math.Max(10, Math.Min(area.Width - 2 * labelWidth - 20, area.Height - 20));
            Rectangle pie = new Rectangle(area.X + (area.Width - diameter) / 2, area.Y + (area.Height - diameter) / 2, diameter, diameter);
            double total = series.Points.Sum(p => p.Values[0]);
            float start = -90;
            for (int i = 0; i < series.Points.Count; i++)
            {
                SeriesPoint point = series.Points[i];
                float sweep = (float)(point.Values[0] / total * 360);
                Color color = palette != null && palette.Count > 0 ? palette[i % palette.Count].Color : ControlPaint.Dark(SystemColors.Highlight, i * 0.1f);
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillPie(brush, pie, start, sweep);
                }
                g.DrawPie(Pens.White, pie, start, sweep);
                GraphicsPath path = new GraphicsPath();
                path.AddPie(pie, start, Math.Max(sweep, 0.1f));
                slices.Add(Tuple.Create(path, Format(series.ToolTipPointPattern ?? "{A}: {V}", point)));

                CustomDrawSeriesPointEventArgs args = new CustomDrawSeriesPointEventArgs(Format("{V}", point));
                CustomDrawSeriesPoint?.Invoke(this, args);
                double middle = (start + sweep / 2) * Math.PI / 180;
                PointF edge = new PointF(pie.X + diameter / 2f + (float)Math.Cos(middle) * diameter / 2f, pie.Y + diameter / 2f + (float)Math.Sin(middle) * diameter / 2f);
                Size textSize = TextRenderer.MeasureText(args.LabelText, Font);
                bool right = Math.Cos(middle) >= 0;
                float x = twoColumns ? (right ? pie.Right + 10 : pie.Left - 10 - textSize.Width) : edge.X + (right ? 6 : -6 - textSize.Width);
                float y = edge.Y - textSize.Height / 2f;
                g.DrawLine(SystemPens.GrayText, edge, new PointF(right ? x : x + textSize.Width, edge.Y));
                TextRenderer.DrawText(g, args.LabelText, Font, new Point((int)x, (int)y), ForeColor);
                start += sweep;
            }
        }

        private static string Format(string pattern, SeriesPoint point)
        {
            return pattern.Replace("{A}", Convert.ToString(point.Argument)).Replace("{V}", point.Values[0].ToString());
        }

        /// <summary>Shows the tooltip of the slice under the mouse.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string text = slices.FirstOrDefault(s => s.Item1.IsVisible(e.Location))?.Item2;
            if (text != tip)
            {
                tip = text;
                toolTip.SetToolTip(this, text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip.Dispose();
                slices.ForEach(s => s.Item1.Dispose());
            }
            base.Dispose(disposing);
        }
    }
}

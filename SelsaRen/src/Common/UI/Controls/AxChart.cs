using System.Drawing;
using DevExpress.XtraCharts;

namespace SelsaRen.Common.UI.Controls
{
    /// <summary>
    /// The products' chart: a ChartControl whose points take, by default, the ten colours of its
    /// "AxChartPalette".
    /// </summary>
    public class AxChart : ChartControl
    {
        public const string PaletteKey = "AxChartPalette";

        public AxChart()
        {
            var palette = new Palette(PaletteKey);
            foreach (int argb in new[] { 0x4F81BD, 0xC0504D, 0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646, 0x2C4D75, 0x772C2A, 0x5F7530, 0x7F7F7F })
                palette.Add(new PaletteEntry(Color.FromArgb(255, Color.FromArgb(argb))));
            PaletteRepository.Add(PaletteKey, palette);
            PaletteName = PaletteKey;
        }
    }
}

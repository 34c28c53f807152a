// Stand-in for OxyPlot.Wpf (WPF plot control, not served by NuGet): writes a plot model as a PNG picture.
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public int Width { get; set; } = 600;

        public int Height { get; set; } = 400;

        public OxyColor Background { get; set; } = OxyColors.White;

        public void Export(IPlotModel model, Stream stream)
        {
            var visual = new DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawRectangle(new SolidColorBrush(DrawingRenderContext.Color(Background)), null, new Rect(0, 0, Width, Height));
                DrawingRenderContext.Render(model, dc, Width, Height);
            }

            // The resolution is fixed at 96 DPI here, while OxyPlot's exporter takes it from its
            // Resolution property.
            var bitmap = new RenderTargetBitmap(Width, Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }
    }
}

// Stand-in for OxyPlot.Wpf (WPF plot control, not served by NuGet): draws an OxyPlot model with a WPF
// drawing context, for the plot view, the PNG export and the XAML export.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    internal class DrawingRenderContext : RenderContextBase
    {
        private readonly DrawingContext dc;

        private DrawingRenderContext(DrawingContext dc)
        {
            this.dc = dc;
        }

        /// <summary>Updates the model and draws it into the given size.</summary>
        public static void Render(IPlotModel model, DrawingContext dc, double width, double height)
        {
            if (model == null || width <= 0 || height <= 0)
            {
                return;
            }

            // Every render updates the model's data again, whereas OxyPlot's own PlotView updates
            // the model only when the plot is invalidated.
            model.Update(true);
            model.Render(new DrawingRenderContext(dc), width, height);
        }

        /// <summary>
        /// lineJoin and aliased are ignored in this stub, while OxyPlot's WPF render contexts apply
        /// them to the pen's line join and to aliased edge rendering.
        /// </summary>
        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            var pen = Pen(stroke, thickness, dashArray);
            if (pen != null && points.Count > 1)
            {
                dc.DrawGeometry(null, pen, Geometry(points, false));
            }
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            if (points.Count > 1)
            {
                dc.DrawGeometry(fill.IsVisible() ? new SolidColorBrush(Color(fill)) : null, Pen(stroke, thickness, dashArray), Geometry(points, true));
            }
        }

        /// <summary>
        /// maxSize is ignored in this stub, so text is not limited to it as OxyPlot's render
        /// contexts do.
        /// </summary>
        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible())
            {
                return;
            }

            var formatted = Format(text, fill, fontFamily, fontSize, fontWeight);
            var x = halign == HorizontalAlignment.Center ? -formatted.Width / 2 : halign == HorizontalAlignment.Right ? -formatted.Width : 0;
            var y = valign == VerticalAlignment.Middle ? -formatted.Height / 2 : valign == VerticalAlignment.Bottom ? -formatted.Height : 0;
            dc.PushTransform(new TranslateTransform(p.X, p.Y));
            dc.PushTransform(new RotateTransform(rotate));
            dc.DrawText(formatted, new Point(x, y));
            dc.Pop();
            dc.Pop();
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
            {
                return OxySize.Empty;
            }

            var formatted = Format(text, OxyColors.Black, fontFamily, fontSize, fontWeight);
            return new OxySize(formatted.Width, formatted.Height);
        }

        internal static Color Color(OxyColor c)
        {
            return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        private static Pen Pen(OxyColor stroke, double thickness, double[] dashArray)
        {
            if (!stroke.IsVisible() || thickness <= 0)
            {
                return null;
            }

            var pen = new Pen(new SolidColorBrush(Color(stroke)), thickness);
            if (dashArray != null && dashArray.Length > 0)
            {
                pen.DashStyle = new DashStyle(dashArray.Select(d => d / thickness), 0);
            }

            return pen;
        }

        private static StreamGeometry Geometry(IList<ScreenPoint> points, bool closed)
        {
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(new Point(points[0].X, points[0].Y), closed, closed);
                context.PolyLineTo(points.Skip(1).Select(p => new Point(p.X, p.Y)).ToList(), true, true);
            }

            return geometry;
        }

        private static FormattedText Format(string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight)
        {
            var typeface = new Typeface(
                new FontFamily(fontFamily ?? "Segoe UI"),
                FontStyles.Normal,
                FontWeight.FromOpenTypeWeight(fontWeight < 1 ? 400 : (int)fontWeight),
                FontStretches.Normal);
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize > 0 ? fontSize : 12, new SolidColorBrush(Color(fill)));
        }
    }
}

// Stand-in for OxyPlot.Wpf (WPF plot control, not served by NuGet): shows the bound plot model; no panning,
// zooming or tracker.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.IO;

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        /// <summary>Saves the plot as it is shown, as a XAML drawing.</summary>
        public void SaveXaml(string fileName)
        {
            var drawing = new DrawingGroup();
            using (var dc = drawing.Open())
            {
                DrawingRenderContext.Render(Model, dc, ActualWidth, ActualHeight);
            }

            File.WriteAllText(fileName, XamlWriter.Save(new DrawingImage(drawing)));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            DrawingRenderContext.Render(Model, drawingContext, ActualWidth, ActualHeight);
        }
    }
}

// Stand-in for the Actipro WPF controls: written from the suite's callers; plain controls that let the code run.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Navigation
{
    /// <summary>Shows its content scaled; ZoomToFit scales it to fill the control (animation is not shown).</summary>
    public class ZoomContentControl : ContentControl
    {
        public void ZoomToFit(bool animate = false)
        {
            if (!(Content is FrameworkElement content) || ActualWidth <= 0 || ActualHeight <= 0)
                return;
            content.LayoutTransform = Transform.Identity;
            content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size size = content.DesiredSize;
            if (size.Width <= 0 || size.Height <= 0)
                return;
            double factor = Math.Min(ActualWidth / size.Width, ActualHeight / size.Height);
            content.LayoutTransform = new ScaleTransform(factor, factor);
        }
    }
}

using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class CanvasButtonsAdorner
    {
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (associatedObject.WorkMode == ApWorkMode.Next || associatedObject.WorkMode == ApWorkMode.Observe)
            {
                if (associatedObject.IsMaximized) DrawMinimizeButton(drawingContext);
                else DrawMaximizeButton(drawingContext);
            }
        }

        private void DrawMaximizeButton(DrawingContext drawingContext)
        {
            var bgColor = isButtonPressed ? FindResource("EglassWhiteBrush") as Brush : FindResource("EglassLightGreyBrush") as Brush;
            var borderColor = isButtonPressed ? FindResource("EglassWhiteBrush") as Brush : FindResource("EglassDarkGreyBrush") as Brush;
            var foregroundColor = FindResource("EglassDarkGreyBrush") as Brush;

            var borderPart = Geometry.Parse("F1 M 6.5,6.5 L 6.5,29.75 L 29.75,29.75 L 29.75,6.5 L 6.5,6.5 M 31.75,0.5 L 36,0.5 L 36,2.5 L 35.5,2.5 L 35.5,6.5 L 36,6.5 L 36,29.75 L 35.5,29.75 L 35.5,34.25 L 31.75,34.25 L 31.75,35.5 L 4.5,35.5 L 4.5,34.25 L 0.75,34.25 L 0.75,29.75 L 0.25,29.75 L 0.25,6.5 L 0.75,6.5 L 0.75,2.5 L 0.25,2.5 L 0.25,0.5 Z");
            var outerRect = Geometry.Parse("F1 M 0.5,0.5 L 35.5,0.5 L 35.5,35.5 L 0.5,35.5 Z");
            var fullsize = Geometry.Parse("F1 M 13,11.5004 L 13,13.0004 L 9,13.0004 L 9,15.2504 L 26.75,15.2054 L 26.75,13.0004 L 23,13.0004 L 23,11.5004 Z");

            var parent = associatedObject.GetParent<ScrollViewer>();
            if (parent == null) return;

            buttonPosition = new Point((parent.HorizontalOffset + parent.ViewportWidth) - 36 - 18, associatedObject.ActualHeight - (ActualHeight - parent.VerticalOffset) + 10);

            drawingContext.PushTransform(new TranslateTransform(buttonPosition.X, buttonPosition.Y));

            drawingContext.DrawGeometry(bgColor, new Pen(bgColor, 1), outerRect);

            drawingContext.DrawGeometry(foregroundColor, new Pen(borderColor, 1), borderPart);

            drawingContext.DrawGeometry(foregroundColor, new Pen(foregroundColor, 1), fullsize);

            drawingContext.Pop();
        }

        private void DrawMinimizeButton(DrawingContext drawingContext)
        {
            var bgColor = isButtonPressed ? FindResource("EglassWhiteBrush") as Brush : FindResource("EglassLightGreyBrush") as Brush;
            var borderColor = isButtonPressed ? FindResource("EglassWhiteBrush") as Brush : FindResource("EglassDarkGreyBrush") as Brush;
            var foregroundColor = FindResource("EglassDarkGreyBrush") as Brush;

            var borderPart = Geometry.Parse("F1 M 6.5,6.5 L 6.5,29.75 L 29.75,29.75 L 29.75,6.5 L 6.5,6.5 M 31.75,0.5 L 36,0.5 L 36,2.5 L 35.5,2.5 L 35.5,6.5 L 36,6.5 L 36,29.75 L 35.5,29.75 L 35.5,34.25 L 31.75,34.25 L 31.75,35.5 L 4.5,35.5 L 4.5,34.25 L 0.75,34.25 L 0.75,29.75 L 0.25,29.75 L 0.25,6.5 L 0.75,6.5 L 0.75,2.5 L 0.25,2.5 L 0.25,0.5 Z");
            var backgroundPart = Geometry.Parse("F1 M 10.9513,19.718 C 10.8829,20.0944 11.0649,20.2223 11.3313,20.4962 L 7.65968,20.4962 C 7.29023,20.0861 6.91534,19.6822 6.53526,19.2863 L 24.6474,18.9343 L 24.7284,15.7207 C 25.3929,16.212 26.0223,16.6484 26.6504,17.1699 C 27.1783,17.6075 27.7042,18.0485 28.2289,18.4898 L 28.2113,15.2442 L 30.5672,17.6056 L 30.5672,19.718 L 10.9513,19.718 Z");
            var fullsize = Geometry.Parse("F1 M 5.37888,20.8943 C 5.22049,20.9116 5.12553,20.9974 5.02631,21.0426 L 15.7813,21.0426 C 16.2212,20.5568 16.6675,20.0781 17.1217,19.6073 C 17.763,18.9416 18.4238,18.2938 19.0969,17.6624 C 17.4665,16.046 15.8559,14.4079 14.251,12.7692 C 10.9147,9.48421 7.52556,6.24929 4.12403,3.02853 C 3.08862,2.04916 2.34766,1.51554 1.58206,1.48523 C 0.812519,1.45492 0.444519,2.06998 0.478587,2.86969 C 0.587943,5.44054 1.74495,9.56634 5.37888,20.8943 Z");

            var parent = associatedObject.GetParent<ScrollViewer>();
            if (parent == null) return;

            buttonPosition = new Point((parent.HorizontalOffset + parent.ViewportWidth) - 36 - 18, associatedObject.ActualHeight - (ActualHeight - parent.VerticalOffset) + 10);

            drawingContext.PushTransform(new TranslateTransform(buttonPosition.X, buttonPosition.Y));

            drawingContext.DrawGeometry(foregroundColor, new Pen(borderColor, 1), borderPart);

            drawingContext.DrawGeometry(bgColor, new Pen(bgColor, 1), backgroundPart);

            drawingContext.DrawGeometry(bgColor, new Pen(bgColor, 1), fullsize);

            drawingContext.Pop();
        }
    }
}

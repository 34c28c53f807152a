/*
 * Draws a small flag-shaped badge that shows the integer Order, and flashes it when the order
 * changes. Measure builds the text for the current Order and sizes the badge from it. Render
 * reuses that text, so layout must run before drawing. Changing Order invalidates measure. A
 * change away from a positive value also raises a direct routed event, which the constructor binds
 * to a background and foreground ping-pong animation. Print-mode changes reset the background to a
 * fresh copy of the primary brush.
 */
using global::Core.Lib.Extensions;
using System.Collections.Generic;
using System.Globalization;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.Animation;
using Dravevio.NextGenAP.Core.Animation.AnimationParameters;
using Dravevio.NextGenAP.Core.BaseClasses;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.Controls.App
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    internal class WorkflowOrderVisualizer : BaseElement
    {
        public static readonly DependencyProperty OrderProperty;

        public static readonly DependencyProperty ForegroundProperty;

        public static readonly RoutedEvent WorkflowOrderChangedEvent;

        private FormattedText _formattedText;

        private int _padding = 2;

        private int _size = 11;

        static WorkflowOrderVisualizer()
        {
            // Order defaults to -1, so the first real value assigned never counts as a change
            // worth flashing; see OnWorkflowOrderChanged.
            OrderProperty = DependencyProperty.Register(nameof(Order), typeof(int), typeof(WorkflowOrderVisualizer), new PropertyMetadata(-1, OnWorkflowOrderChanged));
            ForegroundProperty = DependencyProperty.Register(nameof(Foreground), typeof(Brush), typeof(WorkflowOrderVisualizer), new PropertyMetadata(Brushes.Black));
            WorkflowOrderChangedEvent = EventManager.RegisterRoutedEvent("WorkFlowOrderChanged", RoutingStrategy.Direct, typeof(RoutedEventArgs), typeof(WorkflowOrderVisualizer));
            // Print-mode changes are routed to OnForegroundChanged, not Foreground changes.
            IsPrintModeProperty.OverrideMetadata(typeof(WorkflowOrderVisualizer), new PropertyMetadata(false, OnForegroundChanged));
        }

        public WorkflowOrderVisualizer()
        {
            RenderTransformOrigin = new Point(1, 1);

            // Cloned so the Background animation works on this element's own copy rather than the
            // shared resource brush.
            var mouseOverBrush = (SolidColorBrush)(FindResource("BackgroundPrimaryBrush") as SolidColorBrush).Clone();

            var mouseOutBrush = FindResource("BackgroundOverlayBrush") as SolidColorBrush;

            Background = mouseOverBrush;

            Foreground = new SolidColorBrush(Colors.Black);

            // Background fades between the overlay and primary colours over 3000 ms. The
            // foreground animation has white at both ends over 1500 ms.
            AnimationManager.SetAnimationOnEvent(this, WorkflowOrderChangedEvent, new AggregateAnimationParameters(new BaseAnimationParameters[]
            {
                new BackgroundAnimationParameters(TimeSpan.FromMilliseconds(3000d), 0.8, mouseOutBrush.Color, mouseOverBrush.Color, animationMode: AnimationMode.UnitaryPingpong),
                new ForegroundAnimationParameters(TimeSpan.FromMilliseconds(1500d), Colors.White, Colors.White, AnimationMode.UnitaryPingpong)
            }));
        }

        protected override void OnUnloaded()
        {
            Triggers.Clear();
            base.OnUnloaded();
        }

        public int Order
        {
            get => (int)GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        public Brush Foreground
        {
            get => (Brush)GetValue(ForegroundProperty);
            set => SetValue(ForegroundProperty, value);
        }

        /// <summary>
        /// Replaces Background with a new clone of the primary brush each time print mode changes.
        /// </summary>
        private static void OnForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var me = (WorkflowOrderVisualizer)d;
            var foreground = (Brush)me.FindResource("BackgroundPrimaryBrush");
            me.Background = (Brush)foreground.Clone();
        }

        private static void OnWorkflowOrderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var wov = (WorkflowOrderVisualizer)d;
            // Example: -1 to 3 only remeasures; 3 to 4 raises the event and remeasures; 0 to 5
            // raises nothing, because the old value must be above zero.
            if ((int)e.OldValue > 0 && (int)e.NewValue != (int)e.OldValue)
            {
                var args = new RoutedEventArgs(WorkflowOrderChangedEvent);
                wov.RaiseEvent(args);
            }

            wov.InvalidateMeasure();
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // Font size 10 in the shared typeface. The result is kept in a field because OnRender
            // draws it and takes its width.
            _formattedText = new FormattedText(Order.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, ResourceConstants.DefaultTypeface, 10,
                    Foreground, this.GetPixelsPerDip());

            // Example: text 6 wide gives 6 + 2 * 2 = 10 wide. The height is always 11, whatever
            // the text height.
            return new Size(_formattedText.Width + _padding * 2, _size);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Ignores the offered size and keeps the measured one.
            return DesiredSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            Brush borderBrush, flagBrush;
            // Selected badges get the accent border; others get a dark one.
            Brush borderBrushResource = FindResource(IsSelected ? "Blue_Accent" : "BlackMedium") as Brush;

            borderBrush = borderBrushResource;
            flagBrush = (Brush)Background;

            // The figure starts at (0,0) by default. The outline runs along the top to the right
            // edge, goes down, runs to x = -9 at the bottom and closes back to the origin. This
            // gives a slanted left edge reaching 9 units past the element's left bound.
            var points = new List<Point>
            {
                new Point(_formattedText.Width + 2 * _padding, 0),
                new Point(_formattedText.Width + 2 * _padding,  _size),
                new Point(-9, _size),
             };

            var figure = new PathFigure
            {
                IsClosed = true
            };

            figure.Segments.Add(new PolyLineSegment(points, true));

            dc.DrawGeometry(flagBrush, new Pen(borderBrush, 1), new PathGeometry(new List<PathFigure> { figure }));

            // Text sits at the origin, so all of the 2 * padding extra width falls to its right.
            dc.DrawText(_formattedText, new Point(0, 0));
        }
    }
}

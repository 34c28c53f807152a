/*
 * Draws a row of labelled segments along the bottom of a GroupedScrollViewer, one per horizontal
 * bar group, each as wide as its share of the total item count. Attach places the adorner on the
 * element's adorner layer. The constructor then subscribes to visibility changes and to changes in
 * the group collection, and both handlers only call InvalidateVisual, so OnRender recomputes every
 * segment from the current groups. Hit testing is off, so mouse input goes to the viewer
 * underneath.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.App.Controls;
using Dravevio.NextGenAP.Controls.Resources;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.App.Extensions
{
    internal partial class HorizontalBarGroupsAdorner : Adorner
    {
        private readonly UIElement _viewer;

        /// <summary>The viewer is redrawn when it is shown or its groups change.</summary>
        private HorizontalBarGroupsAdorner(UIElement viewer) : base(viewer)
        {
            _viewer = viewer;
            IsHitTestVisible = false;
            viewer.IsVisibleChanged += OnTargetVisibilityChanged;
            ((GroupedScrollViewer)viewer).HorizontalBarGroupDescriptions.CollectionChanged += OnGroupsChanged;
        }

        private void OnTargetVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        public static void Attach(object element)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer((Visual)element);
            // When the element has no adorner layer, nothing is attached and later group changes
            // are not drawn.
            if (layer != null)
            {
                layer.Add(new HorizontalBarGroupsAdorner((UIElement)element));
            }
        }

        private void OnGroupsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var viewer = (GroupedScrollViewer)_viewer;
            if (!viewer.IsVisible)
            {
                return;
            }

            double totalItems = viewer.HorizontalBarGroupDescriptions.Sum(group => group.ItemsCount);
            int margin = 18;
            // An 18 px margin is kept on each side, so an ActualWidth of 400 leaves 364 to share
            // among the groups.
            double width = viewer.IsVisible ? viewer.ActualWidth - margin * 2 : 0;
            double height = viewer.ActualHeight;
            int textHeight = 17;

            // This moves the origin to the left margin, 17 px above the bottom edge, so the labels
            // sit in a strip along the bottom.
            drawingContext.PushTransform(new TranslateTransform(margin, height - textHeight));
            var brush = new SolidColorBrush(Color.FromArgb(255, 3, 3, 3));

            double offset = 0;
            foreach (GroupDescription group in viewer.HorizontalBarGroupDescriptions)
            {
                // Proportional width, e.g. 3 of 12 items over 364 gives 91; a zero total gives
                // every group zero width.
                double groupWidth = totalItems > 0 ? group.ItemsCount / totalItems * width : 0;
                // The offset runs to the right edge of this group, so the text below is placed
                // back by groupWidth to start 3 px inside the group's left edge.
                offset += groupWidth;
                drawingContext.PushTransform(new TranslateTransform(offset, 0));

                var text = new FormattedText(
                    string.Format((string)lsVsQpMSa58m6dllly.LGo4XvshrODqH6IZHW.ztgN9wNI2Y(982), group.Name, group.ItemsCount),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    ResourceConstants.DefaultTypeface,
                    10,
                    brush,
                    this.GetPixelsPerDip());
                // The label is clipped to the segment minus 2 px and trimmed with an ellipsis. It
                // is clamped at zero because a segment narrower than 2 px would give a negative
                // width.
                text.MaxTextWidth = Math.Max(0, groupWidth - 2);
                text.MaxTextHeight = textHeight;
                text.Trimming = TextTrimming.CharacterEllipsis;

                drawingContext.DrawText(text, new Point(-groupWidth + 3, 3));
                // This pops the per-group transform so that offsets do not stack; the pop after
                // the loop undoes the margin transform.
                drawingContext.Pop();
            }

            drawingContext.Pop();
        }
    }
}

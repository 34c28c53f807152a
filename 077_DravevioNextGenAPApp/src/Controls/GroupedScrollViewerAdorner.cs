/*
 * Draws a strip of text labels along the bottom of a GroupedScrollViewer, one label per horizontal
 * bar group, each given a width in proportion to that group's share of all items. Create attaches
 * the adorner to the element's adorner layer, and OnRender then lays out the labels left to right.
 * The two event handlers only invalidate the visual, which makes WPF call OnRender again. The
 * adorned element must be a GroupedScrollViewer, because each access casts to it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Specialized;
using System.Windows;
using Core.Lib.Extensions;

namespace Dravevio.NextGenAP.App.Controls;

internal partial class GroupedScrollViewerAdorner : Adorner
{
    /// <summary>
    /// When no adorner layer exists above the element, GetAdornerLayer returns null and nothing is
    /// attached; a non-Visual or non-UIElement argument fails the casts.
    /// </summary>
    public static void Create(object c)
    {
        var layer = (AdornerLayer)AdornerLayer.GetAdornerLayer((Visual)c);
        if (layer == null)
        {
            return;
        }

        layer.Add(new GroupedScrollViewerAdorner((UIElement)c));
    }

    private void OnGroupChanged(object c, NotifyCollectionChangedEventArgs e)
    {
        this.InvalidateVisual();
    }

    private void OnVisibilityChanged(object c, DependencyPropertyChangedEventArgs e)
    {
        this.InvalidateVisual();
    }

    /// <summary>
    /// Draws nothing while hidden. If every group has zero items the total is zero and every
    /// width is zero.
    /// </summary>
    protected override void OnRender(DrawingContext c)
    {
        double totalItemCount;
        if (((GroupedScrollViewer)this.AdornedElement).IsVisible)
        {
            totalItemCount = ((GroupedScrollViewer)this.AdornedElement).HorizontalBarGroupDescriptions.Sum(x => x.ItemsCount);

            // An 18-pixel margin on each side leaves width = ActualWidth - 36, and the labels sit
            // in a 17-pixel band at the bottom.
            int margin = 18;
            double width = ((GroupedScrollViewer)this.AdornedElement).ActualWidth - margin * 2;
            double height = ((GroupedScrollViewer)this.AdornedElement).ActualHeight;
            int textHeight = 17;

            c.PushTransform(new TranslateTransform(margin, height - textHeight));

            var brush = new SolidColorBrush(Color.FromArgb(255, 3, 3, 3));
            double posX = 0;

            foreach (GroupDescription group in ((GroupedScrollViewer)this.AdornedElement).HorizontalBarGroupDescriptions)
            {
                double itemWidth;

                // With counts 2 and 6 and a width of 400, the widths are 100 and 300; posX becomes
                // each group's right edge (100, then 400), so drawing at -itemWidth + 3 starts the
                // text 3 px inside the group's left edge.
                itemWidth = totalItemCount > 0 ? (group.ItemsCount / totalItemCount) * width : 0;
                posX += itemWidth;

                c.PushTransform(new TranslateTransform(posX, 0));

                var formattedText = new FormattedText(string.Format("{0} : {1}", group.Name, group.ItemsCount), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, Dravevio.NextGenAP.Controls.Resources.ResourceConstants.DefaultTypeface, 10, brush, this.GetPixelsPerDip());

                // Max keeps the width from going negative for slots under 2 px, which
                // FormattedText rejects; longer text ends in an ellipsis.
                formattedText.MaxTextWidth = Math.Max(0, itemWidth - 2);
                formattedText.MaxTextHeight = textHeight;
                formattedText.Trimming = TextTrimming.CharacterEllipsis;
                c.DrawText(formattedText, new Point(-itemWidth + 3, 3));

                // Popping each group's translate keeps offsets from stacking, because posX already
                // holds the running sum; the final Pop removes the margin transform.
                c.Pop();
            }
            c.Pop();
        }
    }
}

/*
 * Draws a strip of text labels along the bottom of a grouped scroll viewer, with one label for
 * each horizontal-bar group description. Each label's width is in proportion to that group's item
 * count. The visibility and collection-changed handlers call InvalidateVisual so that OnRender
 * runs again with current data. The namespace below declares message types that carry requests
 * about expanders and the user interface.
 */
namespace ScrollViewerAdorners {
    using System;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    using Dravevio.NextGenAP.Controls.Resources;
    using Dravevio.NextGenAP.App.Controls;
    using ExtensionMethods = Core.Lib.Extensions.ExtensionMethods;

    internal partial class GroupBarAdorner : System.Windows.Documents.Adorner {
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// If the element has no adorner layer above it, nothing is attached. An argument that is
        /// not a UIElement makes the casts throw.
        /// </summary>
        public static void AttachAdorner(object adornedElement) {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer((Visual)adornedElement);
            if (adornerLayer != null) {
                adornerLayer.Add(new GroupBarAdorner((UIElement)adornedElement));
            }
        }

        private void OnHorizontalBarGroupDescriptionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext) {
            var viewer = (GroupedScrollViewer)scrollViewer;
            if (!viewer.IsVisible) {
                return;
            }

            double totalItems = viewer.HorizontalBarGroupDescriptions.Sum(groupDescription => groupDescription.ItemsCount);
            // Returning here when there are no items keeps the widths below from dividing by zero.
            if (totalItems == 0) {
                return;
            }

            int nudge = 18;
            // Leaves an 18-pixel margin on each side: a 500-pixel viewer gives 464 pixels to share
            // among the groups.
            double unscaledWidth = viewer.IsVisible ? viewer.ActualWidth - nudge * 2 : 0d;
            double actualHeight = viewer.ActualHeight;
            int barHeight = 17;

            // Moves the origin to the left margin and up to the top of the 17-pixel bar at the
            // viewer's bottom.
            drawingContext.PushTransform(new TranslateTransform(nudge, actualHeight - barHeight));
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(255, 3, 3, 3));
            double x = 0d;
            foreach (GroupDescription groupDescription in viewer.HorizontalBarGroupDescriptions) {
                // With counts 2 and 6 (total 8) and 464 pixels, the widths are 116 and 348, so x
                // becomes 116 and then 464.
                double width = groupDescription.ItemsCount / totalItems * unscaledWidth;
                x += width;
                // The label for each group is placed relative to x, which is the right edge of
                // that group's segment.
                drawingContext.PushTransform(new TranslateTransform(x, 0d));
                FormattedText formattedText = new FormattedText(
                    string.Format("{0} ({1})", groupDescription.Name, groupDescription.ItemsCount),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    ResourceConstants.DefaultTypeface,
                    10d,
                    brush,
                    ExtensionMethods.GetPixelsPerDip(this));
                formattedText.MaxTextWidth = Math.Max(0d, width - 2d);
                formattedText.MaxTextHeight = barHeight;
                formattedText.Trimming = TextTrimming.CharacterEllipsis;
                // The text starts 3 pixels inside the segment's left edge. MaxTextWidth trims it
                // with an ellipsis so it stays within the segment.
                drawingContext.DrawText(formattedText, new Point(-width + 3d, 3d));
                // Undoes this group's translate so the next one is measured from the margin origin
                // again.
                drawingContext.Pop();
            }
            // Matches the outer PushTransform.
            drawingContext.Pop();
        }
    }
}

namespace Dravevio.NextGenAP.App.Messages {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Dravevio.NextGenAP.Core.Drive;
    using Dravevio.NextGenAP.Core.Messages;
    using Dravevio.Tools.Common.Messaging;

    /// <summary>
    /// Carries the name of the output group whose expander should open.
    /// </summary>
    public class ExpandOutputExpanderMessage : BaseDriveConnectionMessage {
        public string OutputGroupName { get; set; }
    }

    public class ExpandInputExpanderMessage : BaseDriveConnectionMessage {
        public string InputGroupName { get; set; }
    }

    public class UpdateUserInterfaceMessage : BaseDriveConnectionMessage {
        public bool IsEditOrDemoMode { get; set; }
    }

    public class DisableUserInterfaceMessage : BaseDriveConnectionMessage {
    }

    public class EnableUserInterfaceMessage : BaseDriveConnectionMessage {
    }

    public class SaveToFileMessage : BaseDriveConnectionMessage {
    }
}

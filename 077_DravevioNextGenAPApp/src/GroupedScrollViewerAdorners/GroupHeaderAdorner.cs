/*
 * Draws a strip of text labels along the bottom of a GroupedScrollViewer, one per entry in its
 * HorizontalBarGroupDescriptions. Each label sits in a segment whose width is that group's share
 * of the total item count. AttachAdorner creates the adorner and adds it to the control's adorner
 * layer. The two event handlers only invalidate the adorner, so every change is drawn by a fresh
 * OnRender pass. The static helpers each take object-typed arguments, cast them to the WPF or
 * library type, and make a single call; an argument of the wrong type throws InvalidCastException.
 */
using Dravevio.NextGenAP.App.Controls;
using Dravevio.NextGenAP.Controls.Resources;
using Core.Lib;
using Core.Lib.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
namespace GroupedScrollViewerAdorners
{
    internal partial class GroupHeaderAdorner : Adorner
    {
        /// <summary>
        /// Invalidates this adorner so WPF runs OnRender again. OnRender rechecks visibility and
        /// draws nothing while the control is hidden.
        /// </summary>
        private void OnAdornedVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GroupHeaderAdorner.Redraw(this);
        }

        /// <summary>
        /// Silently does nothing when no adorner layer is found above the control. Each call adds a
        /// new adorner, so calling it twice for one control draws the labels twice.
        /// </summary>
        public static void AttachAdorner(object control)
        {
            AdornerLayer adornerLayer = (AdornerLayer)GroupHeaderAdorner.FindAdornerLayer(control);
            if (adornerLayer == null)
                return;
            GroupHeaderAdorner.AddAdorner(adornerLayer, new GroupHeaderAdorner((UIElement)control));
        }

        /// <summary>
        /// Adding, removing or replacing a group changes both the total and each segment width, so
        /// the whole strip is redrawn.
        /// </summary>
        private void OnGroupDescriptionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            GroupHeaderAdorner.Redraw(this);
        }

        /// <summary>
        /// Draws nothing while the adorned control is not visible.
        /// </summary>
        protected override void OnRender(DrawingContext c)
        {
            if (!GroupHeaderAdorner.IsControlVisible(this.adornedControl))
                return;
            // If every group has zero items this total is zero, so each segment is given zero width.
            double totalItems = ((GroupedScrollViewer)this.adornedControl).HorizontalBarGroupDescriptions.Sum<GroupDescription>(x => GroupHeaderAdorner.GetItemsCount(x));
            // Leaves 18 units of padding at the left and right ends. For example, an ActualWidth
            // of 436 gives a drawable width of 400.
            int margin = 18;
            double width = GroupHeaderAdorner.IsControlVisible(this.adornedControl) ? GroupHeaderAdorner.GetActualWidth(this.adornedControl) - margin * 2 : 0.0;
            double height = GroupHeaderAdorner.GetActualHeight(this.adornedControl);
            int textHeight = 17;
            // Moves the origin to the left margin, 17 units above the bottom edge, so every label
            // is drawn inside that bottom strip.
            GroupHeaderAdorner.PushTranslation(c, new TranslateTransform((double)margin, height - textHeight));
            // Opaque, near-black brush (alpha 255, RGB 3,3,3).
            Brush brush = new SolidColorBrush(GroupHeaderAdorner.MakeColor(byte.MaxValue, 3, 3, 3));
            // Running right edge of the segments drawn so far, measured from the left margin.
            double offset = 0.0;
            IEnumerator<GroupDescription> enumerator = ((GroupedScrollViewer)this.adornedControl).HorizontalBarGroupDescriptions.GetEnumerator();
            try
            {
                while (GroupHeaderAdorner.AdvanceEnumerator(enumerator))
                {
                    GroupDescription current = enumerator.Current;
                    // Segment width is proportional to the item count. With counts 10 and 30 and a
                    // width of 400, the segments are 100 and 300 wide.
                    double segmentWidth = totalItems > 0.0 ? GroupHeaderAdorner.GetItemsCount(current) / totalItems * width : 0.0;
                    offset += segmentWidth;
                    // Shifts to the right edge of the current segment. The line-65 Pop removes
                    // this shift before the next group, so each shift is relative to the outer
                    // margin translation only.
                    GroupHeaderAdorner.PushTranslation(c, new TranslateTransform(offset, 0.0));
                    // The label comes from message 982, formatted with the group name and item
                    // count, in the default typeface at size 10, scaled for the visual's DPI.
                    FormattedText formattedText = new FormattedText((string)GroupHeaderAdorner.FormatText(GroupHeaderAdorner.GetMessageText(982), GroupHeaderAdorner.GetGroupName(current), (object)GroupHeaderAdorner.GetItemsCount(current)), (CultureInfo)GroupHeaderAdorner.GetCurrentCulture(), FlowDirection.LeftToRight, (Typeface)GroupHeaderAdorner.GetDefaultTypeface(), 10.0, brush, GroupHeaderAdorner.GetDipScale(this));
                    // Keeps a 2-unit gap to the next label and never passes a negative width for
                    // very narrow segments.
                    GroupHeaderAdorner.SetMaxTextWidth(formattedText, GroupHeaderAdorner.MaxOf(0.0, segmentWidth - 2.0));
                    GroupHeaderAdorner.SetMaxTextHeight(formattedText, (double)textHeight);
                    GroupHeaderAdorner.SetTrimming(formattedText, TextTrimming.CharacterEllipsis);
                    // Steps back to the segment's left edge plus 3. For the first segment at
                    // offset 100, x is -97, so the text starts 3 units inside the margin.
                    GroupHeaderAdorner.DrawFormattedText(c, formattedText, new Point(-segmentWidth + 3.0, 3.0));
                    GroupHeaderAdorner.PopDrawing(c);
                }
            }
            finally
            {
                // Runs even if drawing throws, so the enumerator is always released.
                if (enumerator != null)
                    GroupHeaderAdorner.DisposeEnumerator(enumerator);
            }
            // Pops the margin translation pushed before the loop; every Push must be matched by a
            // Pop.
            GroupHeaderAdorner.PopDrawing(c);
        }

        internal static object GetLogger() => Core.Lib.BaseClass.Logger.Instance;
        /// <summary>
        /// Looks up a localized format string by its index in the message table.
        /// </summary>
        internal static object GetMessageText(int index) => MessageCatalog.MessageTable.GetString(index);
        internal static void LogError(object logger, object message) => ((Core.Lib.Interface.ICustomLogger)logger).Error((string)message);
        internal static void SetHitTestVisible(object element, bool value) => ((UIElement)element).IsHitTestVisible = value;
        internal static void AddCollectionChangedHandler(object collection, object handler) => ((ObservableCollection<GroupDescription>)collection).CollectionChanged += (NotifyCollectionChangedEventHandler)handler;
        internal static void AddVisibilityChangedHandler(object element, object handler) => ((UIElement)element).IsVisibleChanged += (DependencyPropertyChangedEventHandler)handler;
        internal static void Redraw(object element) => ((UIElement)element).InvalidateVisual();
        internal static object FindAdornerLayer(object visual) => AdornerLayer.GetAdornerLayer((Visual)visual);
        internal static void AddAdorner(object adornerLayer, object adorner) => ((AdornerLayer)adornerLayer).Add((Adorner)adorner);
        internal static bool IsControlVisible(object element) => ((UIElement)element).IsVisible;
        internal static double GetActualWidth(object element) => ((FrameworkElement)element).ActualWidth;
        internal static double GetActualHeight(object element) => ((FrameworkElement)element).ActualHeight;
        internal static void PushTranslation(object drawingContext, object transform) => ((DrawingContext)drawingContext).PushTransform((Transform)transform);
        internal static Color MakeColor(byte a, byte r, byte g, byte b) => Color.FromArgb(a, r, g, b);
        internal static int GetItemsCount(object groupDescription) => ((GroupDescription)groupDescription).ItemsCount;
        internal static object GetGroupName(object groupDescription) => ((GroupDescription)groupDescription).Name;
        internal static object FormatText(object format, object arg0, object arg1) => string.Format((string)format, arg0, arg1);
        internal static object GetCurrentCulture() => CultureInfo.CurrentCulture;
        internal static object GetDefaultTypeface() => ResourceConstants.DefaultTypeface;
        /// <summary>
        /// Gives FormattedText the pixels-per-DIP value, so text renders sharply at the monitor's
        /// DPI.
        /// </summary>
        internal static double GetDipScale(object visual) => ((Visual)visual).GetPixelsPerDip();
        internal static double MaxOf(double first, double second) => Math.Max(first, second);
        internal static void SetMaxTextWidth(object formattedText, double value) => ((FormattedText)formattedText).MaxTextWidth = value;
        internal static void SetMaxTextHeight(object formattedText, double value) => ((FormattedText)formattedText).MaxTextHeight = value;
        internal static void SetTrimming(object formattedText, TextTrimming value) => ((FormattedText)formattedText).Trimming = value;
        internal static void DrawFormattedText(object drawingContext, object formattedText, Point origin) => ((DrawingContext)drawingContext).DrawText((FormattedText)formattedText, origin);
        internal static void PopDrawing(object drawingContext) => ((DrawingContext)drawingContext).Pop();
        internal static bool AdvanceEnumerator(object enumerator) => ((IEnumerator)enumerator).MoveNext();
        internal static void DisposeEnumerator(object enumerator) => ((IDisposable)enumerator).Dispose();
    }
}

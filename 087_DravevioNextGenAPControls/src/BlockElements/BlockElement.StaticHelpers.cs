/*
 * Static forwarding helpers on the partial BlockElement class, grouped by concern: collection
 * counts and clearing, dependency-property and binding access, routed events, layout passes,
 * element and block properties, connections, animation, formatted text and drawing. Each method is
 * a single statement that forwards to one member of a collection, WPF object or element type,
 * returning that member's result unchanged. No state is kept here, so the helpers can be called in
 * any order, and any exception the target member raises reaches the caller. A null first argument
 * fails with a NullReferenceException, except on the two purely static argument-taking helpers,
 * GetMaximum and FromMilliseconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using static Dravevio.NextGenAP.Controls.Abstract.Primitives.ExtensionHandle;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Core.Animation;
using Dravevio.NextGenAP.Core.Animation.AnimationParameters;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
    {
        #region Collections

        internal static int GetPlaceholderCount(Collection<BlockIoPlaceholder> placeholders)
        {
            return placeholders.Count;
        }

        internal static int GetPlaceholderListCount(List<BlockIoPlaceholder> placeholders)
        {
            return placeholders.Count;
        }

        internal static int GetIoElementCount(List<BaseIoElement> ioElements)
        {
            return ioElements.Count;
        }

        internal static int GetCollectionCount(ICollection collection)
        {
            return collection.Count;
        }

        /// <summary>
        /// NewItems is null for Remove and Reset notifications, so callers must check it before
        /// iterating.
        /// </summary>
        internal static IList GetNewItems(NotifyCollectionChangedEventArgs e)
        {
            return e.NewItems;
        }

        /// <summary>
        /// OldItems is null for Add and Reset notifications. A Reset carries neither list, so the
        /// caller has to rebuild from the current collection.
        /// </summary>
        internal static IList GetOldItems(NotifyCollectionChangedEventArgs e)
        {
            return e.OldItems;
        }

        /// <summary>
        /// Returns false once the enumerator passes the last item. It must return true before
        /// Current is read.
        /// </summary>
        internal static bool MoveToNext(IEnumerator enumerator)
        {
            return enumerator.MoveNext();
        }

        internal static void DisposeObject(IDisposable disposable)
        {
            disposable.Dispose();
        }

        /// <summary>
        /// Clear drops only the placeholder-to-element pairs. The placeholders and IO elements stay
        /// alive and keep any parent links set through SetParentBlock or SetParentIoElement.
        /// </summary>
        internal static void ClearIoAssignments(Dictionary<BlockIoPlaceholder, BaseIoElement> assignments)
        {
            assignments.Clear();
        }

        internal static void ClearIoElements(List<BaseIoElement> ioElements)
        {
            ioElements.Clear();
        }

        internal static void ClearPlaceholders(Collection<BlockIoPlaceholder> placeholders)
        {
            placeholders.Clear();
        }

        internal static void ClearInputGroups(List<AdditiveInputGroup> inputGroups)
        {
            inputGroups.Clear();
        }

        internal static void RaiseInputCollectionChanged(BlockElement block)
        {
            block.OnInputCollectionChanged();
        }

        internal static void RaiseOutputCollectionChanged(BlockElement block)
        {
            block.OnOutputCollectionChanged();
        }

        #endregion

        #region Dependency Properties and Bindings

        /// <summary>
        /// Returns the effective value, boxed as object. When nothing sets the property, the
        /// metadata default is returned.
        /// </summary>
        internal static object GetPropertyValue(DependencyObject target, DependencyProperty property)
        {
            return target.GetValue(property);
        }

        /// <summary>
        /// Writes a local value, which outranks style and inherited values for this property.
        /// </summary>
        internal static void SetPropertyValue(DependencyObject target, DependencyProperty property, object value)
        {
            target.SetValue(property, value);
        }

        /// <summary>
        /// Source has to be set before the binding is first applied. A Binding already in use is
        /// sealed and throws on modification, and Source cannot be combined with ElementName or
        /// RelativeSource.
        /// </summary>
        internal static void SetBindingSource(Binding binding, object source)
        {
            binding.Source = source;
        }

        /// <summary>
        /// Replaces any binding already on the property and returns the new expression, for example
        /// for UpdateTarget calls.
        /// </summary>
        internal static BindingExpressionBase ApplyBinding(FrameworkElement target, DependencyProperty property,
            BindingBase binding)
        {
            return target.SetBinding(property, binding);
        }

        /// <summary>
        /// Searches the element's resources, then its ancestors, application and theme resources.
        /// It throws ResourceReferenceKeyNotFoundException when the key is not found, instead of
        /// returning null.
        /// </summary>
        internal static object FindElementResource(FrameworkElement element, object resourceKey)
        {
            return element.FindResource(resourceKey);
        }

        #endregion

        #region Events

        /// <summary>
        /// OriginalSource is the element where the event started, before any adjustment for
        /// composited controls, so it can be a template part rather than the element that raised
        /// the event.
        /// </summary>
        internal static object GetOriginalSource(RoutedEventArgs e)
        {
            return e.OriginalSource;
        }

        /// <summary>
        /// The handler delegate must match the routed event's handler type, or AddHandler throws.
        /// This overload is not invoked for events already marked handled.
        /// </summary>
        internal static void AddRoutedHandler(UIElement element, RoutedEvent routedEvent, Delegate handler)
        {
            element.AddHandler(routedEvent, handler);
        }

        /// <summary>
        /// Removal only takes effect for a delegate equal to the one registered. Removing an
        /// unregistered handler does nothing.
        /// </summary>
        internal static void RemoveRoutedHandler(UIElement element, RoutedEvent routedEvent, Delegate handler)
        {
            element.RemoveHandler(routedEvent, handler);
        }

        internal static void CallOnUnloaded(BaseElement element)
        {
            element.OnUnloaded();
        }

        internal static void CallOnLoaded(BaseElement element)
        {
            element.OnLoaded();
        }

        #endregion

        #region Layout

        /// <summary>
        /// Measure and arrange passes are queued, not run at once. Invalidating measure also leads
        /// to a new arrange.
        /// </summary>
        internal static void InvalidateElementMeasure(UIElement element)
        {
            element.InvalidateMeasure();
        }

        internal static void InvalidateElementArrange(UIElement element)
        {
            element.InvalidateArrange();
        }

        /// <summary>
        /// Schedules a new layout pass that ends with OnRender being called again for the element.
        /// </summary>
        internal static void InvalidateElementVisual(UIElement element)
        {
            element.InvalidateVisual();
        }

        /// <summary>
        /// Sets the Panel.ZIndex attached property. Among siblings, a higher value draws on top,
        /// and equal values keep child order.
        /// </summary>
        internal static void SetElementZIndex(UIElement element, int zIndex)
        {
            Panel.SetZIndex(element, zIndex);
        }

        internal static UIElementCollection GetInternalChildren(BlockElement block)
        {
            return block.InternalChildren;
        }

        internal static void ClearChildren(UIElementCollection children)
        {
            children.Clear();
        }

        /// <summary>
        /// Returns the index at which the child was inserted.
        /// </summary>
        internal static int AddCollectionChild(UIElementCollection children, UIElement child)
        {
            return children.Add(child);
        }

        /// <summary>
        /// DesiredSize read through GetDesiredSize is only current after this Measure call.
        /// </summary>
        internal static void MeasureElement(UIElement element, Size availableSize)
        {
            element.Measure(availableSize);
        }

        internal static Size GetDesiredSize(UIElement element)
        {
            return element.DesiredSize;
        }

        /// <summary>
        /// finalRect is in the parent's coordinate space. For example, Rect(10, 20, 80, 30) places
        /// the element 10 right and 20 down with an 80 by 30 slot.
        /// </summary>
        internal static void ArrangeElement(UIElement element, Rect finalRect)
        {
            element.Arrange(finalRect);
        }

        internal static Size GetLabeledDefaultSize(LabeledElement element)
        {
            return element.DefaultSize;
        }

        internal static Size GetBlockIoElementSize(BlockIoPlaceholder placeholder)
        {
            return placeholder.BlockIoElementSize;
        }

        /// <summary>
        /// Math.Max returns NaN when either argument is NaN, so GetMaximum(3, NaN) is NaN.
        /// </summary>
        internal static double GetMaximum(double first, double second)
        {
            return Math.Max(first, second);
        }

        #endregion

        #region Element Properties

        /// <summary>
        /// ShortName is returned as object, so callers cast it back before string use.
        /// </summary>
        internal static object GetShortName(BaseElement element)
        {
            return element.ShortName;
        }

        internal static void SetShortName(BaseElement element, string shortName)
        {
            element.ShortName = shortName;
        }

        internal static void SetDisplayName(BaseElement element, string displayName)
        {
            element.DisplayName = displayName;
        }

        internal static void SetGroupName(BaseElement element, string groupName)
        {
            element.GroupName = groupName;
        }

        internal static int GetOrder(BaseElement element)
        {
            return element.Order;
        }

        internal static double GetY(BaseElement element)
        {
            return element.Y;
        }

        internal static void SetX(BaseElement element, double x)
        {
            element.X = x;
        }

        internal static void SetY(BaseElement element, double y)
        {
            element.Y = y;
        }

        internal static bool IsElementSelected(BaseElement element)
        {
            return element.IsSelected;
        }

        internal static bool IsInPrintMode(BaseElement element)
        {
            return element.IsPrintMode;
        }

        internal static void ApplyBehaviors(BaseElement element, BehaviorCollection behaviors)
        {
            element.InitializeBehaviors(behaviors);
        }

        internal static void CallInitializeElement(BlockElement block)
        {
            block.InitializeElement();
        }

        internal static object CreateDeepCopy(BaseElement element)
        {
            return element.DeepCopy();
        }

        internal static void CopyBasicProperties(BaseElement target, BaseElement source)
        {
            target.SetBasicProperties(source);
        }

        /// <summary>
        /// Returns the runtime type, not the declared type. A BlockElement-derived instance reports
        /// its own subclass.
        /// </summary>
        internal static Type GetRuntimeType(object instance)
        {
            return instance.GetType();
        }

        /// <summary>
        /// Requires a public parameterless constructor on the type, otherwise Activator throws
        /// MissingMethodException.
        /// </summary>
        internal static object CreateInstanceOf(Type type)
        {
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// The constructor is chosen by the runtime types of the arguments. No match throws
        /// MissingMethodException, and more than one match throws AmbiguousMatchException.
        /// </summary>
        internal static object CreateInstanceWithArguments(Type type, object[] arguments)
        {
            return Activator.CreateInstance(type, arguments);
        }

        #endregion

        #region Block Properties

        internal static void SetIsExtendable(BlockElement block, bool value)
        {
            block.IsExtendable = value;
        }

        internal static void SetMinVisibleInputCount(BlockElement block, int value)
        {
            block.MinVisibleInputCount = value;
        }

        internal static void SetMaxVisibleInputCount(BlockElement block, int value)
        {
            block.MaxVisibleInputCount = value;
        }

        /// <summary>
        /// ExecutionId and BlockIdentifier take uint, so callers cannot pass negative numbers
        /// without an explicit conversion.
        /// </summary>
        internal static void SetExecutionId(BlockElement block, uint value)
        {
            block.ExecutionId = value;
        }

        internal static void SetBlockIdentifier(BlockElement block, uint value)
        {
            block.BlockIdentifier = value;
        }

        internal static object GetExtensionHandle(BlockElement block)
        {
            return block.ExtensionHandle;
        }

        #endregion

        #region Io Elements and Connections

        /// <summary>
        /// Forwards to the connection host, which is passed in by the caller.
        /// </summary>
        internal static void RemoveElementConnections(BaseConnectionHost connectionHost, BaseElement element)
        {
            connectionHost.RemoveConnections(element);
        }

        /// <summary>
        /// Returns whatever AddConnection returns, typed as object for the caller.
        /// </summary>
        internal static object ConnectElements(BaseConnectionHost connectionHost, BaseElement source,
            BaseElement destination)
        {
            return connectionHost.AddConnection(source, destination);
        }

        internal static object GetDiagramOutputPlaceholder(BaseBlockIoElement blockIoElement)
        {
            return blockIoElement.DiagramOutputPlaceholder;
        }

        /// <summary>
        /// Assignment goes through SetIoElement on the placeholder rather than a property setter.
        /// </summary>
        internal static void AssignIoElement(BlockIoPlaceholder placeholder, BaseIoElement ioElement)
        {
            placeholder.SetIoElement(ioElement);
        }

        internal static void SetParentBlock(BlockIoPlaceholder placeholder, BlockElement block)
        {
            placeholder.ParentBlock = block;
        }

        internal static void SetParentIoElement(BlockIoPlaceholder placeholder, BaseIoElement ioElement)
        {
            placeholder.ParentIoElement = ioElement;
        }

        internal static void UpdateIoAddressViewer(BaseIoElement ioElement)
        {
            ioElement.UpdateAddressViewer();
        }

        #endregion

        #region Animation

        /// <summary>
        /// Converts a count of milliseconds, for example 250 gives a TimeSpan of a quarter second.
        /// </summary>
        internal static TimeSpan FromMilliseconds(double milliseconds)
        {
            return TimeSpan.FromMilliseconds(milliseconds);
        }

        internal static void SetAnimation(FrameworkElement element, AnimationEvents animationEvent,
            BaseAnimationParameters parameters)
        {
            // The parameters are registered against the given animation event on the element
            // through AnimationManager.
            AnimationManager.SetAnimationOnEvent(element, animationEvent, parameters);
        }

        #endregion

        #region Text

        /// <summary>
        /// CurrentCulture is per thread, so text built on another thread can use a different
        /// culture.
        /// </summary>
        internal static CultureInfo GetCurrentCulture()
        {
            return CultureInfo.CurrentCulture;
        }

        internal static object GetDefaultTypeface()
        {
            return ResourceConstants.DefaultTypeface;
        }

        /// <summary>
        /// Brushes.Black is a frozen shared brush and cannot be modified. A changeable copy comes
        /// from CloneBrush.
        /// </summary>
        internal static SolidColorBrush GetBlackBrush()
        {
            return Brushes.Black;
        }

        /// <summary>
        /// Pixels per device-independent pixel for the visual's display, for example 1.25 at 120
        /// DPI (120 / 96).
        /// </summary>
        internal static double GetPixelsPerDip(Visual visual)
        {
            return global::Core.Lib.Extensions.ExtensionMethods.GetPixelsPerDip(visual);
        }

        /// <summary>
        /// Alignment applies within MaxTextWidth when that is set, otherwise within the text's own
        /// width.
        /// </summary>
        internal static void SetTextAlignment(FormattedText text, TextAlignment alignment)
        {
            text.TextAlignment = alignment;
        }

        /// <summary>
        /// Trimming only takes effect when MaxTextWidth limits the line, for example with
        /// CharacterEllipsis.
        /// </summary>
        internal static void SetTextTrimming(FormattedText text, TextTrimming trimming)
        {
            text.Trimming = trimming;
        }

        /// <summary>
        /// Lines longer than this width wrap or, with trimming set, are cut.
        /// </summary>
        internal static void SetMaxTextWidth(FormattedText text, double maxWidth)
        {
            text.MaxTextWidth = maxWidth;
        }

        /// <summary>
        /// Width does not include trailing whitespace; FormattedText exposes
        /// WidthIncludingTrailingWhitespace for that.
        /// </summary>
        internal static double GetTextWidth(FormattedText text)
        {
            return text.Width;
        }

        /// <summary>
        /// Height covers all lines after wrapping, so it grows once MaxTextWidth forces extra
        /// lines.
        /// </summary>
        internal static double GetTextHeight(FormattedText text)
        {
            return text.Height;
        }

        /// <summary>
        /// Without a range argument the size applies to the whole text.
        /// </summary>
        internal static void SetTextFontSize(FormattedText text, double fontSize)
        {
            text.SetFontSize(fontSize);
        }

        internal static FontWeight GetSemiBoldWeight()
        {
            return FontWeights.SemiBold;
        }

        /// <summary>
        /// Like the size, the weight is applied to every character of the text.
        /// </summary>
        internal static void SetTextFontWeight(FormattedText text, FontWeight fontWeight)
        {
            text.SetFontWeight(fontWeight);
        }

        /// <summary>
        /// True for null, empty and whitespace-only input, for example "" and "   ".
        /// </summary>
        internal static bool IsBlank(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Clone returns a modifiable copy even when the source brush is frozen.
        /// </summary>
        internal static Brush CloneBrush(Brush brush)
        {
            return brush.Clone();
        }

        /// <summary>
        /// Either brush or pen may be null. A null brush leaves the geometry unfilled, and a null
        /// pen leaves it unstroked.
        /// </summary>
        internal static void DrawGeometryOn(DrawingContext drawingContext, Brush brush, Pen pen, Geometry geometry)
        {
            drawingContext.DrawGeometry(brush, pen, geometry);
        }

        internal static void DrawRectangleOn(DrawingContext drawingContext, Brush brush, Pen pen, Rect rectangle)
        {
            drawingContext.DrawRectangle(brush, pen, rectangle);
        }

        /// <summary>
        /// origin is the top-left corner of the text's layout box, not its baseline.
        /// </summary>
        internal static void DrawTextAt(DrawingContext drawingContext, FormattedText text, Point origin)
        {
            drawingContext.DrawText(text, origin);
        }

        internal static object GetIoGroup(BlockIoPlaceholder placeholder)
        {
            return placeholder.IoGroup;
        }

        /// <summary>
        /// The name is requested with the block's selection state, so it can differ between
        /// selected and unselected blocks.
        /// </summary>
        internal static object GetIoGroupName(BaseIoGroup ioGroup, bool blockIsSelected)
        {
            return ioGroup.GetIoGroupName(blockIsSelected);
        }

        internal static void RenderIoGroup(BaseIoGroup ioGroup, DrawingContext drawingContext, Point point,
            bool blockIsSelected)
        {
            ioGroup.RenderIoGroupFigure(drawingContext, point, blockIsSelected);
        }

        internal static Point GetTextPosition(BaseIoGroup ioGroup)
        {
            return ioGroup.TextPosition;
        }

        /// <summary>
        /// Offsets are added through PointExtensions.Translate, which returns a Point.
        /// </summary>
        internal static Point TranslatePoint(Point point, double offsetX, double offsetY)
        {
            return PointExtensions.Translate(point, offsetX, offsetY);
        }

        internal static Point GetStartingPoint(PlaceholderDrawingData drawingData)
        {
            return drawingData.StartingPoint;
        }

        internal static object GetPathSegments(PlaceholderDrawingData drawingData)
        {
            return drawingData.PathSegments;
        }

        internal static object GetBorderBrush(PlaceholderDrawingData drawingData)
        {
            return drawingData.BorderBrush;
        }

        /// <summary>
        /// Sets where the figure's first segment starts.
        /// </summary>
        internal static void SetStartPoint(PathFigure figure, Point startPoint)
        {
            figure.StartPoint = startPoint;
        }

        /// <summary>
        /// When true, the figure is closed with a line from the end of its last segment back to
        /// StartPoint.
        /// </summary>
        internal static void SetIsClosed(PathFigure figure, bool isClosed)
        {
            figure.IsClosed = isClosed;
        }

        /// <summary>
        /// Segment creation is left to the placeholder, which appends to the given figure starting
        /// at point.
        /// </summary>
        internal static void AppendPlaceholderSegments(BlockIoPlaceholder placeholder, PathFigure figure, Point point)
        {
            placeholder.AddFigureSegments(figure, point);
        }

        internal static object CreatePlaceholderSegment(BlockIoPlaceholder placeholder, Point point)
        {
            return placeholder.CreateSegment(point);
        }

        internal static PathSegmentCollection GetFigureSegments(PathFigure figure)
        {
            return figure.Segments;
        }

        /// <summary>
        /// Segments are drawn in insertion order, each continuing from the end of the one before.
        /// </summary>
        internal static void AddSegment(PathSegmentCollection segments, PathSegment segment)
        {
            segments.Add(segment);
        }

        #endregion
    }
}

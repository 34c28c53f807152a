/*
 * Highlights where a dragged sequence state element could be placed on a sequence host. A drag
 * entering the host records the dragged element. Each arrange pass then asks the host for the next
 * free position and stores it in a list shared through the resolved SequenceHostHelper. A drag
 * over the host turns drawing on, and OnRender outlines the element's default size at each stored
 * position. Leaving the drag, or either ClearAdorner call, turns drawing off again.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Models;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
	public partial class SequenceStatePositionsAdorner : AccessableAdorner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDragEnter(object b, DragEventArgs c)
		{
			SequenceStateElementDropInfo sequenceStateElementDropInfo = c.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
			// Data that is not a state drop info clears the field, so later arrange passes fall
			// back to the base layout.
			if (sequenceStateElementDropInfo == null)
			{
				_draggedElement = null;
				return;
			}
			SequenceStateElement sequenceStateElement = sequenceStateElementDropInfo.Element as SequenceStateElement;
			// If the drop info holds some other element type, the previously recorded element is
			// left in place.
			if (sequenceStateElement != null)
			{
				_draggedElement = sequenceStateElement;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (_draggedElement == null)
			{
				return base.ArrangeOverride(finalSize);
			}
			SequenceHost sequenceHost = AdornedElement as SequenceHost;
			if (sequenceHost == null)
			{
				// An adorned element that is not a SequenceHost gets no size and no position.
				return new Size(0.0, 0.0);
			}
			List<Point> lastAvailableSequenceStatePositions = ((SequenceHostHelper)SequenceHostHelper.Resolve()).LastAvailableSequenceStatePositions;
			// The list is emptied on each pass, so it holds at most the latest position.
			lastAvailableSequenceStatePositions.Clear();
			Point point = sequenceHost.GetNextAvailablePosition(_draggedElement);
			// Both coordinates must be strictly positive, so a result of (0, 40) is discarded and
			// nothing is drawn.
			if (point.X > 0.0 && point.Y > 0.0)
			{
				lastAvailableSequenceStatePositions.Add(point);
			}
			return base.ArrangeOverride(finalSize);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDragOver(object b, DragEventArgs c)
		{
			SequenceStateElementDropInfo sequenceStateElementDropInfo = c.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
			if (sequenceStateElementDropInfo == null)
			{
				return;
			}
			SequenceStateElement sequenceStateElement = sequenceStateElementDropInfo.Element as SequenceStateElement;
			if (sequenceStateElement == null)
			{
				return;
			}
			// Drawing is turned on only when the element has no SequenceHost ancestor. An element
			// already inside a host shows no placement outline.
			if (((FrameworkElement)sequenceStateElement).GetParent<SequenceHost>() == null)
			{
				_showPositions = true;
				InvalidateVisual();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDragLeave(object b, DragEventArgs c)
		{
			ClearAdorner();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Initialize(BaseConnectionHost associatedObject)
		{
			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
			if (adornerLayer == null)
			{
				return;
			}
			// The check means repeated calls leave only one such adorner on the host.
			Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
			if (adorners == null || !adorners.OfType<SequenceStatePositionsAdorner>().Any())
			{
				adornerLayer.Add(new SequenceStatePositionsAdorner(associatedObject));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRender(DrawingContext drawingContext)
		{
			if (!_showPositions)
			{
				return;
			}
			Brush brush = FindResource(ResourceManager.ColorsAndBrushes + BrushesConstants.SequenceCompatibleStateElementBrush) as Brush;
			Brush brush2 = FindResource(ResourceManager.ColorsAndBrushes + BrushesConstants.SequenceDraggedCompatibleStateElementBrush) as Brush;
			double num = 0.0;
			foreach (Point point in ((SequenceHostHelper)SequenceHostHelper.Resolve()).LastAvailableSequenceStatePositions)
			{
				// The corner radius is half the element's height, so a 40-high element gets a
				// radius of 20 and fully rounded ends.
				num = _draggedElement.DefaultSize.Height / 2.0;
				// The rectangle is drawn at the origin and shifted to the stored point. Pop undoes
				// the shift before the next point.
				drawingContext.PushTransform(new TranslateTransform(point.X, point.Y));
				drawingContext.DrawRoundedRectangle(brush, new Pen(brush2, 1.0), new Rect(0.0, 0.0, _draggedElement.DefaultSize.Width, _draggedElement.DefaultSize.Height), num, num);
				drawingContext.Pop();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearAdorner(BaseConnectionHost associatedObject)
		{
			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
			if (adornerLayer == null)
			{
				return;
			}
			Adorner[] array = adornerLayer.GetAdorners(associatedObject);
			if (array == null)
			{
				return;
			}
			SequenceStatePositionsAdorner stateAdorner = array.OfType<SequenceStatePositionsAdorner>().FirstOrDefault<SequenceStatePositionsAdorner>();
			if (stateAdorner != null)
			{
				// This only hides the adorner; it stays in the layer for later drags.
				stateAdorner.ClearAdorner();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAdorner()
		{
			// The stored positions are kept, but OnRender skips drawing them while this flag is
			// false.
			_showPositions = false;
			InvalidateVisual();
		}
	}
}

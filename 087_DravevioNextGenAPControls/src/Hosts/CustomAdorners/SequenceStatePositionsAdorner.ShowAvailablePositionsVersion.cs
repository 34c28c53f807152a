/*
 * Draws rounded outlines on a connection host where a dragged sequence state could be placed. Drag
 * handlers on the host record the dragged state on enter, raise a show flag on over and lower it
 * on leave. Each InvalidateVisual forces a layout pass, then a render. ArrangeOverride refills the
 * shared LastAvailableSequenceStatePositions list, and OnRender then draws one outline per entry
 * in it.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Models;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class SequenceStatePositionsAdorner : AccessableAdorner
    {
        /// <summary>The state being dragged over the host, null when none is.</summary>
        private SequenceStateElement sequenceStateBlock;

        /// <summary>
        /// Set by OnDragOver and reset by ClearAdorner; OnRender draws nothing while it is false.
        /// </summary>
        private bool _showAvailablePositions;

        public SequenceStatePositionsAdorner(BaseConnectionHost associatedObject) : base(associatedObject)
        {
            // With hit testing off, the adorner does not sit in the way of drag and drop on the
            // host beneath it.
            IsHitTestVisible = false;
            // Passing true lets the adorner see drag events even after the host or its children
            // mark them handled.
            associatedObject.AddHandler(DragEnterEvent, new DragEventHandler(OnDragEnter), true);
            associatedObject.AddHandler(DragOverEvent, new DragEventHandler(OnDragOver), true);
            associatedObject.AddHandler(DragLeaveEvent, new DragEventHandler(OnDragLeave), true);
        }

        public static void Initialize(BaseConnectionHost associatedObject)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (adornerLayer != null)
            {
                Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
                // Adds one only when none of this type is on the layer yet, so repeated calls keep
                // a single instance per host.
                if (adorners == null || !adorners.OfType<SequenceStatePositionsAdorner>().Any())
                {
                    adornerLayer.Add(new SequenceStatePositionsAdorner(associatedObject));
                }
            }
        }

        public static void ClearAdorner(BaseConnectionHost associatedObject)
        {
            AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
            if (adornerLayer != null)
            {
                Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
                if (adorners != null)
                {
                    var adorner = adorners.OfType<SequenceStatePositionsAdorner>().FirstOrDefault();
                    if (adorner != null)
                    {
                        adorner.ClearAdorner();
                    }
                }
            }
        }
        public void ClearAdorner()
        {
            // Only the flag is reset; the remembered state element and the shared position list
            // keep their values.
            _showAvailablePositions = false;
            InvalidateVisual();
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            ClearAdorner();
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Drags carrying another drop info kind leave the field null.
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
            if (dropInfo == null)
            {
                sequenceStateBlock = null;
                return;
            }
            if (dropInfo.Element is SequenceStateElement)
            {
                sequenceStateBlock = dropInfo.Element as SequenceStateElement;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
            if (dropInfo == null) return;
            var element = dropInfo.Element as SequenceStateElement;
            if (element == null) return;
            // The flag is raised only when GetParent<SequenceHost>() returns null for the dragged
            // element; otherwise it stays as it was.
            if (element.GetParent<SequenceHost>() == null)
            {
                _showAvailablePositions = true;
                InvalidateVisual();
            }
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_showAvailablePositions) return;

            Brush fillBrush = FindResource("DRAVEVIO.Brush.Secundary.Default") as Brush;
            Brush strokeBrush = FindResource("DRAVEVIO.Brush.Secundary.Border.Default") as Brush;

            foreach (var position in SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions)
            {
                drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));
                // Half the height as both radii gives rounded ends: a 120 by 40 default size draws
                // a 120 by 40 rectangle with radius 20.
                var heigth = sequenceStateBlock.DefaultSize.Height / 2;
                drawingContext.DrawRoundedRectangle(fillBrush, new Pen(strokeBrush, 1.0), new Rect(0, 0, sequenceStateBlock.DefaultSize.Width, sequenceStateBlock.DefaultSize.Height), heigth, heigth);
                drawingContext.Pop();
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (sequenceStateBlock == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            // For an adorned element that is not a SequenceHost, the adorner arranges to zero
            // size.
            var host = ((Visual)AdornedElement) as SequenceHost;
            if (host == null)
            {
                return default(Size);
            }

            var positions = SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions;
            // The shared list is rebuilt on each arrange, so afterwards it holds at most the one
            // position computed here.
            positions.Clear();
            var position = host.GetNextAvailablePosition(sequenceStateBlock);
            // A position with a coordinate of zero or less is dropped, so (0, 50) draws nothing
            // while (10, 50) does.
            if (position.X > 0d && position.Y > 0d)
            {
                positions.Add(position);
            }

            return base.ArrangeOverride(finalSize);
        }
    }
}

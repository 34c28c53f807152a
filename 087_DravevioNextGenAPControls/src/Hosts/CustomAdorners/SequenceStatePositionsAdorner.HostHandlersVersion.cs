/*
 * Shows a rounded highlight where a dragged sequence state element would be placed, but only for
 * an element that is not yet inside a sequence host. Drag enter stores the dragged element and
 * switches the adorner on, while drop and drag leave switch it off. During arrange, the adorned
 * host's next free position is written into a list held by SequenceHostHelper. Render then draws
 * one rectangle for each entry in that list. The static members attach one adorner per host and
 * switch an attached one off.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;

public partial class SequenceStatePositionsAdorner : AccessableAdorner
{
    protected override Size ArrangeOverride(Size finalSize)
    {
        // With nothing being dragged, the shared position list is left holding whatever it last
        // held.
        if (_draggedElement is null)
        {
            return base.ArrangeOverride(finalSize);
        }

        var sequenceHost = AdornedElement as SequenceHost;
        if (sequenceHost is null)
        {
            // An adorned element that is not a SequenceHost gets a zero size here, and no
            // positions are worked out.
            return default;
        }

        var availableStatePositions = SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions;
        // The list is shared through the helper and read by OnRender, so it is emptied first to
        // hold only the current drag's position.
        availableStatePositions.Clear();

        var nextAvailablePosition = sequenceHost.GetNextAvailablePosition(_draggedElement);

        // A position with a zero or negative coordinate, for example (0, 80), is not added, so the
        // list stays empty and nothing is drawn.
        if (nextAvailablePosition.X > 0 && nextAvailablePosition.Y > 0)
        {
            availableStatePositions.Add(nextAvailablePosition);
        }

        return base.ArrangeOverride(finalSize);
    }

    #region Event Handling

    private void Host_DragEnter(object sender, DragEventArgs e)
    {
        // Data stored under the base key but of another drop info type casts to null, which also
        // forgets any earlier dragged element.
        var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;

        if (dropInfo is null)
        {
            _draggedElement = null;
            return;
        }

        if (dropInfo.Element is SequenceStateElement element)
        {
            _draggedElement = element;

            // An element already inside a sequence host is remembered, but it does not switch the
            // highlight on.
            if (element.GetParent<SequenceHost>() is null)
            {
                IsActive = true;
                InvalidateVisual();
            }
        }
    }

    private void Host_Drop(object sender, DragEventArgs e)
    {
        var dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;

        if (dropInfo is null)
        {
            return;
        }

        if (dropInfo.Element is not SequenceStateElement element)
        {
            return;
        }

        // A state that already belongs to a sequence host is being moved, not added, so no
        // highlight was switched on for it.
        if (element.GetParent<SequenceHost>() is not null)
        {
            return;
        }

        ClearAdorner();
    }

    private void Host_Dragleave(object sender, DragEventArgs e)
    {
        ClearAdorner();
    }

    #endregion Event Handling

    #region accessable

    protected override void OnRender(DrawingContext drawingContext)
    {
        if (IsActive is false)
        {
            return;
        }

        var mainBrush = FindResource(ResourceKeys.ApFormDragHoveredBrush) as Brush;
        var penBrush = FindResource(ResourceKeys.ApFormWithCompositionMoveBrush) as Brush;
        foreach (var position in SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions)
        {
            // Half the height makes the ends fully round; a default size of 160 by 40 gives a
            // corner radius of 20.
            var cornerRadius = _draggedElement.DefaultSize.Height / 2;
            // The rectangle is drawn at the origin and moved to the position. Pop undoes the move
            // so the offsets do not add up over the loop.
            drawingContext.PushTransform(new TranslateTransform(position.X, position.Y));
            {
                drawingContext.DrawRoundedRectangle(
                    mainBrush,
                    new Pen(penBrush, 1),
                    new Rect(0, 0, _draggedElement.DefaultSize.Width, _draggedElement.DefaultSize.Height),
                    radiusX: cornerRadius, radiusY: cornerRadius);
            }
            drawingContext.Pop();
        }
    }

    #endregion accessable

    #region Static Members

    /// <summary>
    /// Initializes an instance of <see cref="SequenceStatePositionsAdorner"/> which adds it
    /// to the adorner layer of the associated object.
    /// </summary>
    /// 
    /// <param name="associatedObject">
    /// Associated object of type <see cref="SequenceHost"/>.
    /// </param>
    public static void Initialize(BaseConnectionHost associatedObject)
    {
        var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
        if (adornerLayer is null)
        {
            return;
        }

        var existingAdorners = adornerLayer.GetAdorners(associatedObject);

        if (existingAdorners != null)
        {
            // At most one adorner of this type is added per host, however often this is called.
            if (existingAdorners.OfType<SequenceStatePositionsAdorner>().Any())
            {
                return;
            }
        }

        adornerLayer.Add(new SequenceStatePositionsAdorner(associatedObject));
    }

    /// <summary>
    /// Removes existing <see cref="SequenceStatePositionsAdorner"/>
    /// from adorner layer of the associated object.
    /// </summary>
    /// 
    /// <param name="associatedObject">
    /// Associated object of type <see cref="SequenceHost"/>.
    /// </param>
    public static void ClearAdorner(BaseConnectionHost associatedObject)
    {
        var adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
        if (adornerLayer is null)
        {
            return;
        }

        var existingAdorners = adornerLayer.GetAdorners(associatedObject);

        if (existingAdorners == null)
        {
            return;
        }

        // Only the first adorner of this type is switched off, and it stays in the layer.
        var adorner = existingAdorners.OfType<SequenceStatePositionsAdorner>().FirstOrDefault();

        adorner?.ClearAdorner();
    }

    public void ClearAdorner()
    {
        // Redrawing after IsActive is cleared makes OnRender return early, which removes the
        // highlight; the dragged element is kept.
        IsActive = false;
        InvalidateVisual();
    }

    #endregion Static Members
}

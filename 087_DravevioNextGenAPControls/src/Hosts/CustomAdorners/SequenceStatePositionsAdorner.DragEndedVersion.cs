/*
 * Shows a preview outline of where a dragged sequence state would land on a SequenceHost. Drag
 * handlers record the dragged state and set IsActive. ArrangeOverride asks the host for the next
 * free position and stores it in a list held by SequenceHostHelper.Resolve(). OnRender draws a
 * rounded rectangle of the state's default size at each stored position. The static Initialize
 * adds the adorner to a host only when none is attached, and ClearAdorner turns the preview off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners.Abstract;
using Dravevio.NextGenAP.Controls.Models.DropInfos;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.Hosts.CustomAdorners
{
    public partial class SequenceStatePositionsAdorner : AccessableAdorner
    {
    // Methods
    private void OnDragOver(object sender, DragEventArgs e)
    {
        // The payload is read under the BaseElementDropInfo key. The as-cast yields null for any
        // other drop info type, which clears _sourceState so nothing is drawn.
        SequenceStateElementDropInfo dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
        if (dropInfo == null)
        {
            this._sourceState = null;
        }
        else if (dropInfo.Element is SequenceStateElement)
        {
            this._sourceState = dropInfo.Element as SequenceStateElement;
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override Size ArrangeOverride(Size finalSize)
    {
        if (this._sourceState != null)
        {
            SequenceHost parent = base.AdornedElement as SequenceHost;
            if (parent == null)
            {
                // If the adorned element is not a SequenceHost, arrangement returns a zero size
                // and skips the base layout.
                return default(Size);
            }
            // The list comes from SequenceHostHelper and OnRender reads the same instance.
            // Clearing it on each arrange means only the latest computed position is kept.
            List<System.Windows.Point> availablePositions = SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions;
            availablePositions.Clear();
            Point position = parent.GetNextAvailablePosition(this._sourceState);
            // A position with either coordinate at zero or below counts as "no slot". For example,
            // (0, 120) is skipped and the list stays empty, so nothing is drawn.
            if ((position.X > 0.0) && (position.Y > 0.0))
            {
                availablePositions.Add(position);
            }
        }
        return base.ArrangeOverride(finalSize);
    }

    private void OnDragEnter(object sender, DragEventArgs e)
    {
        SequenceStateElementDropInfo dropInfo = e.Data.GetData(typeof(BaseElementDropInfo)) as SequenceStateElementDropInfo;
        if (dropInfo != null)
        {
            SequenceStateElement state = dropInfo.Element as SequenceStateElement;
            if (state != null)
            {
                // Only a state that is not already inside a SequenceHost activates the preview, so
                // it shows when a state is brought in from outside.
                if (state.GetParent<SequenceHost>() == null)
                {
                    this.IsActive = true;
                    // Asks WPF to call OnRender again so the newly activated preview appears.
                    base.InvalidateVisual();
                }
            }

        }

    }

    private void OnDragEnded(object sender, DragEventArgs e)
    {
        this.ClearAdorner();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Initialize(BaseConnectionHost associatedObject)
    {
        AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(associatedObject);
        if (adornerLayer != null)
        {
            Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
            if (adorners == null)
            {
                adornerLayer.Add(new SequenceStatePositionsAdorner(associatedObject));
                return;
            }
            else
            {
                // Checking for an existing instance keeps repeated calls from stacking several
                // preview adorners on one host.
                if (!adorners.OfType<SequenceStatePositionsAdorner>().Any())
                {
                    adornerLayer.Add(new SequenceStatePositionsAdorner(associatedObject));
                }

            }

        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnRender(DrawingContext drawingContext)
    {
        if (!this.IsActive || this._sourceState == null)
        {
            return;
        }
        Brush linkBrush = this.FindResource((object)"fgBrush") as Brush;
        Brush stateBrush = this.FindResource((object)"bgControlBrush") as Brush;
        foreach (Point position in SequenceHostHelper.Resolve().LastAvailableSequenceStatePositions)
        {
            // Each push is paired with the Pop below, so every rectangle is drawn at its own
            // offset instead of adding to the previous one.
            drawingContext.PushTransform( (Transform) new TranslateTransform(position.X, position.Y));
            // A corner radius of half the height gives fully rounded ends. For example, a height
            // of 40 gives a radius of 20.
            double num = this._sourceState.DefaultSize.Height / 2.0;
            drawingContext.DrawRoundedRectangle(stateBrush, new Pen(linkBrush, 1.0), new Rect(0.0, 0.0, this._sourceState.DefaultSize.Width, this._sourceState.DefaultSize.Height), num, num);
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
        Adorner[] adorners = adornerLayer.GetAdorners(associatedObject);
        if (adorners == null)
        {
            return;
        }
        // Only the first matching adorner on the host is cleared.
        SequenceStatePositionsAdorner sequenceStatePositionsAdorner = (SequenceStatePositionsAdorner)((IEnumerable<Adorner>)adorners).OfType<SequenceStatePositionsAdorner>().FirstOrDefault<SequenceStatePositionsAdorner>();
        if (sequenceStatePositionsAdorner != null)
        {
            sequenceStatePositionsAdorner.ClearAdorner();
        }

    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ClearAdorner()
    {
        // Only IsActive is reset. _sourceState and the shared position list are left as they are,
        // and OnRender returns early while the adorner is inactive.
        this.IsActive = false;
        this.InvalidateVisual();
    }
    } 
}

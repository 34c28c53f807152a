/*
 * Abstract diagram I/O element. It joins an I/O group through `Placeholder` and can carry a
 * `DiagramOutputPlaceholder` that holds a diagram output element to its right. Each measure pass
 * rebuilds the visual children: it strips stale placeholders, output elements and value controls,
 * then adds back the output placeholder, its element and either the editor or the viewer. Arrange
 * sets the output placeholder's absolute X/Y from this element's X/Y and places its child in local
 * coordinates. The delete methods find the owning `DiagramHost`, can save undo state first, and
 * detach connections or remove the element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.IoGroups;
using Dravevio.NextGenAP.Controls.Behaviors;
using Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    public abstract class BaseBlockIoElement : BaseIoElement, IBlockIoPlaceholderDrawing
    {
        /// <summary>
        /// Connects an element to an IoGroup. 
        /// </summary>
        public BlockIoPlaceholder Placeholder { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        /// <summary>
        /// The DiagramOutputPlaceholder placeholder. It is shown if the value of this element is shown in a diagram drawing.
        /// </summary>
        public BlockIoPlaceholder DiagramOutputPlaceholder { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// List of allowed io groups. The default is Free
        /// </summary>
        public List<System.Type> AllowedIoGroups { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseBlockIoElement()
        {
            // By default only the free I/O group is allowed; subclasses can replace the list
            // through the protected setter.
            AllowedIoGroups = new List<System.Type>
            {
                typeof(FreeIoGroup)
            };

            // `AllowedIoGroups` is already populated when this runs.
            InitializeValue();
        }

        public abstract void DrawInputPlaceholder(PathFigure figure, Point startPoint);

        public abstract PlaceholderDrawingData GetInputPlaceholderDrawingData(Point startPoint);

        public abstract void DrawBlockIoElement(ref PathFigure figure);

        public abstract void ConvertsToStandAloneInput();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {
            // The drag and snapping behaviors are added before the base class adds its own, so
            // they come first in the collection.
            behaviors.Add(new IoElementDragBehavior());
            behaviors.Add(new IoSnappingBehavior());
            base.InitializeBehaviors(behaviors);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint)
        {
            Size result;

            // Stale placeholders and output elements are stripped only when an output placeholder
            // exists, because they are re-added below; without this each measure pass would add
            // duplicates.
            if (DiagramOutputPlaceholder != null)
            {
                InternalChildren.OfType<BlockIoPlaceholder>().ToList().ForEach(b => InternalChildren.Remove(b));
                InternalChildren.OfType<BaseDiagramOutputElement>().ToList().ForEach(b => InternalChildren.Remove(b));
            }

            List<UIElement> childrenElements = new List<UIElement>();
            // Value controls are matched by exact type, so subclasses of these controls stay. They
            // are collected first and removed afterwards because removing while enumerating
            // `InternalChildren` breaks the enumeration.
            foreach (object child in InternalChildren)
            {
                if (child.GetType() == typeof(BooleanValueCheckBoxControl) ||
                    child.GetType() == typeof(Viewbox) ||
                    child.GetType() == typeof(TextBox))
                {
                    childrenElements.Add(child as UIElement);
                }
            }

            foreach (var element in childrenElements)
            {
                InternalChildren.Remove(element);
            }

            if (DiagramOutputPlaceholder != null)
            {
                InternalChildren.Add(DiagramOutputPlaceholder);
            }

            if (DiagramOutputPlaceholder?.IoElement != null)
            {
                InternalChildren.Add(DiagramOutputPlaceholder.IoElement);
                // Measuring with infinite space lets `DesiredSize` report the element's natural
                // size.
                DiagramOutputPlaceholder.IoElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            // The value editor or viewer appears only inside a `DiagramHost` and not in short-name
            // mode. When the element is selected and has an editor, the editor wins over the
            // viewer.
            if (this.GetParent<DiagramHost>() != null && DisplayMode != IoDisplayMode.ShortName)
            {
                if (IsSelected && ValueEditor != null)
                {
                    ValueEditor.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    InternalChildren.Add(ValueEditor);
                }
                else if (ValueViewer != null)
                {
                    ValueViewer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    InternalChildren.Add(ValueViewer);
                }
            }

            // The base is measured with `DefaultSize`, and `DefaultSize` is returned whatever the
            // constraint, so extra children placed outside the element never change its reported
            // size.
            result = DefaultSize;
            var result1 = result.Width;
            result = DefaultSize;
            base.MeasureOverride(new Size(result1, result.Height));

            result = DefaultSize;
            var width = result.Width;
            result = DefaultSize;
            return new Size(width, result.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (DiagramOutputPlaceholder != null)
            {
                var diagramOutput = (BaseIoElement)DiagramOutputPlaceholder.IoElement;
                if (diagramOutput != null)
                {
                    // Example: with `DefaultSize` 60x30, `treeDimension` is 60*2/3+10 = 50 and
                    // height is -15. The placeholder goes to (X+50, Y-15) on the diagram, and the
                    // output element is arranged at local (50, -15) with its default width plus
                    // 10.
                    double treeDimension = 2 * DefaultSize.Width / 3 + 10;
                    double height = -DefaultSize.Height / 2;
                    DiagramOutputPlaceholder.X = X + treeDimension;
                    DiagramOutputPlaceholder.Y = Y + height;
                    diagramOutput.Arrange(new Rect(treeDimension, height, diagramOutput.DefaultSize.Width + 10, diagramOutput.DefaultSize.Height));
                }
                else
                {
                    // These are the same offsets as above, applied when the placeholder has no
                    // element yet.
                    var x = X + 2 * DefaultSize.Width / 3 + 10;
                    var y = Y - DefaultSize.Height / 2;
                    DiagramOutputPlaceholder.X = x;
                    DiagramOutputPlaceholder.Y = y;
                }
            }

            // Only controls that the last measure pass actually added get arranged, which is why
            // membership in `InternalChildren` is checked.
            if (DisplayMode != IoDisplayMode.ShortName)
            {
                if (ValueViewer != null && InternalChildren.Contains(ValueViewer))
                {
                    ArrangeViewer(ValueViewer, arrangeBounds);
                }

                if (ValueEditor != null && InternalChildren.Contains(ValueEditor))
                {
                    ArrangeEditor(ValueEditor, arrangeBounds);
                }
            }

            base.ArrangeOverride(arrangeBounds);
            return arrangeBounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ArrangeEditor(UIElement element, Size arrangeBounds)
        {
            if(element == null)
            {
                return;
            }

            // The control's right edge sits 1 unit left of two thirds of this element's width, 1
            // unit below it. Example: `DesiredSize` 60x30 with an editor of 20x16 gives `Rect(19,
            // 31, 20, 16)`.
            element.Arrange(new Rect(2 * DesiredSize.Width / 3 - element.DesiredSize.Width - 1, DesiredSize.Height + 1,
                                        element.DesiredSize.Width, element.DesiredSize.Height));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if(element == null)
            {
                return;
            }

            // The viewer uses the same placement as the editor.
            element.Arrange(new Rect(2 * DesiredSize.Width / 3 - element.DesiredSize.Width - 1, DesiredSize.Height + 1,
                                        element.DesiredSize.Width, element.DesiredSize.Height));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseBlockIoElement ToInput()
        {
            // This returns a deep copy that has no diagram output. Behaviors are detached from the
            // copy's placeholder and its element before both are cleared.
            var newElement = (BaseBlockIoElement)DeepCopy();
            if (newElement.DiagramOutputPlaceholder != null)
            {
                newElement.DiagramOutputPlaceholder.DetachBehaviors();
                if (newElement.DiagramOutputPlaceholder.IoElement != null)
                {
                    newElement.DiagramOutputPlaceholder.IoElement.DetachBehaviors();
                    newElement.DiagramOutputPlaceholder.SetIoElement(null);
                }

                newElement.DiagramOutputPlaceholder = null;
            }

            return newElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected  override void SetPrintMode(bool printModeValue)
        {
            base.SetPrintMode(printModeValue);

            if (DiagramOutputPlaceholder != null)
            {
                // Print mode is forwarded to the output placeholder so it renders in the same
                // mode.
                DiagramOutputPlaceholder.IsPrintMode = printModeValue;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Point GetPivotPoint()
        {
            var bounds = Placeholder.GetBounds();
            // An input placeholder pivots at its left center; every other placeholder type pivots
            // at its right center.
            return Placeholder.Type != BlockIoPlaceholderType.Input ? bounds.GetRightCenter() : bounds.GetLeftCenter();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> DeleteElement(bool recalculateConnections, bool addToUndoStack)
        {
            // The host is looked up from `Placeholder`, not from this element. If none is found,
            // an error is logged and an empty list is returned.
            DiagramHost diagramHost = Placeholder.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                global::Core.Lib.BaseClass.Logger.Instance.Error("Unknown diagram host");
                return new List<BaseConnectionElement>();
            }

            return DeleteElement(diagramHost, recalculateConnections, addToUndoStack);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> DeleteElement(DiagramHost diagramHost, bool recalculateConnections, bool addToUndoStack)
        {
            if(diagramHost == null)
            {
                return new List<BaseConnectionElement>();
            }

            if (addToUndoStack)
            {
                // The undo state is saved before anything changes, so an undo restores the element
                // together with its connections.
                UndoRedo.Instance.SaveStateToUndoStack("DataIoElementDelete", -1, -1);
            }

            // The connections are read before `RemoveConnections`; afterwards they could no longer
            // be found for notification, refresh or the return value.
            var connections = diagramHost.GetConnections(Placeholder);
            Placeholder.SetIoElement(null);
            diagramHost.RemoveConnections(Placeholder);

            foreach (var connection in connections)
            {
                // Each affected connection's output element gets a `ConnectionsChanged` event.
                RoutedEventArgs routedEventArgs = new RoutedEventArgs(BaseElement.ConnectionsChangedEvent);
                connection.OutputElement.RaiseEvent(routedEventArgs);
            }

            // A refresh runs only when the caller asks for it and there are connections to
            // refresh.
            if (recalculateConnections && connections.Any())
            {
                diagramHost.RefreshConnections(connections, null, false);
            }

            // The caller receives the removed connections.
            return connections;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteStandAloneInput(bool addToUndoStack)
        {
            // A stand-alone input is a direct item of the host rather than sitting in a
            // placeholder, so it is removed from `Items`.
            var diagramHost = this.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                global::Core.Lib.BaseClass.Logger.Instance.Error("Unknown diagram host");
                return;
            }

            if (addToUndoStack)
            {
                UndoRedo.Instance.SaveStateToUndoStack("DataIoElementDelete",-1, -1);
            }

            diagramHost.Items.Remove(this);
            // Remeasuring the host makes the layout drop the removed element.
            diagramHost.InvalidateMeasure();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDiagramOutput()
        {
            if (DiagramOutputPlaceholder != null)
            {
                // Only a `BaseDiagramOutputElement` is removed. The placeholder itself stays,
                // emptied, so a new output can be attached.
                var diagramOutput = DiagramOutputPlaceholder.IoElement as BaseDiagramOutputElement;
                if (diagramOutput != null)
                {
                    InternalChildren.Remove(diagramOutput);
                    DiagramOutputPlaceholder.SetIoElement(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Rect GetTotalBounds()
        {
            Rect diagramOutputBounds;
            if (DiagramOutputPlaceholder?.IoElement != null)
            {
                diagramOutputBounds = DiagramOutputPlaceholder.IoElement.Bounds;
            }
            else
            {
                // Without a diagram output, the total bounds are just this element's bounds.
                return Bounds;
            }

            // The bounds span from this element's X to the end of the output, using the output's
            // vertical extent. Example: own width 60 and an output at Y=5 sized 40x30 give
            // `Rect(X, 5, 80, 30)`.
            return new Rect(X, diagramOutputBounds.Y, (Bounds.Width * 2) / 3 + diagramOutputBounds.Width, diagramOutputBounds.Height);
        }
    }
}

/*
 * Places a diagram output on a placeholder belonging to a parent block. It positions the output in
 * diagram coordinates, deletes it from a DiagramHost, and lays out its value viewer or editor.
 * Deleting first clears the placeholder, then returns the connections that reach the output
 * element at the far end of the matching block IO's first connection. MeasureOverride decides
 * whether the editor or the viewer is a child, and ArrangeOverride positions only the one it
 * finds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Dravevio.NextGenAP.Controls.Behaviors;
using Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.Abstract
{
    public abstract class BaseDiagramOutputElement : BaseIoElement
    {
        public BlockIoPlaceholder DiagramOutputPlaceholder { get; internal set; }

        /// <summary>
        ///     Get the coresponding BaseBlockIoElement. Eg. BooleanDiagramOutpu -> BooleanBlockIo.
        ///     The creation of diagramoutput and blockIo is coupled that's why it must exist be logic
        /// </summary>
        public BaseBlockIoElement GetMatchingBlockIoElement()
        {
            return GetMatchingBlockIoElementInternal();
        }

        /// <summary>
        /// The base implementation returns null, so GetMatchingBlockIoElement yields null unless a
        /// derived output overrides this method.
        /// </summary>
        protected virtual BaseBlockIoElement GetMatchingBlockIoElementInternal()
        {
            return null;
        }

        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {            
            // The drag and snapping behaviors are added ahead of the behaviors the base class
            // adds.
            behaviors.Add(new IoElementDragBehavior());
            behaviors.Add(new DiagramOutputSnappingBehavior());
            base.InitializeBehaviors(behaviors);
        }

        /// <summary>
        /// Get the bounds of the DiagramIoOutput
        /// </summary>
        public virtual Rect GetBounds()
        {
            // X and Y are relative to the parent block, so they are offset by its position. For
            // example, a block at (100,50) with X=10, Y=5 and a desired size of 60x20 gives the
            // rectangle (110,55,60,20).
            return new Rect(DiagramOutputPlaceholder.ParentBlock.X + X, DiagramOutputPlaceholder.ParentBlock.Y + Y, DesiredSize.Width, DesiredSize.Height);
        }

        /// <summary>
        /// Get the pivot point of the DiagramIoOutput
        /// </summary>
        public override Point GetPivotPoint()
        {
            return GetBounds().GetRightCenter();
        }

        /// <summary>
        /// Method for deleting the DiagramIoOutput
        /// </summary>
        /// <param name="recalculateConnections">Optionally recalculate the conenctions</param>
        /// <param name="addToundostack"> add element to undo stack or not </param>
        /// <returns> List of BaseConnectionElement </returns>

        public List<BaseConnectionElement> DeleteElement(bool recalculateConnections, bool addToundostack = true)
        {
            // The host is looked up as an ancestor of the parent block. If the block is not inside
            // a DiagramHost, nothing is deleted and an empty list is returned.
            var diagramHost = DiagramOutputPlaceholder.ParentBlock.GetParent<DiagramHost>();
            if (diagramHost == null)
            {
                return new List<BaseConnectionElement>();
            }

            return DeleteElement(diagramHost, recalculateConnections, addToundostack);
        }

        /// <summary>
        /// Method for deleting the DiagramIoOutput
        /// </summary>
        /// <param name="diagramHost">parent diagramhost instance</param>
        /// <param name="recalculateConnections">Optionally recalculate the conenctions</param>
        /// <param name="addToundostack"> add element to undo stack or not </param>
        /// <returns> List of BaseConnectionElement </returns>
        public List<BaseConnectionElement> DeleteElement(DiagramHost diagramHost, bool recalculateConnections, bool addToundostack = true)
        {
            if (diagramHost == null)
            {
                return new List<BaseConnectionElement>();
            }

            List<BaseConnectionElement> output = new List<BaseConnectionElement>();
            // The undo snapshot is saved before anything is changed, so undoing restores the state
            // as it was before the deletion.
            if (addToundostack)
            {
                UndoRedo.Instance.SaveStateToUndoStack(
                    TranslationDummy.Handle(
                        42219,
                        "Diagram output deleted"),
                    -1,
                    -1);
            }

            

            BaseBlockIoElement ioElement = DiagramOutputPlaceholder.ParentIoElement as BaseBlockIoElement;
            // On this path the undo state may already be saved, but the placeholder keeps its
            // element.
            if (ioElement == null)
            {
                Logger.Instance.Error(
                    TranslationDummy.Handle(
                        42314,
                        $"Delete diagram output failed ioelement missing"));
                return new List<BaseConnectionElement>();
            }

            // The connections of the matching block IO's placeholder are captured before this
            // output's placeholder is emptied.
            var blockConnections = diagramHost.GetConnections(ioElement.Placeholder).ToList();
            DiagramOutputPlaceholder.SetIoElement(null);

            // State transition outputs also remove their connection from the host's parent
            // sequence state, and the recalculate flag is passed on.
            if (this is StateTransitionDiagramOutput stateTransitionDiagramOutput)
            {
                stateTransitionDiagramOutput.RemoveStateTransitionConnection(diagramHost.ParentSequenceState, recalculateConnections);
            }

            // With no block connections the result is the empty list, but the placeholder has
            // already been cleared.
            if (blockConnections.Any() == false)
            {
                return output;
            }

            // Only the first block connection is used. The returned list holds the connections of
            // that connection's output element, refreshed first when recalculation is asked for.
            var baseConnectionElement = blockConnections.FirstOrDefault();
            if(baseConnectionElement == null)
            {
                Logger.Instance.Error(
                    TranslationDummy.Handle(
                        42385,
                        $"Delete diagram output failed baseConnectionElement missing"));
                return new List<BaseConnectionElement>();
            }
             var referenceConnections = diagramHost.GetConnections(baseConnectionElement.OutputElement).ToList();       

            if (recalculateConnections && referenceConnections.Any())
            {
                diagramHost.RefreshConnections(referenceConnections, null, false);
            }

            output = referenceConnections;
            diagramHost.InvalidateMeasure();

            return output;
        }

        protected override Size MeasureOverride(Size constraint)
        {          
            // Children of exactly type Viewbox or BooleanValueCheckBoxControl are collected and
            // removed after the loop, so InternalChildren is not changed while it is enumerated.
            // Subclasses of these types are kept.
            List<UIElement> elementsToMeasure = new List<UIElement>();
            foreach (object element in InternalChildren)
            {
                if (element.GetType() == typeof(Viewbox))
                {
                    elementsToMeasure.Add(element as UIElement);
                    continue;
                }

                if (element.GetType() == typeof(Controls.Abstract.Primitives.BooleanValueCheckBoxControl))
                {
                    elementsToMeasure.Add(element as UIElement);
                }
            }

            foreach (UIElement element in elementsToMeasure)
            {
                InternalChildren.Remove(element);
            }

            // The editor is always removed and the viewer is not. Each pass therefore re-adds at
            // most one of them.
            InternalChildren.Remove(ValueEditor);

            // The viewer or editor is shown only inside a DiagramHost and outside ShortName mode.
            // The editor wins when the element is selected.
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

            // The incoming constraint is ignored: children are measured against DefaultSize, and
            // the same size is reported as desired.
            base.MeasureOverride(new Size(DefaultSize.Width, DefaultSize.Height));
            return new Size(DefaultSize.Width, DefaultSize.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (DisplayMode != IoDisplayMode.ShortName)
            {
                // Only a viewer or editor that MeasureOverride left in InternalChildren gets
                // arranged.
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

        protected virtual void ArrangeEditor(UIElement element, Size arrangeBounds)
        {
            if (element == null)
            {
                return;
            }

            // The editor's right edge sits at two thirds of the element's width, and the editor is
            // centered vertically. For a 90x30 element and a 40x10 editor, the editor lands at
            // (20,10).
            element.Arrange(new Rect(
                (2 * DesiredSize.Width / 3) - element.DesiredSize.Width,
                (DesiredSize.Height / 2) - (element.DesiredSize.Height / 2),
                element.DesiredSize.Width,
                element.DesiredSize.Height));
        }

        protected virtual void ArrangeViewer(UIElement element, Size arrangeBounds)
        {
            if (element == null)
            {
                return;
            }

            // This uses the same placement as ArrangeEditor, so the viewer and the editor occupy
            // the same spot.
            element.Arrange(new Rect(
                (2 * DesiredSize.Width / 3) - element.DesiredSize.Width,
                (DesiredSize.Height / 2) - (element.DesiredSize.Height / 2),
                element.DesiredSize.Width,
                element.DesiredSize.Height));
        }

        public bool IsValidForBlockOutput(BaseIoElement output)
        {
            // An output that is already used cannot be attached to another block output.
            if (IsUsed)
            {
                return false;
            }

            // The candidate must be a block IO that has a diagram output placeholder and a parent
            // block.
            var blockOutput = output as BaseBlockIoElement;
            if (blockOutput == null || blockOutput.DiagramOutputPlaceholder == null)
            {
                return false;
            }

            if (blockOutput.Placeholder.ParentBlock == null)
            {
                return false;
            }

            // IsSubclassOf is false for the type itself, so this output's type must derive
            // strictly from the placeholder's IoElementType.
            return GetType().IsSubclassOf(blockOutput.DiagramOutputPlaceholder.IoElementType); 
        }
    }
}

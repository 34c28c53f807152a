/*
 * Computes how large the diagram canvas must be, handles selection and mouse release, and closes
 * all open labels. The two boundary methods grow caller-seeded maxima in place: each measures an
 * element at unbounded size, then widens the bounds by the element's right and bottom edges and by
 * any attached output labels. Additional outputs are measured separately by GetMaxXY, whose
 * results are merged back into those maxima. ArrangeOverride uses a coarser estimate from item
 * positions plus a fixed margin. A mouse release clears or keeps the selection depending on Ctrl,
 * runs a handler chosen by the clicked element's type, redraws connections, refreshes the element
 * inspector and passes the event on to the sequence host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Interfaces;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class DiagramHost
    {
        /// <summary>
        /// Only raises xMax and yMax, never lowers them, so the result is at least what the caller
        /// passed in.
        /// </summary>
        private void CalculateSmallestAlignBoundaries(ref double xMax, ref double yMax)
        {
            foreach (var blockElement in GetBlockElements().ToList())
            {
                // Measuring with infinite constraints makes DesiredSize the element's natural size
                // before it is read below.
                blockElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                xMax = Math.Max(xMax, blockElement.X + blockElement.DesiredSize.Width);
                yMax = Math.Max(yMax, blockElement.Y + blockElement.DesiredSize.Height);

                // A block with no attached output element adds only its own box to the bounds.
                if (blockElement.OutputPlaceholder == null || blockElement.OutputPlaceholder.IoElement == null)
                {
                    continue;
                }

                var ioElement = blockElement.OutputPlaceholder.IoElement as BaseBlockIoElement;
                if (ioElement == null)
                {
                    continue;
                }

                // Only a third of the output element's width counts past the block's edge; for
                // example, a block at X=100 that is 80 wide, with a 60-wide output element, gives
                // 100+80+20=200.
                xMax = Math.Max(xMax, blockElement.X + blockElement.DesiredSize.Width + ioElement.DesiredSize.Width * 1.0 / 3.0);

                if (ioElement.DiagramOutputPlaceholder != null && ioElement.DiagramOutputPlaceholder.IoElement != null)
                {
                    var label = ioElement.DiagramOutputPlaceholder.IoElement;

                    xMax = Math.Max(xMax, blockElement.X + blockElement.DesiredSize.Width + label.DesiredSize.Width);

                    // In edit mode the label's size is added beyond its rendered width. Its bottom
                    // is found by centring it on the output element and then shifting by the
                    // difference between label and display-label heights. For example, block Y=50,
                    // element Y=10, element height 20, label height 16, display height 14 and
                    // label-size height 30 give 50+10+10-8-14+30=78.
                    if (label.IsEditMode)
                    {
                        xMax = Math.Max(xMax, blockElement.X + blockElement.DesiredSize.Width + label.DesiredSize.Width
                                              + label.GetLabelSize().Width);

                        var yLabel = blockElement.Y + ioElement.Y + ioElement.DesiredSize.Height / 2
                                     - label.DesiredSize.Height / 2
                                     - label.GetDisplayLabelSize().Height
                                     + label.GetLabelSize().Height;
                        yMax = Math.Max(yMax, yLabel);
                    }
                    else
                    {
                        // Outside edit mode the wider of the rendered label and its label size is
                        // used, so text wider than the element is still covered.
                        xMax = Math.Max(xMax, blockElement.X + blockElement.DesiredSize.Width
                                              + Math.Max(label.DesiredSize.Width, label.GetLabelSize().Width));
                    }
                }

                var placeholders = blockElement.GetAdditionalOutputs().ToList();
                if (!placeholders.Any())
                {
                    continue;
                }

                // GetMaxXY starts its own maxima at zero, so its results only matter when they
                // exceed the bounds found so far.
                GetMaxXY(placeholders, out var xMaxTest, out var yMaxTest);

                xMax = Math.Max(xMax, xMaxTest);
                yMax = Math.Max(yMax, yMaxTest);
            }
        }

        /// <summary>
        /// Applies the same in-place growth to I/O elements that belong to no block, using each
        /// element's own position.
        /// </summary>
        private void DetermAlignBoundariesStandAloneIoElements(ref double xMax, ref double yMax)
        {
            foreach (var baseBlockIoElement in GetStandAloneIoElements())
            {
                baseBlockIoElement.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                var xRight = baseBlockIoElement.X + baseBlockIoElement.DesiredSize.Width;
                if (xRight > xMax)
                {
                    xMax = xRight;
                }

                var yBottom = baseBlockIoElement.Y + baseBlockIoElement.DesiredSize.Height;
                if (yBottom > yMax)
                {
                    yMax = yBottom;
                }

                if (baseBlockIoElement.IsEditMode)
                {
                    // An edit-mode label can reach below the element: its top is Y minus the
                    // display-label height plus the full label height.
                    var yTopElse = baseBlockIoElement.Y - baseBlockIoElement.GetDisplayLabelSize().Height
                                   + baseBlockIoElement.GetLabelSize().Height;
                    if (yTopElse > yMax)
                    {
                        yMax = yTopElse;
                    }
                }
            }
        }

        /// <summary>
        /// Returns diagram-relative extents, adding each placeholder's offset to its parent block's
        /// position. Placeholders with no IoElement are skipped entirely, so an empty list, or one
        /// with no attached elements, yields (0, 0).
        /// </summary>
        private void GetMaxXY(List<BlockIoPlaceholder> placeholders, out double xMax, out double yMax)
        {
            xMax = 0.0;
            yMax = 0.0;
            foreach (var placeholder in placeholders)
            {
                // get target for the next arrow
                var xTarget = placeholder.X + placeholder.ParentBlock.X;
                var yTarget = placeholder.Y + placeholder.ParentBlock.Y;
                // if the placeholder has an DiagramConnection that is not the last placeholder use it's height and width
                if (placeholder.IoElement != null)
                {
                    var diagramIo = placeholder.IoElement as BaseBlockIoElement;
                    if (diagramIo?.DiagramOutputPlaceholder?.IoElement != null)
                    {
                        // Here two thirds of the I/O element's width is added, before the label's
                        // width.
                        xTarget += diagramIo.DesiredSize.Width * 2.0 / 3.0;
                        if (diagramIo.DiagramOutputPlaceholder.IoElement.IsEditMode)
                        {
                            xTarget += diagramIo.DiagramOutputPlaceholder.IoElement.DesiredSize.Width +
                                       diagramIo.DiagramOutputPlaceholder.IoElement.GetLabelSize().Width;

                            // The vertical shift applies only to the last placeholder, matched
                            // with Equals against LastOrDefault; earlier edit-mode placeholders
                            // keep their own top as yTarget.
                            if (placeholder.Equals(placeholders.LastOrDefault()))
                            {
                                yTarget += diagramIo.DesiredSize.Height / 2.0
                                           - diagramIo.DiagramOutputPlaceholder.IoElement.DesiredSize.Height / 2.0
                                           - diagramIo.DiagramOutputPlaceholder.IoElement.GetDisplayLabelSize().Height
                                           + diagramIo.DiagramOutputPlaceholder.IoElement.GetLabelSize().Height;
                            }
                        }
                        else
                        {
                            xTarget += Math.Max(diagramIo.DiagramOutputPlaceholder.IoElement.DesiredSize.Width,
                                diagramIo.DiagramOutputPlaceholder.IoElement.GetLabelSize().Width);

                            // Outside edit mode the target moves down by half the element's height
                            // plus half the label's height.
                            yTarget += diagramIo.DesiredSize.Height / 2.0 +
                                       diagramIo.DiagramOutputPlaceholder.IoElement.DesiredSize.Height / 2.0;
                        }
                    }

                    if (xTarget > xMax)
                    {
                        xMax = xTarget;
                    }

                    if (yTarget > yMax)
                    {
                        yMax = yTarget;
                    }
                }
            }
        }

        private Size CalcArrangeRectSize()
        {
            // Uses the largest X and Y positions of the items, not their far edges, so element
            // widths are covered only by the fixed margin added below.
            var xMax = Items.OfType<BaseElement>().Max(tempElement => tempElement.X);
            var yMax = Items.OfType<BaseElement>().Max(tempElement => tempElement.Y);

            var blockElements = GetBlockElements().ToList();
            // Output positions are included only when some block is not yet arranged and has no
            // inputs; the outputs of all blocks are then considered.
            if (blockElements.Any(e => !e.IsArrangeValid && !e.InputPlaceholders.Any()))
            {
                var xMaxOutputs = blockElements.SelectMany(tempBlock => tempBlock.GetAdditionalOutputs()).Max(o => o.X);
                var yMaxOutputs = blockElements.SelectMany(tempBlock => tempBlock.GetAdditionalOutputs()).Max(o => o.Y);

                xMax = Math.Max(xMax, xMaxOutputs);
                yMax = Math.Max(yMax, yMaxOutputs);
            }

            // Adds a 120-unit margin on both axes; for example, furthest positions X=400 and Y=250
            // give 520 by 370.
            return new Size(xMax + 120.0, yMax + 120.0);
        }

        /// <summary>
        /// Defines the relative Size need by the Control.
        /// </summary>
        /// <param name="arrangeBounds">The Size available</param>
        /// <returns>The Size desired by the Control or used</returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The base result is discarded. The returned size is never smaller than the space
            // offered, but it can exceed it when content reaches further. CalcArrangeRectSize is
            // evaluated once per axis.
            base.ArrangeOverride(arrangeBounds);
            return new Size(Math.Max(arrangeBounds.Width, CalcArrangeRectSize().Width),
                Math.Max(arrangeBounds.Height, CalcArrangeRectSize().Height));
        }

        /// <inheritdoc />
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (var selectable in e.AddedItems.OfType<ISelectable>())
            {
                selectable.IsSelected = true;
                // A selectable that is not a BlockElement becomes null through the as-cast and is
                // passed on as such.
                Models.ElementInspector.ShowLegend(selectable as BlockElement);
            }

            // Removed items are unflagged only when neither Ctrl key is held, so Ctrl-clicking
            // keeps earlier selections marked.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (!Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    foreach (var ioSelectable in e.RemovedItems.OfType<ISelectable>())
                    {
                        ioSelectable.IsSelected = false;
                    }
                }
            }

            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Updates the element inspector by retrieving the first selected element (by iterating through all block elements) and updating the element inspector accordingly.
        /// </summary>
        public void UpdateElementInspector()
        {
            // Passes null when no block element is selected.
            Models.ElementInspector.ShowLegend(GetBlockElements().FirstOrDefault(o => o.IsSelected));
        }

        /// <summary>
        /// Updates the selection, refreshes the connections and the element inspector after a mouse button has been released.
        /// </summary>
        /// <param name="sender">The element that raised the event</param>
        /// <param name="e">The mouse button event data</param>
        public void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnSelectExecute selectionDelegate = null;
            OnNonSelectExecute nonSelectionDelegate = null;

            // A plain click clears every selection before the clicked element is handled, so it
            // ends with a single selection.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                if (!Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    UnselectAll();
                }
            }

            CloseAllValueInverterLists();

            // Lookup uses the runtime type of OriginalSource, the element actually hit, rather
            // than the sender; the selection handler takes precedence over the non-selection one.
            selectionDelegate = GetSelectionDelegate(e.OriginalSource.GetType());
            nonSelectionDelegate = GetNonSelectionDelegate(e.OriginalSource.GetType());

            if (selectionDelegate != null)
            {
                selectionDelegate((ISelectable)e.OriginalSource);
                // A selection only redraws connections, while the non-selectable path below runs
                // RefreshConnections with null and false.
                RefreshConnectionsWithoutRecalculation(Connections);
            }
            else if (nonSelectionDelegate != null)
            {
                nonSelectionDelegate((INonSelectable)e.OriginalSource);
                RefreshConnections(Connections, null, false);
            }
            else
            {
                RefreshConnectionsWithoutRecalculation(Connections);
            }

            UpdateElementInspector();

            // Forwarded only when the sender is a DiagramHost with a parent sequence state that
            // has a host, so nested hosts pass the release upward.
            if (sender is DiagramHost && ParentSequenceState != null && ParentSequenceState.SequenceHost != null)
            {
                ParentSequenceState.SequenceHost.OnMouseUp(sender, e);
            }
        }

        /// <summary>
        /// Forces all labels (diagram i/o, element i/o and diagram place holders) to close by setting all to not-in-edit-mode.
        /// </summary>
        public void CloseAllLabels()
        {
            // close all block element labels
            foreach (var blockElement in GetBlockElements())
            {
                // close this block's ioElements
                foreach (var ioElement in blockElement.InputPlaceholders.Where(o => o?.IoElement != null)
                    .Select(o => o.IoElement))
                {
                    // Closes the label of each input element; null placeholders and empty slots
                    // are filtered out first.
                    ioElement.IsEditMode = false;
                }

                // if this block has a diagramInput
                var diagramInput = blockElement.OutputPlaceholder.IoElement as BaseBlockIoElement;
                // Reaches only the output element's diagram label, skipping blocks whose output
                // element is not a BaseBlockIoElement.
                if (diagramInput != null)
                {
                    // and its diagramInput has a label
                    if (diagramInput.DiagramOutputPlaceholder.IoElement != null)
                    {
                        // close it's label
                        diagramInput.DiagramOutputPlaceholder.IoElement.IsEditMode = false;
                    }
                }

                // for each diagram placeholder
                foreach (var diagramOutput in blockElement.GetAdditionalOutputs().Where(o => o?.IoElement != null)
                    .Select(o => o.IoElement as BaseBlockIoElement))
                {
                    // close it's label
                    diagramOutput.DiagramOutputPlaceholder.IoElement.IsEditMode = false;
                }
            }

            // if there are diagramConnections without element within the current diagram
            foreach (var diagramConnection in GetStandAloneIoElements())
            {
                // close the diagramConnection's label
                diagramConnection.IsEditMode = false;
            }
        }
    }
}

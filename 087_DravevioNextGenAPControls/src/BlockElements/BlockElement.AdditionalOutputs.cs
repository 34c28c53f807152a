/*
 * Manages the extra outputs a block can carry beside its main output. GetAdditionalOutputs treats
 * every entry of _outputPlaceholders after the first as an additional output, and
 * AddAdditionalOutput appends new ones by cloning the main placeholder's type and hosting a
 * diagram output in it. AddDiagramOutput decides whether a new diagram output fills the main slot,
 * goes into a new additional placeholder, or pushes the current occupant out with it, and returns
 * the connections that moved so the caller can re-route them. State transition outputs are looked
 * up across the main and additional slots, then either added the same way or swapped into the
 * existing one's place. MeasureChildElements lays out input labels and mapped elements and pads
 * the additional outputs.
 */
using System;
using static p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation.Peers;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Automation;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Core.Lib.BaseClass;

namespace Dravevio.NextGenAP.Controls.BlockElements
    {
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
        {
        /// <summary>
        /// Builds a fresh placeholder of the same runtime type as OutputPlaceholder, hosts
        /// systemOutput in it and appends it, then returns the connections that moved when the
        /// diagram host shifted blocks to make room.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> AddAdditionalOutput(
            BaseDiagramOutputElement systemOutput)
            {
            // Activator.CreateInstance uses the type's parameterless constructor, so the new
            // placeholder starts empty apart from what that constructor sets up.
            var newPlaceholder = Activator.CreateInstance(OutputPlaceholder.GetType()) as BlockIoPlaceholder;

            var additionalOutputHost = ((BaseBlockIoElement)newPlaceholder.IoElement).DiagramOutputPlaceholder;

            // An output whose type equals the host's IoElementType or derives from it passes.
            // Anything else is logged and rejected before any state changes, so the block stays as
            // it was.
            if (systemOutput.GetType() != additionalOutputHost.IoElementType
             && !systemOutput.GetType().IsSubclassOf(additionalOutputHost.IoElementType)
               )
                {
                Logger.Instance.Error(
                    dWePnPkJSF(3398) /* "Selected output is not compatible with the curren..." */);
                return new List<BaseConnectionElement>();
                }

            // These links let later lookups such as GetStateTransitionOutput walk from placeholder
            // to IoElement to DiagramOutputPlaceholder and back to this block.
            additionalOutputHost.SetIoElement(systemOutput);
            newPlaceholder.Type                               = BlockIoPlaceholderType.Input;
            additionalOutputHost.ParentBlock                  = this;
            additionalOutputHost.ParentIoElement              = newPlaceholder.IoElement;

            // Appending after the first entry is what makes the new placeholder show up in
            // GetAdditionalOutputs.
            this._outputPlaceholders.Add(item: newPlaceholder);

            var diagramHost = this.GetParent<DiagramHost>();
            // With no diagram host the placeholder stays added, but no blocks are shifted and an
            // empty list is returned.
            if (diagramHost == null)
                return new List<BaseConnectionElement>();

            return diagramHost.MoveOtherBlocksAndStandAloneInputsOrDownIfNeeded(this, false);
            }

        /// <summary>
        ///     Gets the additional output(s) that were already added to this block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BlockIoPlaceholder> GetAdditionalOutputs()
            {
            // ToList takes a snapshot. ClearAdditionalOutputs depends on this because it removes
            // from _outputPlaceholders while looping, and removing from a List during direct
            // enumeration throws InvalidOperationException.
            return this._outputPlaceholders.Skip(1)
                       .ToList();
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearAdditionalOutputs()
            {
            // Only the entries after the first are removed. The main output placeholder is kept.
            foreach (var placeholder in this.GetAdditionalOutputs())
                this._outputPlaceholders.Remove(item: placeholder);
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void MeasureChildElements()
            {
            // The loop runs over _mappings.Count and reads VisibleInputPlaceholders at the same
            // index. VisibleInputPlaceholders must hold at least that many items, or the indexer
            // throws.
            for (var i = 0; i < this._mappings.Count; i++)
                {
                // The mapped element is looked up by the visible placeholder at the same index, so
                // the two collections must stay aligned in order.
                var ioElement = this._mappings[key: this.VisibleInputPlaceholders[index: i]];

                // Places the label to the left of the block by two thirds of its measured width
                // plus 10. For example, a width of 60 gives x = -40 - 10 = -50.
                var x            = (-2d * this.VisibleInputPlaceholders[index: i].MeasureTextBlockSize()
                                                                              .Width / 3d) - 10d;
                // Inputs are stacked 45 units apart, starting 2 below _titleHeight. For example,
                // with _titleHeight at 0 and i = 1, y is 47.
                var y            = this._titleHeight + 2d + (45d * i);
                // The remainder of y modulo 15 is added back, not subtracted, before a further 2.
                // For example, with _titleHeight 0 and i = 1, y = 47, 47 % 15 = 2, and y becomes
                // 51. With i = 0, y goes from 2 to 6.
                var remainReserve = y % 15d;

                y += remainReserve + 2d;

                this.VisibleInputPlaceholders[index: i]
                    .SetTextBlockLeft(x);
                this.VisibleInputPlaceholders[index: i]
                    .SetTextBlockTop(y);

                // A placeholder with no mapped element still gets its label positioned. Only the
                // Arrange call is skipped.
                if (ioElement is null)
                    continue;

                // The arranged width is 10 wider than the element's desired width, and its height
                // is unchanged.
                ioElement.Arrange(new Rect
                                      {
                                          X     = x,
                                          Y     = y,
                                          Width = ioElement.DesiredSize.Width + 10,
                                          Height = ioElement.DesiredSize.Height,
                                      });
                }

            // Each entry of _additionalOutputs must be a BaseBlockIoElement or the cast throws.
            // The first entry gets column padding, and later ones get row padding keyed by their
            // index.
            for (var j = 0; j < this._additionalOutputs.Count; j++)
                {
                var blockIoElement = (BaseBlockIoElement)this._additionalOutputs[index: j];

                if (j == 0)
                    this.setGridColumnPadding(blockIoElement);
                else
                    this.setGridRowPadding(blockIoElement, j);
                }
            }

        /// <summary>
        ///     Adds the diagram output for the special output type of a block, add additional outputs or
        ///     if such is already set. A complete action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> AddDiagramOutput(
            BaseDiagramOutputElement element)
            {
            // Resolves the diagram host for the two-argument overload. Without one it logs an
            // error and returns an empty list, changing nothing.
            var diagramHost = this.GetParent<DiagramHost>();
            if (diagramHost == null)
                {
                Logger.Instance.Error(
                    dWePnPkJSF(3460) /* "Could not find the parent diagram host while segm..." */);
                    return new List<BaseConnectionElement>();
                }

            return this.AddDiagramOutput(diagramHost, element);
            }

        /// <summary>
        ///     Adds the diagram output for the special output type of a block, add additional outputs or
        ///     if such is already set. A complete action.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BaseConnectionElement> AddDiagramOutput(
                DiagramHost                diagramHost,
                BaseDiagramOutputElement element)
            {
            // Placement has three cases. If the main output has connections, the element goes into
            // a new additional placeholder. If the main slot is empty, the element goes there.
            // Otherwise the current occupant is moved out together with the new element.
            var outputConnections = diagramHost.GetConnections(element: this.OutputPlaceholder);

            var movedConnections = new List<BaseConnectionElement>();

            if (outputConnections.Any())
                {
                // The main output's connections are included as moved, since adding a placeholder
                // may shift the layout around them.
                movedConnections.AddRange(this.AddAdditionalOutput(systemOutput: element));
                movedConnections.AddRange(diagramHost.GetConnections(element: this.OutputPlaceholder));
                }
            else
                {
                var additionalOutputHost = ((BaseBlockIoElement)this.OutputPlaceholder.IoElement).DiagramOutputPlaceholder;
                if (additionalOutputHost.IoElement == null)
                    {
                    additionalOutputHost.SetIoElement(element);
                    additionalOutputHost.ParentBlock     = this;
                    additionalOutputHost.ParentIoElement = this.OutputPlaceholder.IoElement;
                    // The main output element's measure and arrange are invalidated so WPF lays it
                    // out again with the newly hosted output.
                    this.OutputPlaceholder.IoElement.InvalidateMeasure();
                    this.OutputPlaceholder.IoElement.InvalidateArrange();
                    }
                else
                {
                    // Example: the main slot holds A with no connections, and B is added. A copy
                    // of A becomes the first additional output, B the second, and the main slot is
                    // emptied.
                    var oldSystemOutput = additionalOutputHost.IoElement.DeepCopy() as BaseDiagramOutputElement;

                    // Tracking is switched off across the two additions and the clearing, then
                    // switched back on at the end.
                    this.StopTrackConnectionsChanged();

                    movedConnections.AddRange(this.AddAdditionalOutput(systemOutput: oldSystemOutput));

                    movedConnections.AddRange(this.AddAdditionalOutput(systemOutput: element));

                    // The main slot is cleared only after the copy has been placed, so the old
                    // output is never absent from the block.
                    additionalOutputHost.SetIoElement(null);

                    // The copy is a new instance in a new placeholder, so its address viewer is
                    // refreshed here.
                    oldSystemOutput.UpdateAddressViewer();

                    this.StartTrackConnectionsChanged();

                    var otherFromMainConnections = diagramHost.GetConnections(element: this.OutputPlaceholder);
                    movedConnections.AddRange(otherFromMainConnections);
                    }
                }

            // Runs in all three cases, so the new element's address viewer is always refreshed.
            element.UpdateAddressViewer();

            // Connections lying in the block's area are added as well. Nothing here removes
            // duplicates, so a connection may appear more than once in the result.
            var blockAreaConnections = diagramHost.CollectConnectionsInBlockArea(block: this)
                                                  .ToList();

            movedConnections.AddRange(collection: blockAreaConnections);

            return movedConnections;
            }

        /// <summary>
        ///     Gets the state transition output of a block if exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StateTransitionDiagramOutput GetStateTransitionOutput()
            {
            // The main slot is checked first, then the additional outputs in order, and the first
            // match is returned. The comparison is by exact type, so a subclass of
            // StateTransitionDiagramOutput is not found. Returns null when none matches.
            var mainOutputHost = ((BaseBlockIoElement)this.OutputPlaceholder.IoElement).DiagramOutputPlaceholder;
            if (mainOutputHost.IoElement != null
             && mainOutputHost.IoElement.GetType() == typeof(StateTransitionDiagramOutput)
               )
                return mainOutputHost.IoElement as StateTransitionDiagramOutput;

            foreach (var placeholder in this.GetAdditionalOutputs())
                {
                if (placeholder.IoElement == null)
                    continue;

                var ioElement   = placeholder.IoElement as BaseBlockIoElement;
                var outputHost  = ioElement?.DiagramOutputPlaceholder;

                if (outputHost?.IoElement != null
                 && outputHost.IoElement.GetType() == typeof(StateTransitionDiagramOutput)
                   )
                    return outputHost.IoElement as StateTransitionDiagramOutput;
                }

            return null;
            }

        /// <summary>
        ///     Rearrange existing state transition output of a block with the placement of given new state transition output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReplaceStateTransitionOutput(
                StateTransitionDiagramOutput newStOutput,
                StateTransitionDiagramOutput existingStOutput)
            {
            // If either output is null, nothing happens.
            if (newStOutput == null
             || existingStOutput == null
               )
                return;

            // The new output is hosted in the placeholder that holds the existing one, so it takes
            // over that position. If the existing output has no placeholder, nothing changes.
            existingStOutput.DiagramOutputPlaceholder?.SetIoElement(newStOutput);
            }

        /// <summary>
        ///     Stops the tracking connections changed. A performance optimization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopTrackConnectionsChanged()
            {
            // Clears the flag read elsewhere in BlockElement. Pair each call with
            // StartTrackConnectionsChanged, as AddDiagramOutput does.
            this._isTrackingConnectionsChanged = false;
            }

        /// <summary>
        ///     Starts to track connections changed. A performance optimization.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartTrackConnectionsChanged()
            {
            this._isTrackingConnectionsChanged = true;
            }

        /// <summary>
        ///     Sets the state of the extension handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetExtensionHandleState(bool isEnabled)
            {
            // A block without an extension handle ignores the call.
            if (this.ExtensionHandle != null)
                this.ExtensionHandle.IsEnabled = isEnabled;
            }

        /// <summary>
        ///     Creates UI Automation Peer of any kind of supported block. Designed to create an automation
        ///     model only for application processing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override AutomationPeer OnCreateAutomationPeer()
            {
            return new BlockElementAutomationPeer(blockElement: this);
            }

        /// <summary>
        /// Adds a state transition output, or swaps it into the place of the block's existing one,
        /// then registers it with the parent sequence state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<BaseConnectionElement> AddStateTransitionOutput(
                BaseDiagramOutputElement newDiagramOutput)
            {
            // Any other output type is ignored and an empty list is returned.
            if (!(newDiagramOutput is StateTransitionDiagramOutput stDiagramOutput))
                return new List<BaseConnectionElement>();

            var touisedConnections = new List<BaseConnectionElement>();

            var diagramHost = this.GetParent<DiagramHost>();
            // Without a diagram host nothing is changed, and the empty list is returned.
            if (diagramHost != null)
                {
                var existStOutput = this.GetStateTransitionOutput();
                // With no existing state transition output, placement follows AddDiagramOutput's
                // three cases and its moved connections are returned.
                if (existStOutput is null)
                    {
                    touisedConnections.AddRange(
                        collection: this.AddDiagramOutput(element: newDiagramOutput));
                    }
                else
                    {
                    // In the replace branch the returned list stays empty, because the new output
                    // only takes the old one's slot and no layout shift is requested.
                    var sequenceState = diagramHost.ParentSequenceState;
                    this.ReplaceStateTransitionOutput(
                         newStOutput: stDiagramOutput
                       , existingStOutput: existStOutput
                        );

                    // The old output's state transition connection is removed from the parent
                    // sequence state after the swap.
                    existStOutput.RemoveStateTransitionConnection(sequenceState, true);
                    }

                // Runs in both branches, so the new output always registers a connection with the
                // parent sequence state.
                stDiagramOutput.AddStateTransitionConnection(diagramHost.ParentSequenceState);
                }

            return touisedConnections;
            }

        /// <summary>
        /// Maps the ISelectable selection state straight onto the block's IsSelected property.
        /// </summary>
        bool ISelectable.IsSelected
            {
            get => this.IsSelected;
            set => this.IsSelected = value;
            }

        int IOrdered.Order
            {
            // Maps IOrdered.Order onto the element's z-index, so changing the order changes which
            // elements draw on top.
            get => GetZIndex(this);
            set => SetZIndex(this, value);
            }
        }
    }

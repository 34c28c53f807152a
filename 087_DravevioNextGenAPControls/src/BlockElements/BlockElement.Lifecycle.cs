/*
 * Keeps a diagram block's size, header text and event wiring up to date over its life, and removes
 * it from its DiagramHost on delete. The constructor sets the title height and a provisional size,
 * creates the IO collections and decorator, then subscribes three routed events. A connection
 * change runs UpdateBlock, which resizes the block, re-shows its outputs and inserts unconnected
 * additional outputs into the host. OnLoaded re-subscribes the same handlers that OnUnloaded
 * removes. DeleteElement removes the block's connections and detaches downstream IO elements
 * before removing the block itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interactivity;
using System.Windows.Media;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.Behaviors;
using Dravevio.NextGenAP.Controls.Behaviors.DragAndDrop;
using Dravevio.NextGenAP.Controls.BlockElements.IoPlaceholders;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.NumericDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models;
using Dravevio.NextGenAP.Controls.Models.Events;
using Dravevio.NextGenAP.Controls.Resources;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.Tools.Common.Messaging;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    public partial class BlockElement : BaseElement, ISelectable, IOrdered
    {
        #region Protected on methods

        /// <summary>
        /// Runs on every ConnectionsChangedEvent: it resizes first, then inserts outputs, sets the
        /// block type, applies the diagram output, and finally forces a synchronous layout pass so
        /// the new DefaultSize is used at once.
        /// </summary>
        private void UpdateBlock(int recursionRound = 0)
        {
            ExtendBlock();

            // ToList copies the placeholders so ForEach can be called; every output is made
            // visible again, whatever was hidden before.
            _outputPlaceholders.ToList().ForEach(o => o.Visibility = Visibility.Visible);

            foreach (BlockIoPlaceholder op in GetAdditionalOutputs())
            {
                DiagramHost host = this.GetParent<DiagramHost>();

                // Outside a DiagramHost there is nowhere to insert, so every additional output is
                // skipped.
                if (host == null)
                {
                    continue;
                }

                // Only outputs with no connection yet are inserted, so outputs that are already
                // wired are not added again.
                if (!host.GetConnections(op).Any())
                {
                    host.TryInsertNewOutput(OutputPlaceholder, op);
                }
            }

            // With no output placeholders, _blockType keeps its previous value.
            if (_outputPlaceholders.Any())
            {
                _blockType = OutputPlaceholder is NumericOutputPlaceholder ? BlockType.Numeric : BlockType.Boolean;
            }

            ApplyDiagramOutput();
            InvalidateMeasure();
            InvalidateVisual();
            UpdateLayout();
        }

        /// <summary>
        /// Height is 45 per visible input plus the title height plus 2, with 12 more when
        /// extendable; for example, 3 inputs, title 22 and extendable give 135 + 22 + 2 + 12 = 171,
        /// so DefaultSize becomes 66 by 171.
        /// </summary>
        private void ExtendBlock()
        {
            double heightOffset = 0;

            // When either collection is missing, DefaultSize is left as the caller set it, for
            // example 60 by 60 from ResizeElement.
            if (InputPlaceholders == null || _additionalOutputs == null)
            {
                return;
            }

            //Set text on headers
            SetHeaderText();

            //based on the amount of shown io elements
            heightOffset = (45 * VisibleInputPlaceholders.Count) + _titleHeight + 2;

            if (IsExtendable)
            {
                heightOffset += 12;
            }

            // Set size that conform to whatever is done above
            DefaultSize = new Size(66, heightOffset);
        }

        /// <summary>
        /// Builds centred DimGray text for DisplayName at size 10, using the element's DPI, and
        /// wraps it to the block width.
        /// </summary>
        public void SetHeaderText()
        {
            double size = 10;
            string blockName = DisplayName;
            _formattedText = new FormattedText(blockName,
                                            CultureInfo.CurrentCulture,
                                            FlowDirection.LeftToRight,
                                            ResourceConstants.DefaultTypeface,
                                            size,
                                            Brushes.DimGray,
                                            VisualTreeHelper.GetDpi(this).PixelsPerDip);
            _formattedText.TextAlignment = TextAlignment.Center;
            _formattedText.Trimming = TextTrimming.None;
            // DefaultSize is read before ExtendBlock assigns the new size, so the width comes from
            // the previous size; after ResizeElement it is 60 - 2 = 58.
            _formattedText.MaxTextWidth = DefaultSize.Width - 2;

            // When the wrapped text plus 6 of padding would exceed 66, the font shrinks in
            // proportion, aiming at a height of about 60; a text height of 80 gives 10 * 60 / 80 =
            // 7.5.
            if (_formattedText.Height + 4 + 2 > 66)
            {
                size = size * 60 / _formattedText.Height; // 10 = default blockname textsize
                _formattedText.SetFontSize(size);
            }
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        protected virtual void OnInputCollectionChanged()
        {
        }

        protected virtual void OnOutputCollectionChanged()
        {
        }

        /// <summary>
        /// Raised for both DiagramOutputSetEvent and DiagramOutputClearedEvent, through the
        /// handlers built in the constructor.
        /// </summary>
        protected virtual void OnDiagramOutputCollectionChanged()
        {
        }
        #endregion Protected on methods

        #region Constructor

        /// <summary>
        /// The order matters: ResizeElement runs before the placeholder collections and
        /// _additionalOutputs are assigned.
        /// </summary>
        public BlockElement()
        {
            // These fields are set before ResizeElement, because ExtendBlock reads _titleHeight.
            _isTrackingConnectionsChanged = true;
            _titleHeight = 22;

            ResizeElement();

            InputPlaceholders = new ObservableCollection<BlockIoPlaceholder>();
            SetOutputPlaceholders(new ObservableCollection<BlockIoPlaceholder>());
            _mappings = new Dictionary<BlockIoPlaceholder, BaseIoElement>();
            _additionalOutputs = new List<BaseIoElement>();

            ExtensionHandle = new ExtensionHandle();
            _extendDecorator = new ExtendDecorator();
            // Both bindings use this block as their source, so the decorator follows the block's
            // style and selection state.
            _extendDecorator.SetBinding(ExtendDecorator.DecoratorStyleProperty, new Binding(nameof(IStyleableElement.ExtendDecoratorStyle)) { Source = this });
            _extendDecorator.SetBinding(IsSelectedProperty, new Binding(nameof(IsSelected)) { Source = this });

            DisplayName = GetDefaultDisplayName();

            //Need local scope because events are weak referenced
            _diagramOutputSetHandler = (s, e) => OnDiagramOutputCollectionChanged();
            _diagramOutputClearedHandler = (s, e) => OnDiagramOutputCollectionChanged();
            // Calls UpdateBlock with the default recursionRound of 0.
            _connectionsChangedHandler = (s, e) => UpdateBlock();

            AddHandler(BlockIoPlaceholder.DiagramOutputSetEvent, _diagramOutputSetHandler);
            AddHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
            AddHandler(ConnectionsChangedEvent, _connectionsChangedHandler);
        }

        #endregion Constructor

        #region Unload

        /// <summary>
        /// The handler fields are passed so that the same delegate instances added earlier are
        /// removed.
        /// </summary>
        protected override void OnUnloaded()
        {
            RemoveHandler(BlockIoPlaceholder.DiagramOutputSetEvent, _diagramOutputSetHandler);
            RemoveHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
            RemoveHandler(ConnectionsChangedEvent, _connectionsChangedHandler);
        }
        #endregion Unload

        #region Diagram output handlers

        /// <summary>
        /// Adds only the cleared handler back; the set and connections handlers are untouched.
        /// </summary>
        public void AddDiagramOutputClearedEventHandler()
        {
            AddHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
        }

        public void RemoveDiagramOutputClearedEventHandler()
        {
            RemoveHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
        }

        #endregion

        #region Load

        /// <summary>
        /// Removing before adding keeps one subscription of each handler, whether the block was
        /// just constructed or is being loaded again after OnUnloaded.
        /// </summary>
        protected override void OnLoaded()
        {
            RemoveHandler(BlockIoPlaceholder.DiagramOutputSetEvent, _diagramOutputSetHandler);
            RemoveHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
            RemoveHandler(ConnectionsChangedEvent, _connectionsChangedHandler);

            AddHandler(BlockIoPlaceholder.DiagramOutputSetEvent, _diagramOutputSetHandler);
            AddHandler(BlockIoPlaceholder.DiagramOutputClearedEvent, _diagramOutputClearedHandler);
            AddHandler(ConnectionsChangedEvent, _connectionsChangedHandler);

            InvalidateMeasure();
            InvalidateVisual();
            // OnInit runs after the layout has been invalidated.
            OnInit();
        }
        #endregion Load

        #region enrich on init
        /// <summary>
        /// Initialize all available block behaviors.
        /// </summary>
        /// <param name="behaviors"></param>
        protected override void InitializeBehaviors(BehaviorCollection behaviors)
        {
            // The drag and snapping behaviors are added before the base class adds its selection
            // behaviors, so they come first in the collection.
            behaviors.Add(new BlockElementDragBehavior());
            behaviors.Add(new BlockSnappingBehavior());

            //Selection
            base.InitializeBehaviors(behaviors);
        }

        /// <summary>
        /// Starts from 60 by 60; ExtendBlock replaces this with a computed height and a width of 66
        /// unless it returns early.
        /// </summary>
        private void ResizeElement()
        {
            // default size is used when there are no connections
            DefaultSize = new Size(60, 60);

            ExtendBlock();
        }

        protected virtual void InitializeElement()
        {
        }
        #endregion enrich on init

        #region Delete methods

        /// <summary>
        ///  Deletes all input and output connections of this element from the diagram.
        /// </summary>
        public List<BaseConnectionElement> DeleteElement(bool recalculateConnections, out bool recalculateSequenceHostConnections, bool addToUndoStack)
        {
            // The out value is set first, so the early return below reports false.
            recalculateSequenceHostConnections = false;

            var diagram = this.GetParent<DiagramHost>();

            // Without a parent host the error is logged and an empty list is returned; nothing is
            // removed and no undo state is saved.
            if (diagram is null)
            {
                global::Core.Lib.BaseClass.Logger.Instance.Error(Dravevio.NextGenAP.Localization.Localization.GetString("ErrorMsg_NoParentOfBlock"));
                return new List<BaseConnectionElement>();
            }

            if (addToUndoStack)
            {
                UndoRedo.Instance.SaveStateToUndoStack(Dravevio.NextGenAP.Localization.Localization.GetString("StepAction_Delete"), -1, -1);
            }

            // Captured before any removal, so the list can be returned and passed to
            // RefreshConnections afterwards.
            List<BaseConnectionElement> removedConnections = diagram.GetConnectionsOfBlock(this);

            foreach (BlockIoPlaceholder io in InputPlaceholders)
            {
                diagram.RemoveConnections(io);
            }

            IEnumerable<BaseConnectionElement> connections = diagram.GetConnections(OutputPlaceholder);
            foreach (BaseConnectionElement connection in connections)
            {
                // A connection may point either way, so the end that is not this block's output is
                // taken as the downstream element.
                BaseElement connectedElement = (connection.OutputElement.Equals(OutputPlaceholder)) ? connection.InputElement : connection.OutputElement;

                if (connectedElement is not BlockIoPlaceholder ioElement)
                {
                    continue;
                }

                // Detaches the IO element carried into the downstream placeholder and invalidates
                // that block so it redraws without it.
                if (ioElement.IoElement is not null)
                {
                    ioElement.SetIoElement(null);
                    ioElement.ParentBlock.InvalidateMeasure();
                    ioElement.ParentBlock.InvalidateVisual();
                }
            }

            diagram.RemoveConnections(OutputPlaceholder);
            diagram.Items.Remove(this);

            // Connections are refreshed only when the caller asks and some were removed.
            if (recalculateConnections && removedConnections.Any())
            {
                diagram.RefreshConnections(null, removedConnections, false);
            }

            // Order is reassigned after the removal, so the remaining blocks are numbered without
            // this one.
            diagram.ReliableModelOrderAssignment();
            diagram.InvalidateMeasure();

            // Only blocks that fed a diagram output publish the list change and check state
            // transitions.
            if (OutputPlaceholder.HasDiagramOutput() || HasAdditionalOutputs)
            {
                Messager.Instance.Publish(new DiagramOutputListChangedMessage());
                recalculateSequenceHostConnections = RecalculateConnectionsOfStateTransition(diagram.ParentSequenceState);
            }

            return removedConnections;
        }

        /// <summary>
        /// Returns true if at least one state-transition connection was removed for the given
        /// parent state; additional outputs that are not block IO elements, have no diagram
        /// placeholder, or hold another output type are skipped.
        /// </summary>
        private bool RecalculateConnectionsOfStateTransition(SequenceStateElement parent)
        {
            bool recalculateSequenceHostConnections = false;

            foreach (BaseIoElement label in _additionalOutputs)
            {
                if (label is not BaseBlockIoElement blockIo || blockIo.DiagramOutputPlaceholder is null)
                {
                    continue;
                }

                if (blockIo.DiagramOutputPlaceholder.IoElement is not StateTransitionDiagramOutput stateTransition)
                {
                    continue;
                }

                if (!stateTransition.RemoveStateTransitionConnection(parent, false))
                {
                    continue;
                }

                recalculateSequenceHostConnections = true;
            }

            return recalculateSequenceHostConnections;
        }
        #endregion
    }
}

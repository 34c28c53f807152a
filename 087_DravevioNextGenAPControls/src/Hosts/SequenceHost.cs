using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.ConnectionElements;
using Dravevio.NextGenAP.Controls.Hosts.CustomAdorners;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Models.ConnectionFactory;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Io;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Core.Models.Pathfinding;
using Dravevio.Tools.Common.Messaging;
using Core.Lib.BaseClass;
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
// ReSharper disable CognitiveComplexity

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class SequenceHost : BaseConnectionHost, IStateExtractable
    {
        #region private fields
        public static DependencyProperty IsPrintModeProperty = DependencyProperty.Register( nameof(IsPrintMode), typeof(bool), typeof(SequenceHost),
                    new PropertyMetadata(false, (b, c) => ((SequenceHost)b).UpdateItemsPrintMode()));

        private bool isAutoScrolling;

        private AutoScrollMessage.ScrollingDirection scrollDirection;

        private bool _contentLoaded;
        #endregion

        #region public properties

        public bool IsPrintMode
        {
            get { return (bool)GetValue(IsPrintModeProperty); }
            set { SetValue(IsPrintModeProperty, value); }
        }

        public SequenceStateElement BaseProgramSequenceState { get; set; }

        public SequenceStateElement ActiveSequenceState { get; set; }

        public bool UpdatePositionsOfStates { get; set; }

        public bool UpdatingIsMaximizedFlags { get; set; }

        public bool StartValueUpdatesWhenActiveStateLoaded;
        #endregion

        #region ctor
        public SequenceHost()
        {
            ConnectionFactory = new SequenceHostConnectionFactory(this);
        }

        public SequenceHost(IEnumerable<SequenceStateElement> states) : this()
        {
            if (states == null)
            {
                return;
            }
            foreach (SequenceStateElement state in states)
            {
                Items.Add(state);
            }
        }
        #endregion

        #region selection logic

        #region public methods

        /// <summary>
        /// Unselects state
        /// </summary>
        /// <param name="item"></param>
        public void UnselectSequenceState(ISelectable item)
        {
            if (item == null)
            {
                return;
            }

            item.IsSelected = false;
        }

        /// <summary>
        /// Selects state
        /// </summary>
        /// <param name="item"></param>
        public void SelectSequenceState(ISelectable item)
        {
            UnselectSequenceState(Items.OfType<SequenceStateElement>().FirstOrDefault(x => x.IsSelected));
            item.IsSelected = true;
        }
        #endregion

        #region protected methods

        /// <summary>
        /// Selection changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (ISelectable item in e.AddedItems.OfType<ISelectable>())
            {
                SelectSequenceState(item);
            }

            foreach (ISelectable item in e.RemovedItems.OfType<ISelectable>())
            {
                UnselectSequenceState(item);
            }

            base.OnSelectionChanged(e);
        }
        #endregion
        #endregion

        /// <summary>
        /// Handles mouse button up event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is SequenceHost && ActiveSequenceState?.DiagramHost != null)
            {
                ActiveSequenceState.DiagramHost.OnMouseUp(sender, e);
            }

            OnSelectExecute onSelectExecute = GetSelectionDelegate(e.OriginalSource.GetType());
            OnNonSelectExecute onNonSelectExecute = GetNonSelectionDelegate(e.OriginalSource.GetType());

            if (onSelectExecute != null)
            {
                onSelectExecute.Invoke((ISelectable)e.OriginalSource);
                return;
            }

            if (onNonSelectExecute != null)
            {
                onNonSelectExecute.Invoke((INonSelectable)e.OriginalSource);
                return;
            }

            CloseNameEditors();
        }

        private void CloseNameEditors()
        {
            foreach (var state in GetSequenceStates())
            {
                state.CloseNameEditor();
            }
        }

        #region protected method overrides
        /// <summary>
        /// Handles the loaded event of the user control
        /// </summary>
        protected override void OnLoaded()
        {
            SequenceStatePositionsAdorner.Initialize(this);

            if (UpdatePositionsOfStates)
            {
                ValidatePositionsOfStates();

                var states = GetSequenceStates();
                foreach (var c in states)
                {
                    if (!c.IsSelected)
                    {
                        continue;
                    }

                    c.InvalidateVisual();
                }
                UpdatePositionsOfStates = false;
                RefreshConnections(Connections);
            }

            Messager.Instance.Unsubscribe<AutoScrollMessage>(AutoScroll);
            Messager.Instance.Unsubscribe<DeleteSequenceStateResultMessage>(DeleteSequenceStateResult);
            Messager.Instance.Subscribe<AutoScrollMessage>(AutoScroll);
            Messager.Instance.Subscribe<DeleteSequenceStateResultMessage>(DeleteSequenceStateResult);
            RemoveHandler(MouseUpEvent, new MouseButtonEventHandler(OnMouseUp));
            AddHandler(MouseUpEvent, new MouseButtonEventHandler(OnMouseUp));
            base.OnLoaded();
        }

        private void AutoScroll(AutoScrollMessage message)
        {
            var scroll = this.GetParent<ScrollViewer>();

            if (scroll == null)
            {
                return;
            }

            if (!scroll.Equals(message.ScrollViewer))
            {
                return;
            }

            if (message.Direction == AutoScrollMessage.ScrollingDirection.Off)
            {
                return;
            }

            if (message.Direction == AutoScrollMessage.ScrollingDirection.Right)
            {
                return;
            }

            isAutoScrolling = true;
            scrollDirection = message.Direction;
            InvalidateMeasure();
        }

        /// <summary>
        /// Sets the host size based on the states and connections
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            return CalculateCanvasSize();
        }

        private Size CalculateCanvasSize()
        {
            var scroll = this.GetParent<ScrollViewer>();

            if (scroll == null)
            {
                return new Size(0, 0);
            }

            if (isAutoScrolling)
            {
                var width = Math.Max(ActualWidth, scroll.ViewportWidth);
                var height = Math.Max(ActualHeight, scroll.ViewportHeight);

                if (scrollDirection == AutoScrollMessage.ScrollingDirection.Right)
                {
                    width += 30;
                }
                else if (scrollDirection == AutoScrollMessage.ScrollingDirection.Down)
                {
                    height += 30;
                }

                isAutoScrolling = false;
                return new Size(width, height);
            }

            if (!Items.OfType<BaseElement>().Any())
            {
                return new Size(0, 0);
            }

            var states = GetSequenceStates().ToList();
            if (states.Count <= 0)
            {
                return new Size(scroll.ViewportWidth, scroll.ViewportHeight);
            }

            var biggestX = states.Max(s => s.X + s.DefaultSize.Width);
            var biggestY = states.Max(s => s.Y + s.DefaultSize.Height);
            biggestX = Math.Max(biggestX, FindBiggestX(Connections));
            biggestY = Math.Max(biggestY, FindBiggestY(Connections));

            var newWidth = biggestX + 10;
            var newHeight = biggestY + 10;

            return new Size(newWidth, newHeight);
        }

        /// <summary>
        /// Sets the final host size 
        /// If the width returned is larger than internal canvas size it sets it as canvas width
        /// Same for height 
        /// </summary>
        /// <param name="arrangeBounds"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            base.ArrangeOverride(arrangeBounds);

            double width = arrangeBounds.Width;
            double height = arrangeBounds.Height;

            return new Size(Math.Max(width, DesiredSize.Width), Math.Max(height, DesiredSize.Height));
        }

        /// <summary>
        /// Adds a new connection to the host, does not update anything else
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        protected override BaseConnectionElement InternalAddConnection(BaseElement element1, BaseElement element2)
        {
            SequenceStateElement source = element1 as SequenceStateElement;
            SequenceStateElement target = element2 as SequenceStateElement;
            BaseConnectionElement connection;
            if (source == null || target == null)
            {
                Logger.Instance.Error("SequenceHost::InternalAddConnection element1 and element2 NOT found in OwnedElements");
                return null;
            }
            if (HasConnection(source, target))
            {
                return null;   
            }
            connection = CreateConnection(source, target) as BaseConnectionElement;
            return connection;
        }

        /// <summary>
        /// Checks if two elements have a connection between them
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public override bool HasConnection(BaseElement element1, BaseElement element2)
        {
            return Connections.Where(x => x.OutputElement.Equals(element1) && x.InputElement.Equals(element2)).ToList().Count  > 0;
        }

        /// <summary>
        /// Gets the connection between two elements, if it exists
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public override BaseConnectionElement GetConnection(BaseElement element1, BaseElement element2)
        {
            var connections = Connections.Where(x => x.OutputElement.Equals(element1) && x.InputElement.Equals(element2)).ToList();
            if (connections.Count > 1)
            {
                Logger.Instance.Error("Multiple connections found for source and external element!");
                return null;
            }

            return connections.FirstOrDefault();
        }

        public override void RefreshConnections(List<BaseConnectionElement> connectionsRequiringCalculation, List<BaseConnectionElement> connectionsRequiringMerging = null, bool analyzeAllConnections = false)
        {
            if (!(ConnectionFactory is SequenceHostConnectionFactory connectionFactory))
            {
                return;
            }

            if (this.UpdatePositionsOfStates)
            {
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            var states = this.GetSequenceStates().ToList();
            var connectionsChanged = connectionFactory.CalculateConnections(this.Connections, states);

            ValidatePositionsOfStatesAndConnections();
            this.ConnectionFactory.CollectCrossingPointsAndArrowPositions();
            if (connectionsChanged)
            {
                this.Connections.ForEach(c => c.InvalidateVisual());
                var newEventArgs = new RoutedEventArgs(BaseConnectionElement.ConnectionRenderedEvent);
                this.Connections.ForEach(c => c.RaiseEvent(newEventArgs));
            }

            this.InvalidateMeasure();
            Mouse.OverrideCursor = null;
        }

        public void ValidatePositionsOfStatesAndConnections()
        {

            if (GetStateAndConnectionMinPosition(out var minX, out var minY, out _, out _))
            {
                UpdateStateAndConnectionsPosition(minX, minY);
            }
        }

        private bool GetStateAndConnectionMinPosition(out double minX, out double minY, out double maxX, out double maxY)
        {
            var connection = this.Connections.FirstOrDefault();

            minX = minY = maxX = maxY = 0;

            if (connection?.Path?.AllPoints == null || !connection.Path.AllPoints.Any())
            {
                return false;
            }

            minX = connection.Path.AllPoints.FirstOrDefault().X;
            maxX = connection.Path.AllPoints.FirstOrDefault().X;
            minY = connection.Path.AllPoints.FirstOrDefault().Y;
            maxY = connection.Path.AllPoints.FirstOrDefault().Y;

            foreach (var c in this.Connections)
            {
                if (c.Path != null && c.Path.AllPoints != null)
                {
                    foreach (var point in c.Path.AllPoints)
                    {
                        if (point.X < minX)
                        {
                            minX = point.X;
                        }

                        if (point.X > maxX)
                        {
                            maxX = point.X;
                        }

                        if (point.Y < minY)
                        {
                            minY = point.Y;
                        }

                        if (point.Y > maxY)
                        {
                            maxY = point.Y;
                        }
                    }
                }
            }

            return true;
        }

        private void UpdateStateAndConnectionsPosition(double minX, double minY)
        {
            var xAdjustment = 0.0d;
            var yAdjustment = 0.0d;

            if (minX < 10)
            {
                xAdjustment = 10 - minX;
            }

            if (minY < 10)
            {
                yAdjustment = 10 - minY;
            }

            UpdateStatesPosition(xAdjustment, yAdjustment);

            UpdateConnectionsPosition(xAdjustment, yAdjustment);
        }



        private void UpdateConnectionsPosition(double xAdjustment, double yAdjustment)
        {
            foreach (var c in this.Connections)
            {
                var allPointsList = new List<Point>();

                foreach (var point in c.Path.AllPoints)
                {
                    allPointsList.Add(new Point(point.X + xAdjustment, point.Y + yAdjustment));
                }
                var pathPointsList = new List<Point>();
                foreach (var point in c.Path.PathPoints)
                {
                    pathPointsList.Add(new Point(point.X + xAdjustment, point.Y + yAdjustment));
                }
                var mergedPointsList = new List<Point>();
                foreach (var point in c.Path.MergedPoints)
                {
                    mergedPointsList.Add(new Point(point.X + xAdjustment, point.Y + yAdjustment));
                }

                c.Path.AllPoints = allPointsList;
                c.Path.PathPoints = pathPointsList;
                c.Path.MergedPoints = mergedPointsList;
            }
        }

        private void UpdateStatesPosition(double xAdjustment, double yAdjustment)
        {
            foreach (var state in GetSequenceStates())
            {
                state.X += xAdjustment;
                state.Y += yAdjustment;
            }
        }



        public IEnumerable<SequenceStateElement> GetSequenceStates()
        {
            return Items.OfType<SequenceStateElement>().ToList();
        }

        public static int GetOrderOfActiveSequenceState(SequenceHost host)
        {
            if (host?.ActiveSequenceState != null)
            {
                return host.ActiveSequenceState.Order;
            }

            return -1;
        }

        /// <summary>
        /// Handles added items, sets their print mode and the owning host
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var element in e.NewItems.OfType<BaseElement>())
                {
                    element.IsPrintMode = IsPrintMode;
                }

                foreach (var item in e.NewItems.OfType<SequenceStateElement>())
                {
                    item.SequenceHost = this;
                }
            }
            base.OnItemsChanged(e);
        }

        /// <summary>
        /// Update events whenever items source will be set to the control.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (newValue != null)
            {
                foreach (var item in newValue.OfType<SequenceStateElement>())
                {
                    item.IsPrintMode = IsPrintMode;
                    item.SequenceHost = this;
                }
            }
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// Updates the print mode of the states.
        /// </summary>
        private void UpdateItemsPrintMode()
        {
            foreach (var state in Items.OfType<SequenceStateElement>())
            {
                state.IsPrintMode = IsPrintMode;
            }
        }

        /// <summary>
        /// Validates positions of blocks in the base program state and in all states
        /// </summary>
        public void ValidatePositionsOfBlocks()
        {
            BaseProgramSequenceState.DiagramHost.ValidatePositionsOfBlocks();
            foreach (var state in Items.OfType<SequenceStateElement>().ToList())
            {
                state.DiagramHost.ValidatePositionsOfBlocks();
            }
        }

        /// <summary>
        /// Passes the work mode change on to the diagram hosts of all states.
        /// </summary>
        public void OnWorkModeChanged()
        {
            foreach (var state in this.Items.OfType<SequenceStateElement>().ToList())
            {
                state.DiagramHost.OnWorkModeChanged();
            }
        }

        protected override BaseConnectionElement CreateConnection(BaseElement element1, BaseElement element2)
        {
            var connection = new SequenceHostConnectionElement(ConnectionFactory, element1, element2);
            this.Items.Add(connection);
            return connection;
        }

        /// <summary>
        /// Calculates the next available position for a state
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public Point GetNextAvailablePosition(SequenceStateElement state)
        {
            var states = Items.OfType<SequenceStateElement>().Where(x => x.X != -1 && x.Y != -1).ToList();

            if (states.Any())
            {
                var biggestY = states.Max(s => s.Y);
                var biggestStateOnY = states.FirstOrDefault(s => s.Y == biggestY);
                if (biggestStateOnY == null)
                {
                    return new Point(0, 0);
                }

                double posY = 56 * biggestStateOnY.Order * 2 + SequenceStateElement.SelectionRectMargins + 50;
                return new Point(biggestStateOnY.X, posY);
            }

            double availableWidth = ActualWidth;
            if (DesiredSize.Width >= MinWidth && DesiredSize.Width <= MaxWidth)
            {
                availableWidth = DesiredSize.Width;
            }

            double height = SequenceStateElement.SelectionRectMargins + 50;
            double posX = availableWidth / 2 - state.DefaultSize.Width / 2;

            return new Point(posX > 0 ? posX : 0, height);
        }

        /// <summary>
        /// Assigns positions to the states that have none yet
        /// </summary>
        public void ValidatePositionsOfStates()
        {
            var states = GetSequenceStates().OrderBy(s => s.Order);

            foreach (var state in states.ToList())
            {
                if (state.X == -1 || state.Y == -1)
                {
                    var currentStatesPosition = GetNextAvailablePosition(state);
                    state.X = currentStatesPosition.X;
                    state.Y = currentStatesPosition.Y;
                }
            }

            InvalidateMeasure();
        }

        /// <summary>
        /// Gets the blocks from all sequence states
        /// </summary>
        public List<BlockElement> GetBlocksFromAllStates()
        {
            var allBlocks = new List<BlockElement>();
            if (this.BaseProgramSequenceState != null && this.BaseProgramSequenceState.DiagramHost != null)
            {
                var blocks = this.BaseProgramSequenceState.DiagramHost.GetBlockElements().ToList();
                if (blocks.Any())
                {
                    allBlocks.AddRange(blocks);
                }
            }
            foreach (var state in Items.OfType<SequenceStateElement>().OrderBy(s => s.Order))
            {
                if (state.DiagramHost != null)
                {
                    var c = state.DiagramHost.GetBlockElements().ToList();
                    if (c.Any())
                    {
                        allBlocks.AddRange(c);
                    }
                }
            }

            return allBlocks;
        }

        public void RestoreConnections()
        {
            Items.OfType<SequenceHostConnectionElement>().ToList().ForEach(c => Items.Remove(c));
            var states = Items.OfType<SequenceStateElement>().ToList();
            foreach (var state in states)
            {
                if (state.DiagramHost != null)
                {
                    foreach (var diagramOutput in ((DiagramHost)state.DiagramHost).GetAllDiagramOutputElements())
                    {
                        BaseElement element1 = state;

                        BaseElement element2;
                        if (!(diagramOutput is StateTransitionDiagramOutput stOutput))
                        {
                            continue;
                        }

                        element2 = states.FirstOrDefault(x => x.Order == stOutput.Order);

                        if (element2 == null)
                        {
                            continue;
                        }

                        var connection = new SequenceHostConnectionElement(ConnectionFactory, element1, element2);
                        this.Items.Add(connection);
                    }
                } 
            }
        }

        public override void DeleteCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.ActiveSequenceState == null)
            {
                return;
            }

            if (this.ActiveSequenceState.DiagramHost == null)
            {
                return;
            }

            this.ActiveSequenceState.DiagramHost.DeleteCommandExecute(this.ActiveSequenceState.DiagramHost, null);
        }

        public static void UpdateParentStateForStOutputs(List<SequenceStateElement> states)
        {
            foreach (var state in states)
            {
                foreach (var diagramOutput in state.DiagramHost.GetAllDiagramOutputElements())
                {
                    if (!(diagramOutput is StateTransitionDiagramOutput stOutput))
                    {
                        continue;
                    }
                    stOutput.ParentState = states.FirstOrDefault(x => x.Order == stOutput.Order);
                }
            }
        }
        #endregion

        private void DeleteSequenceStateResult(DeleteSequenceStateResultMessage message)
        {
            if (!message.Result)
            {
                return;
            }

            if (!Items.Contains(message.SelectedSequenceState))
            {
                return;
            }
            
            message.SelectedSequenceState.DeleteElement();
        }

        #region component

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new Uri("/Dravevio.NextGenAP.Controls;component/hosts/sequencehost.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }
        #endregion
    }
}

/*
 * Hosts the diagram of one sequence state and manages the connections between its block IO
 * placeholders. InternalAddConnection accepts only placeholder pairs and then chooses, by
 * input/output type, whether to move an existing link to a new input or to relink an input
 * directly. The obstacle methods give connection routing the block, list and IO areas plus padded
 * placeholder bounds. OnLoaded subscribes to block-size and auto-scroll messages and then builds
 * connections, placeholders and layout in a fixed order. OnUnloaded removes the same subscriptions
 * and the maximize handler.
 */
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Controls.Abstract.Primitives;
using Dravevio.NextGenAP.Controls.Messages.AppMessages;
using Dravevio.NextGenAP.Controls.Messages.ElementDroppedMessages;
using Dravevio.NextGenAP.Core.Messages.UserInterface;
using Dravevio.NextGenAP.Controls.SequenceElements;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.Tools.Common.Messaging;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System;
using Dravevio.NextGenAP.Core;
using Dravevio.NextGenAP.Core.Models;
using Dravevio.NextGenAP.Controls.Hosts;

namespace Dravevio.NextGenAP.Controls.Hosts
{
    public partial class DiagramHost : BaseConnectionHost
    {
        #region Properties

        /// <summary>
        /// Backed by the dependency property registered in the static constructor, with a default
        /// of false. Each change reaches RefreshPrintMode through OnIsPrintModeChanged.
        /// </summary>
        public bool IsPrintMode
        {
            get { return (bool)GetValue(IsPrintModeProperty); }
            set { SetValue(IsPrintModeProperty, value); }
        }

        #endregion

        #region Static Methods

        static DiagramHost()
        {
            IsPrintModeProperty = DependencyProperty.Register("IsPrintMode", typeof(bool), typeof(DiagramHost), new PropertyMetadata(false, OnIsPrintModeChanged));
            // Overrides only the WorkMode change callback for DiagramHost instances, so each
            // work-mode change also updates IsOnlineMode and the routing brush here.
            BaseHost.WorkModeProperty.OverrideMetadata(typeof(DiagramHost), new PropertyMetadata(new PropertyChangedCallback(OnWorkmodeChangedForDiagramHost)));
        }

        private static void OnIsPrintModeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var d = (DiagramHost)sender;
            if (d != null)
            {
                d.RefreshPrintMode();
            }
        }

        private static void OnWorkmodeChangedForDiagramHost(object sender, DependencyPropertyChangedEventArgs e)
        {
            var d = (DiagramHost)sender;
            // Only Online and Online_Offline count as online. Every other work mode sets
            // IsOnlineMode to false.
            d.IsOnlineMode = (ApWorkMode)e.NewValue == ApWorkMode.Online || (ApWorkMode)e.NewValue == ApWorkMode.Online_Offline;
            // While at least one connection exists, the brush is built from
            // GetConnectionRoutingStrokeColor. Otherwise the themed resource is used, and the
            // stroke becomes null if that resource is missing or is not a SolidColorBrush.
            if (d.Connections != null && d.Connections.Count > 0)
            {
                d.ConnectionRoutingStroke = new SolidColorBrush(GetConnectionRoutingStrokeColor());
            }
            else
            {
                d.ConnectionRoutingStroke = d.TryFindResource("ApConnectionRoutingStrokeBrush") as SolidColorBrush;
            }
        }

        #endregion

        #region Properties

        public SequenceStateElement ParentSequenceState { get; internal set; }

        public double DiagramScale { get; set; }

        /// <summary>
        /// Channel and DriveNode both read through ParentSequenceState to its SequenceHost and
        /// return -1 while either of them is null.
        /// </summary>
        public int Channel
        {
            get
            {
                if (ParentSequenceState != null && ParentSequenceState.SequenceHost != null)
                {
                    return ParentSequenceState.SequenceHost.Channel;
                }
                return -1;
            }
        }

        public int DriveNode
        {
            get
            {
                if (ParentSequenceState != null && ParentSequenceState.SequenceHost != null)
                {
                    return ParentSequenceState.SequenceHost.DriveNode;
                }
                return -1;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Holt die Verbindung zwischen den übergebenen Elementen (in beliebiger Richtung)
        /// </summary>
        /// <param name="element1"></param>
        /// <param name="element2"></param>
        /// <returns></returns>
        public override BaseConnectionElement GetConnection(BaseElement element1, BaseElement element2)
        {
            // The direction is ignored, so a link A→B and a link B→A both match the pair (A, B).
            var listOfExistingElements = Connections.Where(c => (c.OutputElement == element1 && c.InputElement == element2) || (c.OutputElement == element2 && c.InputElement == element1)).ToList();
            if (listOfExistingElements.Count() > 1)
            {
                // duplicate connections are reported and no connection is returned
                global::Core.Lib.BaseClass.Logger.Instance.Info("Multiple connections found between the elements");
                return null;
            }

            // No match returns null. Exactly one match returns that connection.
            return listOfExistingElements.FirstOrDefault();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both elements must be BlockIoPlaceholders, or the method logs InvalidConnection and
        /// returns null. Two inputs go to CreateNewConnections, two outputs give null, and an input
        /// mixed with an output goes to SwitchConnection.
        /// </summary>
        protected override BaseConnectionElement InternalAddConnection(BaseElement oldElement, BaseElement newElement)
        {
            BlockIoPlaceholder oldPlaceholder = oldElement as BlockIoPlaceholder;
            BlockIoPlaceholder newPlaceholder = newElement as BlockIoPlaceholder;

            if (oldPlaceholder == null || newPlaceholder == null)
            {
                global::Core.Lib.BaseClass.Logger.Instance.Info(Dravevio.NextGenAP.Localization.Localization.GetString("InvalidConnection"));
                return null;
            }

            BaseConnectionElement feConn;

            if (oldPlaceholder.Type == BlockIoPlaceholderType.Input && newPlaceholder.Type == BlockIoPlaceholderType.Input)
            {
                feConn = CreateNewConnections(oldPlaceholder, newPlaceholder);
            }
            else if (oldPlaceholder.Type != BlockIoPlaceholderType.Output || newPlaceholder.Type != BlockIoPlaceholderType.Output)
            {
                // Reached only when exactly one side is an Output, because the two-Input case was
                // handled above.
                feConn = SwitchConnection(oldPlaceholder, newPlaceholder);
            }
            else
            {
                feConn = null;
            }

            return feConn;
        }

        private BaseConnectionElement SwitchConnection(BlockIoPlaceholder oldPlaceholder, BlockIoPlaceholder newPlaceholder)
        {
            // Every connection on the input placeholder is removed before linking, so the input
            // ends up with just this one connection.
            if (newPlaceholder.Type == BlockIoPlaceholderType.Input)
                RemoveConnections(newPlaceholder);
            else if (oldPlaceholder.Type == BlockIoPlaceholderType.Input)
                RemoveConnections(oldPlaceholder);
            // When HasConnection reports an existing link between the pair, nothing is created and
            // null is returned.
            if (!HasConnection(oldPlaceholder, newPlaceholder))
            {
                return CreateConnection(oldPlaceholder, newPlaceholder);
            }
            return null;
        }

        /// <summary>
        /// Moves a link from one input to another. For example, with an output O linked to input A,
        /// dropping A onto input B clears the links on both A and B and then adds O→B. If the list
        /// is empty, null is returned.
        /// </summary>
        private BaseConnectionElement CreateNewConnections(BlockIoPlaceholder oldPlaceholder, BlockIoPlaceholder newPlaceholder)
        {
            BaseConnectionElement returnValue = null;

            // ToList takes a snapshot here, so the old links are still available after
            // RemoveConnections clears the placeholders below.
            var conns = GetConnections(oldPlaceholder).ToList();

            if (newPlaceholder.Type == BlockIoPlaceholderType.Input)
                RemoveConnections(newPlaceholder);

            if (oldPlaceholder.Type == BlockIoPlaceholderType.Input)
                RemoveConnections(oldPlaceholder);

            foreach (BaseConnectionElement conn in conns)
            {
                var denn = conn.OutputElement as BlockIoPlaceholder;

                // A source that is already linked to the new input is skipped, and the next old
                // connection is tried.
                if (denn != null)
                {
                    if (HasConnection(denn, newPlaceholder))
                    {
                        continue;
                    }
                    // Only the first usable source is reconnected. The loop stops after that.
                    returnValue = (BaseConnectionElement)AddConnection(denn, newPlaceholder);
                    break;
                }

                // Reached when a connection's OutputElement is not a placeholder. The loop is
                // abandoned with a null result.
                global::Core.Lib.BaseClass.Logger.Instance.Info(Dravevio.NextGenAP.Localization.Localization.GetString("InputIsAlreadyTarget"));
                returnValue = null;
                break;
            }

            return returnValue;
        }


        internal override IEnumerable<Rect> GetObstacles()
        {
            List<Rect> result = new List<Rect>();
            // Blocks get 5 units of padding above and below. Output lists and stand-alone IO
            // elements also get 5 units on the right.
            result.AddRange(GetBlockAreasWithMargins(new Thickness(0, 5, 0, 5)));
            result.AddRange(GetDiagramOutputListAreasWithMargins(new Thickness(0, 5, 5, 5)));
            result.AddRange(GetStandAloneIoElementAreasWithMargins(new Thickness(0, 5, 5, 5)));
            return result;
        }

        internal override Dictionary<BaseElement, Rect> GetInputObstacles()
        {
            var result = new Dictionary<BaseElement, Rect>();
            foreach (BlockIoPlaceholder ioPlaceholder in GetInputPlaceholders())
            {
                Rect rect = ioPlaceholder.GetBounds();
                // The input rectangle is widened to the left by the value-inverter width plus 3
                // plus 15. For example, with an inverter width of 20 and bounds X=100, W=10, the
                // result is X=62, W=48.
                Rect mod = new Rect(rect.X - (ValueInverter.ValueSize.Width + 3) - 15, rect.Y, ValueInverter.ValueSize.Width + 3 + 15 + rect.Width, rect.Height);
                result.Add(ioPlaceholder, mod);
            }
            return result;
        }

        internal override Dictionary<BaseElement, Rect> GetOutputObstacles()
        {
            var result = new Dictionary<BaseElement, Rect>();
            foreach (BlockIoPlaceholder ioPlaceholder in GetBlockOutputPlaceholders())
            {
                Rect rect = ioPlaceholder.GetBounds();
                // Block outputs are widened by 15 on the right only.
                Rect mod = new Rect(rect.X, rect.Y, rect.Width + 15, rect.Height);

                result.Add(ioPlaceholder, mod);
            }
            return result;
        }


        protected override void OnLoaded()
        {
            // The subscriptions come first, and OnUnloaded removes them with the same handler
            // methods.
            Messager.Instance.Subscribe<BlockSizeChangedMessage>(OnBlockSizeChanged);
            Messager.Instance.Subscribe<AutoScrollMessage>(ReceiveAutoScrollMessage);

            // Connections are created before the list placeholders and the layout update that
            // follow them.
            CreateConnections();
            CreateListConnections();
            CreateStandAloneIoElementConnections();
            CreateDiagramListPlaceholders();
            UpdateBlockPlaceholders();
            UpdateDiagramLayout();

            AddHandler(BaseHost.IsMaximizedChangedEvent, new EventHandler(ParentDataRenderer_OnIsMaximizedChanged));

            // Value updates start only when the parent state's SequenceHost has
            // StartValueUpdatesWhenActiveStateLoaded set. The message carries that host's channel
            // and drive node.
            if (ParentSequenceState != null && ParentSequenceState.SequenceHost != null
                && ((SequenceHost)ParentSequenceState.SequenceHost).StartValueUpdatesWhenActiveStateLoaded)
            {
                Messager.Instance.Publish(new ValueUpdatesMessage(ParentSequenceState.SequenceHost.Channel,
                    ParentSequenceState.SequenceHost.DriveNode, true));
            }

            // Connections queued for refresh are refreshed once here, and the queue is then
            // emptied so they are not refreshed again.
            if (ConnectionsWaitingRefresh.Any())
            {
                RefreshConnections(ConnectionsWaitingRefresh, null, false);
                ConnectionsWaitingRefresh.Clear();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messager.Instance.Unsubscribe<BlockSizeChangedMessage>(OnBlockSizeChanged);
            Messager.Instance.Unsubscribe<AutoScrollMessage>(ReceiveAutoScrollMessage);
            DiagramHostUnloaded();
            // A new EventHandler for the same method and instance compares equal to the one added
            // in OnLoaded, so RemoveHandler detaches it.
            RemoveHandler(BaseHost.IsMaximizedChangedEvent, new EventHandler(ParentDataRenderer_OnIsMaximizedChanged));
        }

        #endregion
    }
}

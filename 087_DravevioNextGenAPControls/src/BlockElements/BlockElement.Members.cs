using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Dravevio.NextGenAP.Controls.Abstract;
using Dravevio.NextGenAP.Core.BaseClasses;
using Dravevio.NextGenAP.Core.Models;

namespace Dravevio.NextGenAP.Controls.BlockElements
{
    /// <summary>
    /// Members of the block that its other pieces use and no piece of the tree declares.
    /// </summary>
    public partial class BlockElement
    {
        /// <summary>A block whose outputs are of the given type.</summary>
        public BlockElement(BlockType blockType) : this()
        {
            _blockType = blockType;
        }

        /// <summary>Whether the block has been initialized (set in the constructor).</summary>
        private bool _isTrackingConnectionsChanged;

        /// <summary>Height of the title band at the top of the block.</summary>
        private double _titleHeight;

        /// <summary>The marker above the block that shows it has additional outputs.</summary>
        private ExtendDecorator _extendDecorator;

        private RoutedEventHandler _diagramOutputSetHandler;
        private RoutedEventHandler _diagramOutputClearedHandler;
        private RoutedEventHandler _connectionsChangedHandler;

        /// <summary>Style of the additional-output marker.</summary>
        public Style ExtendDecoratorStyle { get; set; }

        /// <summary>Whether the handles of free inputs are left undrawn.</summary>
        public bool HideInputLipsticks { get; set; }

        /// <summary>Number of outputs beyond the main one.</summary>
        private int ExtensionCount => _outputPlaceholders == null ? 0 : System.Math.Max(0, _outputPlaceholders.Count - 1);

        /// <summary>The block's own area, without its labels and outputs.</summary>
        public Rect BoundaryRect => new Rect(X, Y, DefaultSize.Width, DefaultSize.Height);

        /// <summary>The block's place in the execution order of the program.</summary>
        public uint ModelOrder
        {
            get => ExecutionId;
            set => ExecutionId = value;
        }

        public int ExecutionOrder
        {
            get => (int)ExecutionId;
            set => ExecutionId = (uint)value;
        }

        /// <summary>Whether another block of the same diagram has the same execution order.</summary>
        public bool HasDuplicateModelOrder =>
            this.GetParent<Hosts.DiagramHost>()?.GetBlockElements().Count(b => b.ExecutionId == ExecutionId) > 1;

        /// <summary>
        /// Whether the block feeds one of the blocks its own inputs come from, so it closes a loop
        /// and is ordered before the others.
        /// </summary>
        public bool IsFeedbackBlock()
        {
            var host = this.GetParent<Hosts.DiagramHost>();
            if (host == null || OutputPlaceholder == null)
            {
                return false;
            }

            var sources = InputPlaceholders.SelectMany(p => host.GetConnections(p)).Select(c => c.OutputElement).ToList();
            return host.GetConnections(OutputPlaceholder).Any(c => sources.Contains(c.InputElement));
        }

        /// <summary>Draws the block again in the colours of the host's new work mode.</summary>
        public void OnWorkModeChanged()
        {
            InvalidateVisual();
        }

        /// <summary>Runs when the block is loaded, after its handlers are attached.</summary>
        protected virtual void OnInit()
        {
        }

        private void ApplyDiagramOutput()
        {
            OnDiagramOutputCollectionChanged();
        }

        /// <summary>Drops the message subscriptions of the block's placeholders.</summary>
        public void Unregister()
        {
            _outputPlaceholders?.ToList().ForEach(p => p.Unregister());
        }

        private void UpdateOutputCount(int change)
        {
            OnOutputCollectionChanged();
            if (change != 0)
            {
                RefreshOutputPlaceholders();
            }
        }

        private void RefreshOutputPlaceholders()
        {
            InvalidateMeasure();
            InvalidateVisual();
        }

        private void ResetInputPlaceholderStates()
        {
            InputPlaceholders.ToList().ForEach(p => p.State = BlockIoPlaceholderState.Hidden);
        }

        /// <summary>
        /// Shows the inputs up to the largest of the minimum count and the number of inputs in use.
        /// </summary>
        private void UpdateInputPlaceholderState(BlockIoPlaceholder placeholder)
        {
            var index = InputPlaceholders.IndexOf(placeholder);
            var lastUsed = InputPlaceholders.ToList().FindLastIndex(p => p.IoElement != null);
            placeholder.State = index < System.Math.Max(MinVisibleInputCount, lastUsed + 1) || index < MaxVisibleInputCount && IsExtendable == false
                ? BlockIoPlaceholderState.Visible
                : BlockIoPlaceholderState.Hidden;
        }

        private void UpdateBlockSize() => ExtendBlock();

        private void UpdateInputLayout() => UpdateVisibleInputPlaceholders();

        private void UpdateOutputLayout() => RefreshOutputPlaceholders();

        private void UpdateExtensionHandleLayout() => UpdateExtensionHandle();
    }

    /// <summary>
    /// The marker drawn above a block that has additional outputs.
    /// </summary>
    public class ExtendDecorator : BaseElement
    {
        public static readonly DependencyProperty DecoratorStyleProperty = DependencyProperty.Register(
            "DecoratorStyle", typeof(Style), typeof(ExtendDecorator), new PropertyMetadata(null, (d, e) => ((ExtendDecorator)d).Style = (Style)e.NewValue));

        /// <summary>How far the marker stands above the block.</summary>
        public double TopOffset => DesiredSize.Height;
    }

    /// <summary>
    /// An element whose marker style can be set from outside.
    /// </summary>
    public interface IStyleableElement
    {
        Style ExtendDecoratorStyle { get; }
    }
}

/*
 * Wraps a BlockElement for the grouped explorer list. IsExtended reports whether the block's
 * output slot holds a block I/O element, and the private helper switches every input on the active
 * diagram on or off along with the block's extension handle.
 */
using System.Windows;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public class BlockElementViewModel : GroupedElementViewModel<BlockElement>
    {
        public BlockElementViewModel(BlockElement element, Dravevio.NextGenAP.Controls.Hosts.SequenceHost sequenceHost = null) : base(element, sequenceHost)
        {
        }

        /// <summary>
        /// False when the placeholder is empty, because a null IoElement never matches the type
        /// test.
        /// </summary>
        public bool IsExtended => ((BlockElement)_element).OutputPlaceholder.IoElement is Dravevio.NextGenAP.Controls.Abstract.BaseBlockIoElement;

        private void HighlightBlockInputs(bool turnOn)
        {
            // If the block does not sit directly in a SequenceHost, the chain yields null and
            // nothing is changed, not even the extension handle.
            var sequenceHost = _element.Parent as SequenceHost;
            var diagramHost = sequenceHost?.ActiveSequenceState.DiagramHost;

            if (diagramHost != null)
            {
                var allInputs = diagramHost.GetAllInputs();
                foreach (var input in allInputs)
                {
                    input.IsEnabled = turnOn;
                }

                ((BlockElement)_element).SetExtensionHandleState(turnOn);
            }
        }
    }
}

using System.Windows;
using Dravevio.NextGenAP.Controls.BlockElements;
using Dravevio.NextGenAP.Controls.Hosts;
using Dravevio.NextGenAP.Controls.IOElements.DiagramOutputs.BooleanDiagramOutputs;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public class BlockElementViewModel : GroupedElementViewModel<BlockElement>
    {
        /// <summary>
        /// True once the output placeholder holds a block I/O element instead of a diagram output.
        /// </summary>
        public bool IsExtended => ((BlockElement)_element).OutputPlaceholder.IoElement is BlockIoElement;

        private void HighlightBlockInputs(bool turnOn)
        {
            // The lookup yields nothing unless the element sits on a SequenceHost with an active
            // state that has a diagram host.
            var sequenceHost = _element.DesignerCanvas as SequenceHost;
            var diagramHost = sequenceHost?.ActiveSequenceState.DiagramHost;

            if (diagramHost != null)
            {
                // Every input on the active diagram is switched, not only those matching this
                // block.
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

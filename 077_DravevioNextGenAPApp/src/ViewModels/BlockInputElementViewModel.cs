using Dravevio.NextGenAP.Controls.Abstract;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public class BlockInputElementViewModel : GroupedElementViewModel<BaseBlockIoElement>
    {
        /// <summary>
        /// Hides the base member so bindings read and write the display mode on the I/O element
        /// itself.
        /// </summary>
        public new IoDisplayMode DisplayMode
        {
            get => ((BaseIoElement)_element).DisplayMode;
            set => ((BaseIoElement)_element).DisplayMode = value;
        }
    }
}

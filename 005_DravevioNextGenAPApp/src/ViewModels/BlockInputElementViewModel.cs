namespace Dravevio.NextGenAP.App.ViewModels
{
    using Dravevio.NextGenAP.Controls;
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Controls.IOElements.Inputs.BooleanInputs;

    /// <summary>
    /// Inner presentation object of <see cref="BaseBlockIoElement"/> for the sequence list.
    /// </summary>
    public class BlockInputElementViewModel : GroupedElementViewModel<BaseBlockIoElement>
    {
    }
}

namespace Dravevio.NextGenAP.App.ViewModels
{
    using Dravevio.NextGenAP.Controls.Abstract;
    using Dravevio.NextGenAP.Controls.BlockElements;
    using Dravevio.NextGenAP.Controls.Hosts;
    using Dravevio.NextGenAP.Controls.SequenceElements;

    /// <summary>
    /// Inner presentation object of <see cref="BlockElement"/> for the sequence list.
    /// </summary>
    public class BlockElementViewModel : GroupedElementViewModel<BlockElement>
    {
    }
}

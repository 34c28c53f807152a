namespace Dravevio.NextGenAP.App.ViewModels
{
    using Dravevio.NextGenAP.Controls.SequenceElements;

    /// <summary>
    /// Inner presentation object of <see cref="SequenceStateElement"/> for the sequence list.
    /// </summary>
    /// <seealso cref="GroupedElementViewModel{T}" />
    public class StateElementViewModel : GroupedElementViewModel<SequenceStateElement>
    {
    }
}

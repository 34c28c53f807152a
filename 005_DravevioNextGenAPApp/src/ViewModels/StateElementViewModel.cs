namespace Dravevio.NextGenAP.App.ViewModels
{
    using Dravevio.NextGenAP.Controls.SequenceElements;

    /// <summary>
    /// Inner presentation object of <see cref="SequenceStateElement"/> for the sequence list.
    /// </summary>
    /// <seealso cref="GroupedElementViewModel{T}" />
    public class StateElementViewModel : GroupedElementViewModel<SequenceStateElement>
    {
        public StateElementViewModel(SequenceStateElement element, Dravevio.NextGenAP.Controls.Hosts.SequenceHost sequenceHost = null) : base(element, sequenceHost)
        {
        }

    }
}

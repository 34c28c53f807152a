/*
 * Grouped-list view model for sequence state elements, adding nothing to the generic base.
 */
using Dravevio.NextGenAP.Controls.SequenceElements;

namespace Dravevio.NextGenAP.App.ViewModels
{
    public class StateElementViewModel : GroupedElementViewModel<SequenceStateElement>
    {
    }
}

/*
 * Holds the observable collection of progress-bar items shown as a stack; Add takes one more item.
 */
using System.Collections.ObjectModel;

namespace FirmwareManager.Common
{
    public interface IProgressBarsStackControlViewModel
    {
        ObservableCollection<IProgressBarStackItemViewModel> ProgressBarStackItems { get; }

        void Add(IProgressBarStackItemViewModel progressBarStackItem);
    }
}

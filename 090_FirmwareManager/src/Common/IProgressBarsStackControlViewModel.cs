/*
 * Holds an observable collection of progress bar items for binding, and declares Add for putting
 * new entries into it.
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

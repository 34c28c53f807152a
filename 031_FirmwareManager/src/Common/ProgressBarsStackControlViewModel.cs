/*
 * Keeps an observable, ordered list of progress-bar item view models for a bound stack display,
 * and disposes every held item when it is itself disposed.
 */
using Core.Lib.ViewModel;
using System.Collections.ObjectModel;

namespace FirmwareManager.Common
{
    public class ProgressBarsStackControlViewModel : BaseViewModel, IProgressBarsStackControlViewModel
    {
        #region Constructors

        public ProgressBarsStackControlViewModel()
        {
            ProgressBarStackItems = new ObservableCollection<IProgressBarStackItemViewModel>();
        }

        #endregion

        #region Properties

        public ObservableCollection<IProgressBarStackItemViewModel> ProgressBarStackItems { get; private set; }

        #endregion

        #region Methods

        public void Add(IProgressBarStackItemViewModel progressBarStackItem)
        {
            // Null items are ignored rather than added.
            if (progressBarStackItem == null)
            {
                return;
            }

            ProgressBarStackItems.Add(progressBarStackItem);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (ProgressBarStackItems != null)
                {
                    // Each item is disposed before the list is cleared and dropped, so this view
                    // model owns its items; afterwards the collection is null and Add must not be
                    // called.
                    foreach (IProgressBarStackItemViewModel item in ProgressBarStackItems)
                    {
                        item.Dispose();
                    }

                    ProgressBarStackItems.Clear();

                    ProgressBarStackItems = null;
                }
            }
        }

        #endregion
    }
}

/*
 * Holds the print preview settings: the orientation, the available scales and the selected scale.
 * The view model builds no preview itself. Its owner sets ScaleChangedAction and
 * RefreshPrintPreviewAction, which run when the selected scale changes or the refresh command
 * fires. Either callback is skipped while it is unset.
 */
using System;
using System.Collections.ObjectModel;
using Dravevio.NextGenAP.App.Views;
using Dravevio.NextGenAP.Core.Models;
using Microsoft.Practices.Prism.Commands;

namespace Dravevio.NextGenAP.App.ViewModels.Printing
{
    public class PrintSettingsViewModel : ViewModelBase
    {
        private bool _isLandscape;
        public bool IsLandscape { get { return _isLandscape; } set { _isLandscape = value; RaisePropertyChanged("IsLandscape"); } }

        PrintingScale _selectedScale;

        public ObservableCollection<PrintingScale> Scales { get; set; }

        public Action<PrintingScale> ScaleChangedAction { get; set; }

        public DelegateCommand RefreshCommand { get; set; }

        public Action RefreshPrintPreviewAction { get; set; }

        public PrintingScale SelectedScale
        {
            get { return _selectedScale; }
            set
            {
                _selectedScale = value;

                // Call propertyEvent so the actualized SelectedScale is available for display in the GUI
                RaisePropertyChanged("SelectedScale");

                // Call handler which prepares print preview content
                if (ScaleChangedAction != null)
                {
                    ScaleChangedAction(SelectedScale);
                }
            }
        }

        public PrintSettingsViewModel()
        {
            IsLandscape = true;
            Scales = new ObservableCollection<PrintingScale>();

            // Every PrintingScale member becomes a choice, in the order GetValues returns them,
            // which is sorted by underlying value.
            foreach (var item in Enum.GetValues(typeof(PrintingScale)))
            {
                Scales.Add((PrintingScale)item);
            }

            // This runs the SelectedScale setter, but ScaleChangedAction cannot be assigned yet,
            // so no preview content is prepared until the owner changes the scale.
            SelectedScale = Scales[0];
            RefreshCommand = new DelegateCommand(HandleRefresh);
            
        }

        private void HandleRefresh()
        {
            if (RefreshPrintPreviewAction != null)
            {
                RefreshPrintPreviewAction();
            }
        }


    }
}

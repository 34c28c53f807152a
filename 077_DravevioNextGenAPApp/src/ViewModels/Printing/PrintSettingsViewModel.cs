/*
 * Holds print settings: orientation, plus a chosen scale from a list filled with every
 * PrintingScale member. The owner wires in two optional callbacks that are skipped when null:
 * ScaleChangedAction runs on each scale selection, and RefreshPrintPreviewAction runs when
 * RefreshCommand executes. The constructor selects the first scale before any callback can be
 * assigned, so the initial selection never reaches ScaleChangedAction.
 */
using System;
using System.Collections.ObjectModel;
using Dravevio.NextGenAP.Core.Models;
using Microsoft.Practices.Prism.Commands;

namespace Dravevio.NextGenAP.App.ViewModels.Printing
{
    public class PrintSettingsViewModel : ViewModelBase
	{
		#region members

		private bool _isLandscape;
		private PrintingScale _selectedScale;
		private ObservableCollection<PrintingScale> _scales;
		private Action<PrintingScale> _scaleChangedAction;
		private DelegateCommand _refreshCommand;
		private Action _refreshPrintPreviewAction;
		
		#endregion
		#region constructors

		public PrintSettingsViewModel()
		{
		    IsLandscape = true;

            // Scales must be filled before SelectedScale is set, since the selection reads
            // Scales[0].
            Scales = new ObservableCollection<PrintingScale>();

            foreach (var item in Enum.GetValues(typeof(PrintingScale)))
				Scales.Add((PrintingScale)item);
			SelectedScale = Scales[0];
			RefreshCommand = new DelegateCommand(OnRefresh);
		}
		
		#endregion
		#region Properties

		public bool IsLandscape
		{
			get { return _isLandscape; }
			set
			{
				_isLandscape = value;
				RaisePropertyChanged(nameof(IsLandscape));
			}
		}
		public ObservableCollection<PrintingScale> Scales
		{
			get { return _scales; }
			set { _scales = value; }
		}
		public Action<PrintingScale> ScaleChangedAction
		{
			get { return _scaleChangedAction; }
			set
			{
				_scaleChangedAction = value;
			}
		}
		public DelegateCommand RefreshCommand
		{
			get { return _refreshCommand; }
			set { _refreshCommand = value; }
		}
		public Action RefreshPrintPreviewAction
		{
			get { return _refreshPrintPreviewAction; }
			set
			{
				_refreshPrintPreviewAction = value;
			}
		}
		public PrintingScale SelectedScale
		{
			get { return _selectedScale; }
			set
			{
				// There is no equality check, so setting the same scale again still raises
				// PropertyChanged and calls the callback.
				_selectedScale = value;
				RaisePropertyChanged(nameof(SelectedScale));
				if (ScaleChangedAction != null)
				{
					ScaleChangedAction(SelectedScale);
				}
			}
		}
		#endregion
		#region methods

		private void OnRefresh()
		{
			if(RefreshPrintPreviewAction != null)
				RefreshPrintPreviewAction();
		}		
		
		#endregion
    }
}

#region Using Directives

using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.WindowManager;
using Core.UserControls.Dialogs;
using Core.Utils;
using DCTx80_Assistant.Model;
using DCTx80_Assistant.View;
using DCTx80_Assistant.View.Diagrams;
using DCTx80_Assistant.View.Diagrams.LoadConfiguration;
using DCTx80_Assistant.View.Diagrams.SupplyConfiguration;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace DCTx80_Assistant.ViewModel
{
	public class DCTx80_AssistantViewModel : INotifyPropertyChanged, IDisposable
	{
		#region Constructors

		public DCTx80_AssistantViewModel(IServer server, IUnityContainer unityContainer, IDriveService driveService)
		{
			_unityContainainer = unityContainer;
			_driveService = driveService;

			// The wizard pages in navigation order. CurrentIndex indexes into this list.
			_baseViews = new List<BaseView>()
			{
				new DCTx80_Assistant.View.GeneralSettings(),
				new DCTx80_Assistant.View.StartUp(),
			};

			_diagramControls = new List<DiagramControl>();

			_inputLegUserControls = new List<UserControl>();

			_server = server;

			// Apply is enabled only while some parameter reports IsChanged. InvalidateCommands
			// must be called after edits for the button state to follow.
			ApplyCommand = new DelegateCommand(ApplyChanges, CanCloseOrApply);

			CloseCommand = new DelegateCommand(Close);

			BackCommand = new DelegateCommand(Back);

			NextCommand = new DelegateCommand(Next);

			LegControl = new ObservableCollection<LegControlParameter>();

			ActualValues = new ObservableCollection<ActualValueParameter>();

			GeneralParameters = new ObservableCollection<GeneralParameter>();

			LoadConfiguration = new ObservableCollection<ConfigurationParameter>();

			SupplyConfiguration = new ObservableCollection<ConfigurationParameter>();

			// The diagram table must be filled before any supply or load selection is resolved
			// through GetSelectedConfiguration.
			InitializeDiagrams();
		}

		#endregion

		#region Property changed

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the property changed event.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Paging

		/// <summary>
		/// Gets or sets the apply command.
		/// </summary>
		/// <value>
		/// The apply command.
		/// </value>
		public DelegateCommand ApplyCommand { get; set; }

		/// <summary>
		/// Indicates if params are loaded
		/// </summary>
		/// <value>
		/// The are parameters loaded.
		/// </value>
		public bool AreParametersLoaded { get; private set; }

		/// <summary>
		/// Gets or sets the back command.
		/// </summary>
		/// <value>
		/// The back command.
		/// </value>
		public DelegateCommand BackCommand { get; set; }

		/// <summary>
		/// Gets or sets the channel.
		/// </summary>
		/// <value>
		/// The channel.
		/// </value>
		public int Channel { get; set; }

		/// <summary>
		/// Gets or sets the close command.
		/// </summary>
		/// <value>
		/// The close command.
		/// </value>
		public DelegateCommand CloseCommand { get; set; }

		/// <summary>
		/// Gets the drive address.
		/// </summary>
		/// <value>
		/// The DRV-Add.
		/// </value>
		public string DriveAddress
		{
			get
			{
				// For example, channel 1 and drive node 3 give "Ch1_Dt3_D". CloseAssitantWindow
				// appends this to ModuleName to look up the window id.
				return "Ch" + Channel + "_Dt" + DriveNode + "_D";
			}
		}

		/// <summary>
		/// Gets or sets the drive node.
		/// </summary>
		/// <value>
		/// The drive node.
		/// </value>
		public int DriveNode { get; set; }

		/// <summary>
		/// Gets or sets the name of the module.
		/// </summary>
		/// <value>
		/// The name of the module.
		/// </value>
		public string ModuleName { get; set; }

		/// <summary>
		/// Gets or sets the next command.
		/// </summary>
		/// <value>
		/// The next command.
		/// </value>
		public DelegateCommand NextCommand { get; set; }

		/// <summary>
		/// Gets or sets the selected load configuration.
		/// </summary>
		/// <value>
		/// The selected load configuration.
		/// </value>
		public ContentControl SelectedLoadConfiguration
		{
			get => _selectedLoadConfGui;
			set
			{
				_selectedLoadConfGui = value;
				RaisePropertyChanged("SelectedLoadConfiguration");
			}
		}

		/// <summary>
		/// Gets or sets the selected supply configuration.
		/// </summary>
		/// <value>
		/// The selected supply configuration.
		/// </value>
		public ContentControl SelectedSupplyConfiguration
		{
			get => _selectedSupplyConfGui;
			set
			{
				_selectedSupplyConfGui = value;
				RaisePropertyChanged("SelectedSupplyConfiguration");
			}
		}

		/// <summary>
		/// Gets or sets the view.
		/// </summary>
		/// <value>
		/// The view.
		/// </value>
		public IView View { get; set; }

		/// <summary>
		/// Gets or sets the view content.
		/// </summary>
		/// <value>
		/// The view content.
		/// </value>
		public ContentControl ViewContent
		{
			get => _viewContent;
			set
			{
				_viewContent = value;
				RaisePropertyChanged("ViewContent");
			}
		}

		/// <summary>
		/// Gets or sets the current index.
		/// </summary>
		/// <value>
		/// The current index.
		/// </value>
		private int CurrentIndex { get; set; }

		/// <summary>
		/// Shows the message box.
		/// </summary>
		/// <param name="message">The message.</param>
		public static void ShowMessageBox(string message)
		{
			// The dialog is shown synchronously on the UI thread. The method is called from the
			// background load and blocks that thread until the box is closed.
			Application.Current.Dispatcher.Invoke(() =>
			{
				TorvimexMessageBox msgBox = new TorvimexMessageBox { MessageText = message, ShowButtons = DialogEnums.ButtonShowType.Ok, DialogOkButtonText = InstanceContainer.Localization.GetTranslation("OK") };

				const int widthMin = 400;
				double widthText = 0;
				double heightText = 0;

				// The width follows the measured width of the message text. widthMin is used only
				// when the conversion throws, for example when the measured width does not fit in
				// an int.
				Core.Lib.Utils.ExtensionMethods.GetStringDrawingSize(msgBox.MessageText, out widthText, out heightText);

				int width = widthMin;

				try
				{
					width = Convert.ToInt32(widthText);
				}
				catch
				{
					width = widthMin;
				}

				msgBox.DialogWidth = width;
				msgBox.ShowDialog();
			});
		}

		/// <summary>
		/// Applies the changes.
		/// </summary>
		public void ApplyChanges()
		{
			ApplyAllParametersChanges();
			InvalidateCommands();
		}

		/// <summary>
		/// Closes the assitant window.
		/// </summary>
		public void CloseAssitantWindow()
		{
			// close the window
			if (_unityContainainer.Resolve<IWindowManager>() is WindowManagerViewModel windowManagerViewModel)
			{
				Guid windowId = FactoryInstanceContainer.WindowHelper.GetWindowId(ModuleName + DriveAddress);
				windowManagerViewModel.CloseWindow(windowId);
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or
		/// resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);

			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <returns></returns>
		public bool Initialize()
		{
			// At least one page must exist. Otherwise nothing is loaded and no progress dialog is
			// shown.
			if (_baseViews == null || _baseViews.Any() == false)
			{
				Logger.Instance.Error(ModuleName + "Initialization FAILED, base data not loaded");
				return false;
			}

			_progressDialog = new ProgressDialog(false, FactoryInstanceContainer.Localization)
			{
				Description = FactoryInstanceContainer.Localization.GetTranslation("DataLoading"),
				ShowButtons = DialogEnums.ButtonShowType.None,
				CancelButtonVisibility = System.Windows.Visibility.Collapsed,
				ProgressBarVisibility = System.Windows.Visibility.Visible
			};

			// The progress dialog stays open until OnDataLoaded disposes it through
			// DisposeChildViewModels.
			_progressDialog.CreateCustomWindow();

			System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
			worker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoWork);
			worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(OnDataLoaded);
			// The load runs on a worker thread. DoWork places the bool from TryGetAllData in
			// e.Result, and OnDataLoaded reads it back.
			worker.RunWorkerAsync();

			// The parameter pages are still empty at this point, so Apply evaluates as disabled
			// until changes exist.
			InvalidateCommands();

			return true;
		}

		/// <summary>
		/// Invalidates the commands.
		/// </summary>
		public void InvalidateCommands()
		{
			ApplyCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Updates the cycle time disabling.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		public void UpdateCycleTimeDisabling(LegControlParameterViewModel viewModel)
		{
			if (viewModel == null || viewModel.ParameterViewModelLegControlMode == null || viewModel.ParameterViewModelLegCycleTime == null)
			{
				Logger.Instance.Error(ModuleName + "UpdateCycleTimeDisabling FAILED, view model is incomplete.");

				return;
			}

			if (viewModel.ParameterViewModelLegControlMode.ParameterViewModel == null)
			{
				Logger.Instance.Error(ModuleName + "UpdateCycleTimeDisabling FAILED, parameter view model is null.");

				return;
			}

			// A mode parameter with no value list leaves the cycle time enable state as it is,
			// without logging.
			if (viewModel.ParameterViewModelLegControlMode.ParameterViewModel.ValueList == null)
			{
				return;
			}

			if (viewModel.ParameterViewModelLegControlMode.ParameterViewModel.ValueList.Any() == false)
			{
				return;
			}

			// The selected mode comes from NewValueAsObject, which is the pending edit rather than
			// the value read from the drive. The cycle time therefore follows the user's choice
			// before it is applied.
			if (int.TryParse(viewModel.ParameterViewModelLegControlMode.Parameter.NewValueAsObject.ToString(), out int selectedIndex) == false)
			{
				Logger.Instance.Error(ModuleName + "ERROR in UpdateCycleTimeDisabling.");

				return;
			}

			// Cycle time is disabled when the selected mode is in CycleTimeDisabling and enabled
			// otherwise. An empty list therefore always leaves it enabled.
			if (viewModel.CycleTimeDisabling.Exists(x => x == selectedIndex) == true)
			{
				viewModel.ParameterViewModelLegCycleTime.Parameter.IsEnabled = false;
			}
			else
			{
				viewModel.ParameterViewModelLegCycleTime.Parameter.IsEnabled = true;
			}
		}

		public void UpdateLanguage()
		{
			foreach (BaseView baseView in _baseViews)
			{
				baseView.UpdateLanguage();
			}
		}

		/// <summary>
		/// Updates the selected load configuration.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="index">The index.</param>
		/// <param name="valueAsObject">The selected value.</param>
		public void UpdateSelectedLoadConfiguration(int group, int index, object valueAsObject)
		{
			SelectedLoadConfiguration = GetSelectedConfiguration(group, index, valueAsObject);
		}

		/// <summary>
		/// Updates the selected supply configuration.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="index">The index.</param>
		/// <param name="valueAsObject">The selected value.</param>
		public void UpdateSelectedSupplyConfiguration(int group, int index, object valueAsObject)
		{
			SelectedSupplyConfiguration = GetSelectedConfiguration(group, index, valueAsObject);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Repeated calls do nothing after the first dispose.
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				DisposeChildViewModels();
			}

			_disposed = true;
		}

		/// <summary>
		/// Disposes the child view models.
		/// </summary>
		private void DisposeChildViewModels()
		{
			// Closes and releases the loading dialog. This is called both after loading completes
			// and on dispose, and the null check keeps the second call harmless.
			if (_progressDialog != null)
			{
				_progressDialog.Close();
				_progressDialog.Dispose();
				_progressDialog = null;
			}
		}

		/// <summary>
		/// Maps a parameter's (group, index, selected list position) to a diagram from
		/// _diagramControls. For example, group 99, index 5 with value "9" gives
		/// Diagram_3x1phloads. Positions with no entry, such as 5 to 8 for index 5, give null.
		/// </summary>
		private ContentControl GetSelectedConfiguration(int group, int index, object valueAsObject)
		{
			foreach (DiagramControl diagramControl in _diagramControls)
			{
				// A value that does not parse as an int returns null at once, regardless of which
				// diagram entries exist.
				if (int.TryParse(valueAsObject.ToString(), out int selectionListIndex) == false)
				{
					return null;
				}

				if (diagramControl.Group != group || diagramControl.Index != index || diagramControl.SelectionListIndex != selectionListIndex)
				{
					continue;
				}

				// Diagrams are cached by type in _inputLegUserControls. Each diagram type is
				// created only once, and later selections reuse the same instance.
				if (_inputLegUserControls.Exists(x => x.GetType() == diagramControl.DiagramType))
				{
					return _inputLegUserControls.FirstOrDefault(x => x.GetType() == diagramControl.DiagramType);
				}

				// The diagram is created through its parameterless constructor. A type that is not
				// a UserControl is skipped, and the search continues.
				UserControl diagram = Activator.CreateInstance(diagramControl.DiagramType) as UserControl;

				if (diagram == null)
				{
					continue;
				}

				_inputLegUserControls.Add(diagram);

				return diagram;
			}

			return null;
		}

		#endregion

		#region Send and Receive

		/// <summary>
		/// Gets or sets the general parameters.
		/// </summary>
		/// <value>
		/// The general parameters.
		/// </value>
		public ObservableCollection<GeneralParameter> GeneralParameters
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the actual values.
		/// </summary>
		/// <value>
		/// The actual values.
		/// </value>
		public ObservableCollection<ActualValueParameter> ActualValues
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the leg control parameters.
		/// </summary>
		/// <value>
		/// The leg control parameters.
		/// </value>
		public ObservableCollection<LegControlParameter> LegControl
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the load configuration.
		/// </summary>
		/// <value>
		/// The load configuration.
		/// </value>
		public ObservableCollection<ConfigurationParameter> LoadConfiguration
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the supply configuration.
		/// </summary>
		/// <value>
		/// The supply configuration.
		/// </value>
		public ObservableCollection<ConfigurationParameter> SupplyConfiguration
		{
			get;
			set;
		}

		/// <summary>
		/// Determines wether at least a single value was changed within the parameters
		/// </summary>
		/// <returns>True if at least one value was changed.</returns>
		private bool AnyParameterViewModelChanged()
		{
			// Actual values are not checked. Only editable parameters decide whether Apply and the
			// close prompt are active.
			foreach (GeneralParameter gp in GeneralParameters)
			{
				if (!(gp.DataContext is DCTx80_ParameterViewModel parameterViewModel) || parameterViewModel.Parameter == null)
				{
					continue;
				}

				if (parameterViewModel.Parameter.IsChanged == true)
				{
					return true;
				}
			}

			foreach (ConfigurationParameter sc in SupplyConfiguration)
			{
				if (!(sc.DataContext is FilteredParameterViewModel filteredParameterViewModel) || filteredParameterViewModel.Parameter == null)
				{
					continue;
				}

				if (filteredParameterViewModel.Parameter.IsChanged == true)
				{
					return true;
				}
			}

			foreach (ConfigurationParameter lc in LoadConfiguration)
			{
				if (!(lc.DataContext is FilteredParameterViewModel filteredLoadConfigParameterViewModel) || filteredLoadConfigParameterViewModel.Parameter == null)
				{
					continue;
				}

				if (filteredLoadConfigParameterViewModel.Parameter.IsChanged == true)
				{
					return true;
				}
			}

			foreach (LegControlParameter lcp in LegControl)
			{
				if (!(lcp.DataContext is LegControlParameterViewModel legControlParameterViewModel))
				{
					continue;
				}

				// Each leg contributes two independent parameters. Either one being changed counts
				// as a change.
				if (legControlParameterViewModel.ParameterViewModelLegControlMode != null && legControlParameterViewModel.ParameterViewModelLegControlMode.Parameter != null)
				{
					if (legControlParameterViewModel.ParameterViewModelLegControlMode.Parameter.IsChanged == true)
					{
						return true;
					}
				}

				if (legControlParameterViewModel.ParameterViewModelLegCycleTime != null && legControlParameterViewModel.ParameterViewModelLegCycleTime.Parameter != null)
				{
					if (legControlParameterViewModel.ParameterViewModelLegCycleTime.Parameter.IsChanged == true)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Executes an action on all parameter view models.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="includeActualValues">if set to <c>true</c> the actual values are included.</param>
		private void ExecuteOnAllParametersViewModels(Action<DCTx80_ParameterViewModel> action, bool includeActualValues = false)
		{
			foreach (GeneralParameter gp in GeneralParameters)
			{
				if (gp.DataContext is DCTx80_ParameterViewModel parameterViewModel && parameterViewModel.Parameter != null)
				{
					action(parameterViewModel);
				}
			}

			foreach (ConfigurationParameter sc in SupplyConfiguration)
			{
				if (sc.DataContext is FilteredParameterViewModel filteredParameterViewModel && filteredParameterViewModel.Parameter != null)
				{
					action(filteredParameterViewModel);
				}
			}

			foreach (ConfigurationParameter lc in LoadConfiguration)
			{
				if (lc.DataContext is FilteredParameterViewModel filteredLoadConfigParameterViewModel && filteredLoadConfigParameterViewModel.Parameter != null)
				{
					action(filteredLoadConfigParameterViewModel);
				}
			}

			foreach (LegControlParameter lcp in LegControl)
			{
				LegControlParameterViewModel legControlParameterViewModel = lcp.DataContext as LegControlParameterViewModel;

				if (legControlParameterViewModel != null && legControlParameterViewModel.ParameterViewModelLegControlMode != null && legControlParameterViewModel.ParameterViewModelLegControlMode.Parameter != null)
				{
					action(legControlParameterViewModel.ParameterViewModelLegControlMode);
				}

				if (legControlParameterViewModel != null && legControlParameterViewModel.ParameterViewModelLegCycleTime != null && legControlParameterViewModel.ParameterViewModelLegCycleTime.Parameter != null)
				{
					action(legControlParameterViewModel.ParameterViewModelLegCycleTime);
				}
			}

			if (!includeActualValues)
			{
				return;
			}

			foreach (ActualValueParameter avp in ActualValues)
			{
				ActualValueParameterViewModel actualValuesViewModel = avp.DataContext as ActualValueParameterViewModel;

				if (actualValuesViewModel != null && actualValuesViewModel.ParameterViewModelLeg1 != null && actualValuesViewModel.ParameterViewModelLeg1.Parameter != null)
				{
					action(actualValuesViewModel.ParameterViewModelLeg1);
				}

				if (actualValuesViewModel != null && actualValuesViewModel.ParameterViewModelLeg2 != null && actualValuesViewModel.ParameterViewModelLeg2.Parameter != null)
				{
					action(actualValuesViewModel.ParameterViewModelLeg2);
				}

				if (actualValuesViewModel != null && actualValuesViewModel.ParameterViewModelLeg3 != null && actualValuesViewModel.ParameterViewModelLeg3.Parameter != null)
				{
					action(actualValuesViewModel.ParameterViewModelLeg3);
				}
			}
		}

		/// <summary>
		/// Applies the parameter changes.
		/// </summary>
		private void ApplyAllParametersChanges(DCTx80_ParameterViewModel viewModel)
		{
			if (viewModel == null)
			{
				return;
			}

			if (viewModel.Parameter == null)
			{
				return;
			}

			// Parameters without pending edits are not written back. Only changed values reach the
			// drive.
			if (viewModel.Parameter.IsChanged == false)
			{
				return;
			}

			viewModel.Parameter.ApplyChanges();
		}

		/// <summary>
		/// Applies the parameter changes.
		/// </summary>
		private void ApplyAllParametersChanges()
		{
			ExecuteOnAllParametersViewModels((DCTx80_ParameterViewModel viewModel) => { ApplyAllParametersChanges(viewModel); });
		}

		/// <summary>
		/// Disposes the parameter.
		/// </summary>
		/// <param name="e">The parameter.</param>
		private void DisposeParameter(DCTx80_ParameterViewModel e)
		{
			if (e != null)
			{
				e.DisposeParameter();
			}
		}

		/// <summary>
		/// Disposes the parameters.
		/// </summary>
		public void OnDispose()
		{
			ExecuteOnAllParametersViewModels(DisposeParameter);
		}

		/// <summary>
		/// Refreshs the value.
		/// </summary>
		/// <param name="e">The parameter.</param>
		private void RefreshValue(DCTx80_ParameterViewModel e)
		{
			if (e == null)
			{
				return;
			}

			if (e.Parameter == null)
			{
				return;
			}

			// Only parameters with pending edits are refreshed. Unchanged ones keep their current
			// state.
			if (e.Parameter.IsChanged == false)
			{
				return;
			}

			e.Parameter.RefreshValue();
		}

		/// <summary>
		/// Refreshs the values.
		/// </summary>
		private void RefreshValues()
		{
			ExecuteOnAllParametersViewModels((DCTx80_ParameterViewModel viewModel) => { RefreshValue(viewModel); });
		}

		/// <summary>
		/// Refreshs the values and invalidates the commands.
		/// </summary>
		private void RefreshValuesAndInvalidateCommands()
		{
			RefreshValues();
			InvalidateCommands();
		}

		#endregion

		#region OPC items

		/// <summary>
		/// True if auto polling is activ, otherwise false.
		/// </summary>
		public bool IsPolling { get; private set; }

		/// <summary>
		/// Creates the data item.
		/// </summary>
		/// <param name="parameterViewModel">The parameter view model.</param>
		/// <returns></returns>
		public IDataItem CreateDataItem(ParameterViewModel parameterViewModel)
		{
			// The item starts offline. It is subscribed to OnNewValue, so every item created here
			// must be passed to DisposeDataItem to detach the handler.
			DataItem dataItem = new DataItem();

			dataItem.OpcAddress = GetDeviceAddress(parameterViewModel);
			dataItem.Server = _server;
			dataItem.Group = parameterViewModel.Group;
			dataItem.Index = parameterViewModel.Index;
			dataItem.OnLine = false;
			dataItem.Updated += OnNewValue;

			return dataItem;
		}

		/// <summary>
		/// Disposes the data item.
		/// </summary>
		/// <param name="dataItem">The data item.</param>
		public void DisposeDataItem(IDataItem dataItem)
		{
			// Only detaches the update handler. Polling itself is stopped separately through
			// StopPollingParameters.
			dataItem.Updated -= OnNewValue;
		}

		/// <summary>
		/// Starts polling the parameters.
		/// </summary>
		public void StartPollingParameters()
		{
			// Polling includes the actual values, unlike apply and dispose, because they are
			// read-only live readings.
			ExecuteOnAllParametersViewModels((DCTx80_ParameterViewModel viewModel) => { StartPollingOperationalParameter(viewModel); }, true);

			IsPolling = true;
		}

		/// <summary>
		/// Stops polling the parameters.
		/// </summary>
		public void StopPollingParameters()
		{
			ExecuteOnAllParametersViewModels((DCTx80_ParameterViewModel viewModel) => { StopPollingOperationalParameter(viewModel); }, true);

			IsPolling = false;
		}

		/// <summary>
		/// Called when [new value].
		/// </summary>
		/// <param name="dataItem">The data item.</param>
		private void OnNewValue(IDataItem dataItem)
		{
			// Called from the data item's Updated event, which may fire off the UI thread. The
			// bound view models are therefore updated through the dispatcher.
			if (TryExtractOpcAddress(dataItem, out string[] addressSplit) == false)
			{
				return;
			}

			bool isGroupParsed = int.TryParse(addressSplit[0], out int group);
			bool isIndexParsed = int.TryParse(addressSplit[1], out int index);

			// Updates whose address does not yield a numeric group and index are dropped without
			// logging.
			if (isGroupParsed == false || isIndexParsed == false)
			{
				return;
			}

			Application.Current.Dispatcher.Invoke(() =>
			{
				// The value is passed on as its ToString() form. Each parameter view model parses
				// it in its own way: as a value or as a selected index.
				UpdateOriginalValue(group, index, dataItem.Value.ToString());
			});
		}

		/// <summary>
		/// Gets the device address.
		/// </summary>
		/// <param name="parameterViewModel">The parameter view model.</param>
		/// <returns></returns>
		private string GetDeviceAddress(ParameterViewModel parameterViewModel)
		{
			// Same prefix as DriveAddress, followed by ".group.index". For example, channel 1,
			// node 3, group 99, index 4 gives "Ch1_Dt3_D.99.4".
			string deviceAddress = "Ch" + Channel + "_Dt" + DriveNode + "_D" + "." + parameterViewModel.Group + "." + parameterViewModel.Index;

			return deviceAddress;
		}

		/// <summary>
		/// Determines whether group and index of the parameter view model equal the given group and index.
		/// </summary>
		/// <param name="parameterViewModel">The parameter view model.</param>
		/// <param name="group">The group.</param>
		/// <param name="index">The index.</param>
		/// <returns>
		///   <c>true</c> if group and index are equal, otherwise <c>false.</c>
		/// </returns>
		private bool IsGroupAndIndexEqualsToUiDriveValue(ParameterViewModel parameterViewModel, int group, int index)
		{
			return parameterViewModel.Group == group && parameterViewModel.Index == index;
		}

		private bool TryExtractOpcAddress(IDataItem dataItem, out string[] addressSplit)
		{
			addressSplit = null;

			// Returns false, with addressSplit null, when there is no dot or the address is too
			// short to hold the index part.
			int lastIndexOfDot = dataItem.OpcAddress.IndexOf(".", System.StringComparison.CurrentCulture);

			if (lastIndexOfDot < 0)
			{
				return false;
			}

			if (dataItem.OpcAddress.Length < lastIndexOfDot + 3)
			{
				return false;
			}

			// The part after the first dot, which ends the device prefix, is split on '.'.
			// OnNewValue reads element 0 as the group and element 1 as the index.
			string indexPartOfOpcAddress = dataItem.OpcAddress.Substring(lastIndexOfDot + 1);

			addressSplit = indexPartOfOpcAddress.Split('.');

			if (addressSplit.Length < 2)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Startups the polling operational parameter.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		private void StartPollingOperationalParameter(DCTx80_ParameterViewModel viewModel)
		{
			if (viewModel == null)
			{
				return;
			}

			if (_server == null)
			{
				return;
			}

			// Polling is started for each DataItem individually. Without a server the call is
			// skipped silently.
			_server.StartUpdatingItem(viewModel.DataItem);
		}

		/// <summary>
		/// Stops the polling operational parameter.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		private void StopPollingOperationalParameter(DCTx80_ParameterViewModel viewModel)
		{
			if (viewModel == null)
			{
				return;
			}

			if (_server == null)
			{
				return;
			}

			_server.StopUpdatingItem(viewModel.DataItem);
		}

		/// <summary>
		/// Updates the original value.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		private void UpdateOriginalValue(int group, int index, string value)
		{
			// Every entry whose group and index match receives the value. One drive parameter
			// shown on several pages updates all of them.
			foreach (GeneralParameter gp in GeneralParameters)
			{
				if (!(gp.DataContext is DCTx80_ParameterViewModel parameterViewModel))
				{
					continue;
				}

				if (!IsGroupAndIndexEqualsToUiDriveValue(parameterViewModel.ParameterViewModel, group, index))
				{
					continue;
				}

				parameterViewModel.Parameter.UpdateOriginalValue(value);
			}

			foreach (ConfigurationParameter sc in SupplyConfiguration)
			{
				if (!(sc.DataContext is FilteredParameterViewModel filteredParameterViewModel))
				{
					continue;
				}

				if (!IsGroupAndIndexEqualsToUiDriveValue(filteredParameterViewModel.ParameterViewModel, group, index))
				{
					continue;
				}

				// Supply and load selections are updated as a selected index. General parameters
				// and cycle times are updated as plain values.
				filteredParameterViewModel.Parameter.UpdateOriginalSelectedIndex(value);
			}

			foreach (ConfigurationParameter lc in LoadConfiguration)
			{
				if (!(lc.DataContext is FilteredParameterViewModel filteredParameterViewModel))
				{
					continue;
				}

				if (!IsGroupAndIndexEqualsToUiDriveValue(filteredParameterViewModel.ParameterViewModel, group, index))
				{
					continue;
				}

				filteredParameterViewModel.Parameter.UpdateOriginalSelectedIndex(value);
			}

			foreach (LegControlParameter lcp in LegControl)
			{
				if (!(lcp.DataContext is LegControlParameterViewModel legControlParameterViewModel))
				{
					continue;
				}

				if (IsGroupAndIndexEqualsToUiDriveValue(legControlParameterViewModel.ParameterViewModelLegControlMode.ParameterViewModel, group, index))
				{
					legControlParameterViewModel.ParameterViewModelLegControlMode.Parameter.UpdateOriginalSelectedIndex(value);
				}

				if (IsGroupAndIndexEqualsToUiDriveValue(legControlParameterViewModel.ParameterViewModelLegCycleTime.ParameterViewModel, group, index))
				{
					legControlParameterViewModel.ParameterViewModelLegCycleTime.Parameter.UpdateOriginalValue(value);
				}
			}

			foreach (ActualValueParameter avp in ActualValues)
			{
				if (!(avp.DataContext is ActualValueParameterViewModel actualValuesViewModel))
				{
					continue;
				}

				if (IsGroupAndIndexEqualsToUiDriveValue(actualValuesViewModel.ParameterViewModelLeg1.ParameterViewModel, group, index))
				{
					actualValuesViewModel.ParameterViewModelLeg1.Parameter.UpdateOriginalValue(value);
				}

				if (IsGroupAndIndexEqualsToUiDriveValue(actualValuesViewModel.ParameterViewModelLeg2.ParameterViewModel, group, index))
				{
					actualValuesViewModel.ParameterViewModelLeg2.Parameter.UpdateOriginalValue(value);
				}

				if (IsGroupAndIndexEqualsToUiDriveValue(actualValuesViewModel.ParameterViewModelLeg3.ParameterViewModel, group, index))
				{
					actualValuesViewModel.ParameterViewModelLeg3.Parameter.UpdateOriginalValue(value);
				}
			}
		}

		#endregion

		#region Page loading

		/// <summary>
		/// Fills the filtered value list.
		/// </summary>
		/// <param name="groupOrLayer">The group or layer.</param>
		/// <param name="driveConfigParameter">The drive configuration parameter.</param>
		/// <returns></returns>
		private static List<ValueListItem> FillFilteredValueList(ParameterViewModel groupOrLayer, DCTx80_ConfigParameter driveConfigParameter)
		{
			// With no visible items configured, the parameter's own ValueList instance is returned
			// unfiltered.
			var filteredValueList = groupOrLayer.ValueList;

			if (driveConfigParameter.VisibleSelectionListItems.Any() == true)
			{
				filteredValueList = new List<ValueListItem>();

				// Keeps the entries whose position appears in VisibleSelectionListItems, in their
				// original order. For example, visible indexes 0 and 2 over a four-entry list keep
				// entries 0 and 2. Visible indexes beyond the list length are ignored.
				for (int i = 0; i < groupOrLayer.ValueList.Count; i++)
				{
					if (driveConfigParameter.VisibleSelectionListItems.Exists((VisibleItem x) => x.Index == i) == true)
					{
						filteredValueList.Add(groupOrLayer.ValueList[i]);
					}
				}
			}

			return filteredValueList;
		}

		/// <summary>
		/// Clears all parameter pages on the UI thread.
		/// </summary>
		private void ResetView()
		{
			Application.Current.Dispatcher.Invoke(ClearParameterViews);
		}

		/// <summary>
		/// Clears all parameter pages and the selected configurations.
		/// </summary>
		private void ClearParameterViews()
		{
			GeneralParameters.Clear();
			SupplyConfiguration.Clear();
			LoadConfiguration.Clear();
			LegControl.Clear();
			ActualValues.Clear();

			SelectedSupplyConfiguration = null;
			SelectedLoadConfiguration = null;
		}

		/// <summary>
		/// Tries the render parameter view models.
		/// </summary>
		/// <param name="driveConfigParameters">The drive configuration parameters.</param>
		/// <param name="data">The data.</param>
		/// <param name="configurationParameters">The configuration parameters.</param>
		/// <param name="type">The type.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderParameterViewModels(IEnumerable<DCTx80_ConfigParameter> driveConfigParameters, IDriveParameterSource data, ObservableCollection<ConfigurationParameter> configurationParameters, ConfigurationType type, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			foreach (DCTx80_ConfigParameter driveConfigParameter in driveConfigParameters)
			{
				if (!TryGetDriveParameterModel(data, driveConfigParameter, out ParameterViewModel groupOrLayer))
				{
					Logger.Instance.Error(string.Format(ModuleName + "Error on getting parameter model with Group: {0} and Index: {1}", driveConfigParameter.Group, driveConfigParameter.Index));
					errorneousConfigParameter = driveConfigParameter;

					return false;
				}

				List<ValueListItem> filteredValueList = FillFilteredValueList(groupOrLayer, driveConfigParameter);

				var viewModel = new FilteredParameterViewModel(groupOrLayer, this)
				{
					FilteredValueList = filteredValueList
				};

				// The ConfigurationParameter is a WPF control, so it is created on the UI thread.
				// The view model is built beforehand on the calling thread.
				Application.Current.Dispatcher.Invoke(() =>
				{
					var configurationParameter = new ConfigurationParameter(viewModel, type);

					if (configurationParameters == null)
					{
						configurationParameters = new ObservableCollection<ConfigurationParameter>();
					}

					configurationParameters.Add(configurationParameter);
				});
			}

			return true;
		}

		/// <summary>
		/// Tries the get drive parameter model.
		/// </summary>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="driveConfigParameter">The parameter with Group and Index.</param>
		/// <param name="groupOrLayer">The group or layer.</param>
		/// <returns></returns>
		private bool TryGetDriveParameterModel(IDriveParameterSource driveParameterSource, DCTx80_ConfigParameter driveConfigParameter, out ParameterViewModel groupOrLayer)
		{
			groupOrLayer = null;

			if (driveParameterSource == null)
			{
				return false;
			}

			if (driveParameterSource.GroupList == null)
			{
				return false;
			}

			if (driveConfigParameter == null)
			{
				return false;
			}

			int groupIndex = driveConfigParameter.Group;
			int index = driveConfigParameter.Index;

			// Only the first group with a matching index is used. The same applies to the
			// parameter index within that group.
			IDriveParameterGroup driveGroup = driveParameterSource.GroupList.FirstOrDefault(x => x.Index == groupIndex);

			if (driveGroup == null)
			{
				return false;
			}

			// A group whose parameter list is empty or missing is loaded on demand, so the lookup
			// below can find the parameter.
			if (driveGroup.ParameterList == null || driveGroup.ParameterList.Count == 0)
			{
				driveGroup.LoadParameters(false);
			}

			groupOrLayer = driveGroup.ParameterList.FirstOrDefault(x => x.Index == index);

			return groupOrLayer != null;
		}

		/// <summary>
		/// Tries the render actual values parameters.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="data">The data.</param>
		/// <param name="actualValuesParameters">The actual values parameters.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderActualValues(DCTx80_Config loadedConfiguration, IDriveParameterSource data, ObservableCollection<ActualValueParameter> actualValuesParameters, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration.StartUp == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering FAILED, drive configuration has no StartUp layer.");

				return false;
			}

			if (loadedConfiguration.StartUp.ActualValues == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering ActualValues FAILED, drive configuration StartUp layer has no Actual Values layer.");

				return false;
			}

			foreach (ActualValueParameterGroup actualValuesForLegs in loadedConfiguration.StartUp.ActualValues)
			{
				var viewModel = new ActualValueParameterViewModel();
				viewModel.CommonNameForLegs = actualValuesForLegs.NameOfCollection;
				viewModel.AssistantViewModel = this;

				// A group of actual values with no parameters fails the whole load. It is not
				// simply skipped.
				if (actualValuesForLegs.Parameters == null || actualValuesForLegs.Parameters.Any() == false)
				{
					Logger.Instance.Error(string.Format(ModuleName + "Rendering ActualValues FAILED, parameter occured issues. Last parameter added: {0}", actualValuesForLegs.NameOfCollection));

					return false;
				}

				// The position of each parameter decides the leg it belongs to: 0 is leg 1, 1 is
				// leg 2 and 2 is leg 3. Entries after the third are looked up, and fail the load
				// if missing, but are not assigned.
				for (int i = 0; i < actualValuesForLegs.Parameters.Count; i++)
				{
					if (!TryGetDriveParameterModel(data, actualValuesForLegs.Parameters[i], out ParameterViewModel groupOrLayer))
					{
						Logger.Instance.Error(string.Format(ModuleName + "Error on getting parameter model with Group: {0} and Index: {1}", actualValuesForLegs.Parameters[i].Group, actualValuesForLegs.Parameters[i].Index));
						errorneousConfigParameter = actualValuesForLegs.Parameters[i];

						return false;
					}

					switch (i)
					{
						case 0:
						{
							viewModel.ParameterViewModelLeg1 = new DCTx80_ParameterViewModel(groupOrLayer, this);
							break;
						}

						case 1:
						{
							viewModel.ParameterViewModelLeg2 = new DCTx80_ParameterViewModel(groupOrLayer, this);

							break;
						}

						case 2:
						{
							viewModel.ParameterViewModelLeg3 = new DCTx80_ParameterViewModel(groupOrLayer, this);

							break;
						}
					}
				}

				Application.Current.Dispatcher.Invoke(() =>
				{
					var actualValueParameter = new ActualValueParameter(viewModel);

					if (actualValuesParameters == null)
					{
						actualValuesParameters = new ObservableCollection<ActualValueParameter>();
					}

					actualValuesParameters.Add(actualValueParameter);
				});
			}

			return true;
		}

		/// <summary>
		/// Tries the get all data.
		/// </summary>
		/// <returns></returns>
		private bool TryGetAllData()
		{
			// The pages are cleared on the UI thread before any data is fetched. This keeps a
			// reload from adding items to pages left over from an earlier load.
			ResetView();

			if (_server == null)
			{
				Logger.Instance.Error(ModuleName + "Server is null.");

				return false;
			}

			IDriveParameterSource data = _server.GetParameterSource(Channel, DriveNode);

			if (data == null)
			{
				Logger.Instance.Error(ModuleName + "DataSource is null.");

				return false;
			}

			if (data.GroupList == null)
			{
				Logger.Instance.Error(ModuleName + "Drive data has no DataList");

				return false;
			}

			var configFileParser = new ConfigFileParser();

			try
			{
				// A config file that cannot be read shows its exception message to the user and
				// aborts the load. No logging happens on this path.
				configFileParser.ReadConfigFile();
			}
			catch (Exception e)
			{
				ShowMessageBox(e.Message);

				return false;
			}

			if (_driveService == null)
			{
				Logger.Instance.Error(ModuleName + "DriveService is null.");

				return false;
			}

			IUiDrive drv = _driveService.GetDrive(Channel, DriveNode);

			if (drv == null)
			{
				Logger.Instance.Error(ModuleName + "Drive is null.");

				return false;
			}

			// The check runs only when both the drive properties and the parsed config are
			// present. If either one is null, the product family is not compared and loading
			// continues.
			if (drv.DriveProperties != null && configFileParser.Data != null && drv.DriveProperties.ProductFamily != configFileParser.Data.DriveType)
			{
				ShowMessageBox(InstanceContainer.Localization.GetTranslation("Drive Type is not supported."));

				return false;
			}

			DCTx80_ConfigParameter errorneousConfigParameter = null;

			if (TryLoadConfig(configFileParser.Data, data, ref errorneousConfigParameter) == false)
			{
				if (errorneousConfigParameter != null)
				{
					ShowMessageBox(string.Format(InstanceContainer.Localization.GetTranslation("Not all data could be loaded. Last parameter added: Group: {0}, Index: {1}"), errorneousConfigParameter.Group, errorneousConfigParameter.Index));
				}
				else
				{
					ShowMessageBox(InstanceContainer.Localization.GetTranslation("Not all data could be loaded."));
				}

				// The pages are cleared a second time so that a failed load leaves no partly
				// filled pages behind.
				ResetView();

				return false;
			}

			return true;
		}

		/// <summary>
		/// Tries the render general parameters.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="generalParameters">The general parameters.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderGeneralParameters(DCTx80_Config loadedConfiguration, IDriveParameterSource driveParameterSource, ObservableCollection<GeneralParameter> generalParameters, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration.GeneralSettings == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering FAILED, drive configuration has no GeneralSettings layer.");
				return false;
			}

			if (loadedConfiguration.GeneralSettings.GeneralParameters == null || loadedConfiguration.GeneralSettings.GeneralParameters.Any() == false)
			{
				Logger.Instance.Error(ModuleName + "Rendering GeneralParameters FAILED, drive configuration GeneralSettings's layer has no GeneralParameters layer.");
				return false;
			}

			foreach (DCTx80_ConfigParameter generalParameter in loadedConfiguration.GeneralSettings.GeneralParameters)
			{
				if (!TryGetDriveParameterModel(driveParameterSource, generalParameter, out ParameterViewModel driverParameterModel))
				{
					Logger.Instance.Error(string.Format(ModuleName + "Error on getting parameter model with Group: {0} and Index: {1}", generalParameter.Group, generalParameter.Index));
					errorneousConfigParameter = generalParameter;

					return false;
				}

				// The GeneralParameter control is created and added on the UI thread. Only the
				// parameter lookup runs on the background thread.
				Application.Current.Dispatcher.Invoke(() =>
				{
					var parameter = new GeneralParameter(new DCTx80_ParameterViewModel(driverParameterModel, this));

					if (generalParameters == null)
					{
						generalParameters = new ObservableCollection<GeneralParameter>();
					}

					generalParameters.Add(parameter);
				});
			}

			return true;
		}

		/// <summary>
		/// Tries the render leg control parameters.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="legControlParameters">The leg control parameters.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderLegControlParameters(DCTx80_Config loadedConfiguration, IDriveParameterSource driveParameterSource, ObservableCollection<LegControlParameter> legControlParameters, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration.StartUp == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering FAILED, drive configuration has no StartUp layer.");

				return false;
			}

			if (loadedConfiguration.StartUp.LegControl == null || loadedConfiguration.StartUp.LegControl.Any() == false)
			{
				Logger.Instance.Error(ModuleName + "TryRenderLegControlParameters FAILED error occured on loading LegControl paramter group.");

				return false;
			}

			foreach (LegControlParameterGroup parameter in loadedConfiguration.StartUp.LegControl)
			{
				// Both parameters of a leg are required. A null or unknown entry fails the load
				// and is reported as the erroneous parameter, which can itself be null.
				if (!TryGetDriveParameterModel(driveParameterSource, parameter.LegControlModeParameter, out ParameterViewModel legControlMode))
				{
					if (parameter.LegControlModeParameter == null)
					{
						Logger.Instance.Error(ModuleName + "TryRenderLegControlParameters FAILED error occured on loading LegControlModeParameter, parameter is null.");
					}
					else
					{
						Logger.Instance.Error(string.Format(ModuleName + "Error on getting parameter model with Group: {0} and Index: {1}", parameter.LegControlModeParameter.Group, parameter.LegControlModeParameter.Index));
					}

					errorneousConfigParameter = parameter.LegControlModeParameter;

					return false;
				}

				if (!TryGetDriveParameterModel(driveParameterSource, parameter.LegCycleTimeParameter, out ParameterViewModel legCycleTime))
				{
					if (parameter.LegCycleTimeParameter == null)
					{
						Logger.Instance.Error(ModuleName + "TryRenderLegControlParameters FAILED error occured on loading LegCycleTimeParameter, parameter is null.");
					}
					else
					{
						Logger.Instance.Error(string.Format(ModuleName + "Error on getting parameter model with Group: {0} and Index: {1}", parameter.LegCycleTimeParameter.Group, parameter.LegCycleTimeParameter.Index));
					}

					errorneousConfigParameter = parameter.LegCycleTimeParameter;

					return false;
				}

				// Only the leg control mode gets a filtered selection list. The cycle time
				// parameter is shown as a plain value.
				List<ValueListItem> filteredValueList = FillFilteredValueList(legControlMode, parameter.LegControlModeParameter);

				var viewModel = new LegControlParameterViewModel();

				viewModel.ParameterViewModelLegControlMode = new FilteredParameterViewModel(legControlMode, this)
				{
					FilteredValueList = filteredValueList
				};

				viewModel.CycleTimeDisabling = new List<int>();

				// Holds the leg control mode positions at which UpdateCycleTimeDisabling disables
				// the cycle time parameter.
				parameter.CycleTimeDisabling.ForEach((DisableCycleTime x) => viewModel.CycleTimeDisabling.Add(x.Index));

				viewModel.ParameterViewModelLegCycleTime = new DCTx80_ParameterViewModel(legCycleTime, this);

				Application.Current.Dispatcher.Invoke(() =>
				{
					var legControlParameter = new LegControlParameter(viewModel);

					if (legControlParameters == null)
					{
						legControlParameters = new ObservableCollection<LegControlParameter>();
					}

					legControlParameters.Add(legControlParameter);
				});
			}

			return true;
		}

		/// <summary>
		/// Tries the load configuration.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="loadConfigParameters">The load configuration parameters.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderLoadConfiguration(DCTx80_Config loadedConfiguration, IDriveParameterSource driveParameterSource, ObservableCollection<ConfigurationParameter> loadConfigParameters, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration.GeneralSettings == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering FAILED, drive configuration has no GeneralSettings layer.");

				return false;
			}

			if (loadedConfiguration.GeneralSettings.LoadConfiguration == null || loadedConfiguration.GeneralSettings.LoadConfiguration.Any() == false)
			{
				Logger.Instance.Error(ModuleName + "TryRenderLoadConfiguration FAILED error occured on loading LoadConfiguration paramter group.");

				return false;
			}

			return TryRenderParameterViewModels(loadedConfiguration.GeneralSettings.LoadConfiguration, driveParameterSource, loadConfigParameters, ConfigurationType.Load, ref errorneousConfigParameter);
		}

		/// <summary>
		/// Tries the load configuration.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryLoadConfig(DCTx80_Config loadedConfiguration, IDriveParameterSource driveParameterSource, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration == null)
			{
				Logger.Instance.Error(ModuleName + "TryLoadConfig FAILED, drive configuration is null.");

				return false;
			}

			var generalParameters = new ObservableCollection<GeneralParameter>();

			var supplyConfigParameters = new ObservableCollection<ConfigurationParameter>();

			var loadConfigParameters = new ObservableCollection<ConfigurationParameter>();

			var legControlParameters = new ObservableCollection<LegControlParameter>();

			var actualValuesParameters = new ObservableCollection<ActualValueParameter>();

			// The sections render in a fixed order: general, supply, load, leg control, actual
			// values. The first section that fails stops the load and sets
			// errorneousConfigParameter to its failing entry, so the message names that entry.
			if (TryRenderGeneralParameters(loadedConfiguration, driveParameterSource, generalParameters, ref errorneousConfigParameter) == false)
			{
				return false;
			}

			if (TryRenderSupplyConfiguration(loadedConfiguration, driveParameterSource, supplyConfigParameters, ref errorneousConfigParameter) == false)
			{
				return false;
			}

			if (TryRenderLoadConfiguration(loadedConfiguration, driveParameterSource, loadConfigParameters, ref errorneousConfigParameter) == false)
			{
				return false;
			}

			if (TryRenderLegControlParameters(loadedConfiguration, driveParameterSource, legControlParameters, ref errorneousConfigParameter) == false)
			{
				return false;
			}

			if (TryRenderActualValues(loadedConfiguration, driveParameterSource, actualValuesParameters, ref errorneousConfigParameter) == false)
			{
				return false;
			}

			// Every page is rendered into local collections first and published here in one
			// dispatcher call. The bound collections therefore get items only when all five
			// sections render. A failure in any section leaves them as ResetView cleared them.
			Application.Current.Dispatcher.Invoke(() =>
			{
				generalParameters.ForEach(x => GeneralParameters.Add(x));
				supplyConfigParameters.ForEach(x => SupplyConfiguration.Add(x));
				loadConfigParameters.ForEach(x => LoadConfiguration.Add(x));
				legControlParameters.ForEach(x => LegControl.Add(x));
				actualValuesParameters.ForEach(x => ActualValues.Add(x));
			});

			return true;
		}

		#endregion

		#region Supply and Load configuration

		/// <summary>
		/// Tries the render supply configuration.
		/// </summary>
		/// <param name="loadedConfiguration">The loaded configuration.</param>
		/// <param name="driveParameterSource">The drive parameter source.</param>
		/// <param name="supplyConfigParameters">The supply configuration parameters.</param>
		/// <param name="errorneousConfigParameter">The errorneous configuration parameter.</param>
		/// <returns></returns>
		private bool TryRenderSupplyConfiguration(DCTx80_Config loadedConfiguration, IDriveParameterSource driveParameterSource, ObservableCollection<ConfigurationParameter> supplyConfigParameters, ref DCTx80_ConfigParameter errorneousConfigParameter)
		{
			if (loadedConfiguration.GeneralSettings == null)
			{
				Logger.Instance.Error(ModuleName + "Rendering FAILED, drive configuration has no GeneralSettings layer.");

				return false;
			}

			if (loadedConfiguration.GeneralSettings.SupplyConfiguration == null || loadedConfiguration.GeneralSettings.SupplyConfiguration.Any() == false)
			{
				Logger.Instance.Error(ModuleName + "TryRenderSupplyConfiguration FAILED error occured on loading SupplyConfiguration paramter group.");

				return false;
			}

			return TryRenderParameterViewModels(loadedConfiguration.GeneralSettings.SupplyConfiguration, driveParameterSource, supplyConfigParameters, ConfigurationType.Supply, ref errorneousConfigParameter);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the server.
		/// </summary>
		/// <value>
		/// The server.
		/// </value>
		private readonly IServer _server;

		/// <summary>
		/// Gets the unity container.
		/// </summary>
		/// <value>
		/// The unity container.
		/// </value>
		private readonly IUnityContainer _unityContainainer;

		/// <summary>
		/// Gets the selected supply configuration GUI.
		/// </summary>
		/// <value>
		/// The selected supply configuration GUI.
		/// </value>
		private ContentControl _selectedSupplyConfGui;

		/// <summary>
		/// Gets the selected load configuration GUI.
		/// </summary>
		/// <value>
		/// The selected load configuration GUI.
		/// </value>
		private ContentControl _selectedLoadConfGui;

		/// <summary>
		/// Gets the diagram controls.
		/// </summary>
		/// <value>
		/// The diagram controls.
		/// </value>
		private readonly List<DiagramControl> _diagramControls;

		/// <summary>
		/// The input leg user controls
		/// </summary>
		private readonly List<UserControl> _inputLegUserControls;

		/// <summary>
		/// Gets the base views.
		/// </summary>
		/// <value>
		/// The base views.
		/// </value>
		private readonly List<BaseView> _baseViews;

		/// <summary>
		/// The view content
		/// </summary>
		private ContentControl _viewContent;

		/// <summary>
		/// Gets the drive service.
		/// </summary>
		/// <value>
		/// The drive service.
		/// </value>
		private readonly IDriveService _driveService;

		/// <summary>
		/// Gets or sets the progress dialog.
		/// </summary>
		/// <value>
		/// The progress dialog.
		/// </value>
		private ProgressDialog _progressDialog;

		/// <summary>
		/// Indicates whether this instance is disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// Initializes the diagrams.
		/// </summary>
		private void InitializeDiagrams()
		{
			//supply
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 4, SelectionListIndex = 0, DiagramType = typeof(Diagram_3phUVW) });
			// Supply diagrams are selected by the position in the value list of parameter 99.4.
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 4, SelectionListIndex = 1, DiagramType = typeof(Diagram_3phUWeco) });
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 4, SelectionListIndex = 2, DiagramType = typeof(Diagram_3x1phN) });

			// load
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 0, DiagramType = typeof(Diagram_3phstar3S) });
			// Load diagrams are selected by the position in the value list of parameter 99.5.
			// Positions 5 to 8 have no diagram, and GetSelectedConfiguration returns null for
			// them.
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 1, DiagramType = typeof(Diagram_3phstarN4S) });
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 2, DiagramType = typeof(Diagram_3phdelta3D) });
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 3, DiagramType = typeof(Diagram_3phopendeltaUV6D) });
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 4, DiagramType = typeof(Diagram_3phopendeltaUW6D) });
			_diagramControls.Add(new DiagramControl { Group = 99, Index = 5, SelectionListIndex = 9, DiagramType = typeof(Diagram_3x1phloads) });
		}

		#endregion

		#region Command handler

		/// <summary>
		/// Closes this instance.
		/// </summary>
		private void Close()
		{
			// Closing asks whether to apply only when edits exist. Answering No closes the window
			// and leaves the edits unwritten.
			if (CanCloseOrApply() == true)
			{
				MessageBoxResult msgBoxResult = MessageBox.Show(InstanceContainer.Localization.GetTranslation("CloseAndApply"), InstanceContainer.Localization.GetTranslation("ApplyChanges"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

				// check if user wants to apply the changes
				if (msgBoxResult == MessageBoxResult.Yes)
				{
					ApplyChanges();
				}
			}

			CloseAssitantWindow();
		}

		/// <summary>
		/// Points to the previous Parameter view.
		/// </summary>
		private void Back()
		{
			// Any pending edits are written to the drive before the page changes. Navigating is
			// therefore also an apply.
			ApplyChanges();

			CurrentIndex--;

			// Back stops at the first page.
			if (CurrentIndex < 0)
			{
				CurrentIndex = 0;
			}

			// A page is shown only when CurrentIndex is within _baseViews. Otherwise the current
			// content stays and the event is logged.
			if (_baseViews != null && _baseViews.Count >= CurrentIndex + 1)
			{
				ViewContent = _baseViews[CurrentIndex];
			}
			else
			{
				Logger.Instance.Error(ModuleName + "No more views to show.");
			}
		}

		/// <summary>
		/// Points to the next Parameter view.
		/// </summary>
		private void Next()
		{
			// Pending edits are written before moving forward, as with Back.
			ApplyChanges();

			CurrentIndex++;

			if (_baseViews != null && _baseViews.Count >= CurrentIndex + 1)
			{
				ViewContent = _baseViews[CurrentIndex];
			}
			else
			{
				Logger.Instance.Error(ModuleName + "No more views to show.");
			}
		}

		private bool CanCloseOrApply()
		{
			return AnyParameterViewModelChanged();
		}

		#endregion

		#region Thread

		/// <summary>
		/// Loads the data in the background.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="DoWorkEventArgs"/> instance containing the event data.</param>
		private void DoWork(object sender, DoWorkEventArgs e)
		{
			e.Result = TryGetAllData();
		}

		/// <summary>
		/// Runs on the UI thread when the background load finishes. The first page is shown and the
		/// loading dialog is removed before the load result is checked, so neither step depends on
		/// whether loading succeeded.
		/// </summary>
		private void OnDataLoaded(object sender, RunWorkerCompletedEventArgs e)
		{
			ViewContent = _baseViews.FirstOrDefault();
			CurrentIndex = 0;

			DisposeChildViewModels();

			// The result is the bool that DoWork stored from TryGetAllData. A false result leads
			// to Close, which asks about applying changes only if some parameter reports
			// IsChanged. An exception in DoWork counts as false; reading e.Result would rethrow it.
			if (e.Error != null || (bool)e.Result == false)
			{
				Close();
			}

			AreParametersLoaded = true;

			// Polling is started only once and only while the view has focus. A second call is
			// skipped because IsPolling is already true.
			if (IsPolling)
			{
				return;
			}

			if (View.HasFocus == false)
			{
				return;
			}

			StartPollingParameters();
		}

		#endregion

		/// <summary>
		/// Tells a ConfigurationParameter whether it belongs to the supply page or the load page.
		/// </summary>
		public enum ConfigurationType
		{
			Supply = 0,
			Load = 1,
		}
	}
}

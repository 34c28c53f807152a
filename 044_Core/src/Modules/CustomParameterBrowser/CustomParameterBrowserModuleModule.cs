/*
 * Registers the module's menu commands and, when the application is a WindowManagerViewModel,
 * hands it a launcher for new custom parameter windows. Every window is built in two steps:
 * CreateViewModel resolves a view model, then GetCustomView records its view in Custom_View and
 * routes the view's Dispose delegate to Dispose_View. New and copied windows go through a naming
 * dialog, and cancelling it releases the view without activating it. Windows reach the application
 * through ApplicationInstance.Activate, which gets callbacks for the state and the view. CanClose
 * asks each tracked view to save and then empties Custom_View.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.ParameterBrowser.Views;
using Core.Modules.WindowManager;
using Core.Modules.WorkSpace;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using static Core.Lib.Base.ParameterBase;
using System.Runtime.CompilerServices;
using Core.Lib.Utils;
using Microsoft.Win32;
using Core.Lib.Events;
using Core.UserControls.Dialogs;
using System.Windows;

namespace Core.Modules.CustomParameterBrowser
{
	[Module(ModuleName = nameof(CustomParameterBrowserModule))]
	public partial class CustomParameterBrowserModule : ModuleBase
	{

		#region Public Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool CanClose()
		{
			// Each tracked view gets its save prompt, but the method returns true whatever the
			// user answers.
			for (int i = 0; i < Custom_View.Count; i++)
			{
				Custom_View[i].AskToSaveCustomWindow();
			}

			// Clearing here means a later Dispose_View finds nothing to remove from Custom_View.
			Custom_View.Clear();

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Initialize()
		{
			AddMenuBarCommands();

			// When the application instance is some other type, no launcher is handed over and
			// only the menu commands are registered.
			var wMViewModel = ApplicationInstance as WindowManagerViewModel;
			if (wMViewModel != null)
			{
				wMViewModel.LaunchNewCustomWindow = new Action<object>(new_custom_window);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OpenCustomParameterWindow(string path)
		{
			string serializedState = string.Empty;

			// The file text is assigned as the view model's state before the view is fetched and
			// activated.
			serializedState = new WorkspaceFileReaderWriter().ReadFromFile(path);
			CustomParameterSetViewModel viewModel = CreateViewModel();
			viewModel.SerializedState = serializedState;

			// The call records the view in Custom_View and wires its Dispose delegate; activation
			// below reaches the view through viewModel.View.
			ParameterBrowserView_V2 view = GetCustomView(viewModel);

			Guid WindowId = viewModel.WindowId;
			string WindowTitle = viewModel.WindowTitle;

			// State and view are passed as callbacks, so they are read whenever the window manager
			// asks. Windows opened from a file pass CustomWindow_Disposed as the close handler,
			// while new and copied windows pass viewModel.Dispose.
			ApplicationInstance.Activate(WindowId, WindowTitle, ModuleName, () => viewModel.SerializedState, () => viewModel.View, CustomWindow_Disposed);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IView StartUp(string serializedState, ref Func<string> serializationfunction)
		{
			CustomParameterSetViewModel viewModel = CreateViewModel();

			viewModel.SerializedState = serializedState;

			ParameterBrowserView_V2 view = GetCustomView(viewModel);

			// The caller receives a callback through the ref parameter, so each later call reads
			// the current state rather than a value taken at startup.
			serializationfunction = () => viewModel.SerializedState;

			return view;
		}
		#endregion


		#region Private Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddMenuBarCommands()
		{
			Logger.Debug(this.ModuleName + DriveSuite.Globalization.MenuBar.StringTable.MenuBar_AddingCommand_Msg);

			// Ctrl+N runs new_custom_window, the same method given to the window manager as its
			// launcher.
			NewCustomWindowCommand = new DelegateCommand<object>(new_custom_window);
			NewCustomWindowCommand.IsActive = true;

			InputBinding NewCustomWindowBinding = new InputBinding(NewCustomWindowCommand, new KeyGesture(Key.N, ModifierKeys.Control));
			this.ApplicationInstance.Add("IniFileEditor.MenuBar", "IniFileEditor.NewCustomParameterWindow", NewCustomWindowCommand, NewCustomWindowBinding, MenubarCategory.File, null, DriveSuite.Globalization.MenuBar.StringTable.MenuBar_NewSuperParameterWindow_Label);
			Logger.Debug(this.ModuleName + DriveSuite.Globalization.MenuBar.StringTable.MenuBar_AddingCommand_Msg);

			OpenCustomSuperWindowCommand = new DelegateCommand<object>(OpenCustomSuperWindow);
			OpenCustomSuperWindowCommand.IsActive = true;

			// Alt+W opens a file picker through OpenCustomSuperWindow.
			InputBinding OpenCustomSuperWindowBinding = new InputBinding(OpenCustomSuperWindowCommand, new KeyGesture(Key.W, ModifierKeys.Alt));
			this.ApplicationInstance.Add("IniFileEditor.MenuBar", "IniFileEditor.OpenCustomSuperWindow", OpenCustomSuperWindowCommand, OpenCustomSuperWindowBinding, MenubarCategory.View, null, DriveSuite.Globalization.MenuBar.StringTable.MenuBar_OpenSuperParameterWindow_Label);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private CustomParameterSetViewModel CreateViewModel()
		{
			// Every view model gets the CopyWindow handler, so a copy request from any window,
			// including a copied one, can create a further window.
			var viewModel = this.ContainerInstance.Resolve<CustomParameterSetViewModel>();
			viewModel.CopyWindow += ViewModel_CopyWindow;
			return viewModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ViewModel_CopyWindow(object sender, ParameterEventArgs e)
		{
			Logger.Debug($"{this.ModuleName}{Core.Globalization.Common.StringTable.Text_RightClick_PopUp_Displayed}");

			CustomParameterSetViewModel CustomViewModel = CreateViewModel();
			var customview = GetCustomView(CustomViewModel);

			customview.Initialize();

			// Only ParameterDTO entries are copied, and each gets a fresh ParameterData. For
			// example, three entries of which one is a different ParameterBaseDTO type add two
			// parameters.
			foreach (ParameterBaseDTO parameter in e.Parameters)
			{
				ParameterDTO signal = parameter as ParameterDTO;
				if (signal == null)
					continue;

				ParameterData ParameterDto = new ParameterData();
				CustomViewModel.AddParameter(signal.SourceName, signal.Type, signal.Group, signal.Index, ParameterDto, updateonlyWindow: false, false, signal.IsBluetoothParam);
			}

			// Button states are refreshed once, after every parameter has been added.
			CustomViewModel.RefreshButtonAccessibility();

			CustomParameterNamingWindow lCustomParameteNamingWindow = new CustomParameterNamingWindow(Helpers.MainWindow);
			lCustomParameteNamingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			var userResult = lCustomParameteNamingWindow.ShowDialog();

			// A dialog result of null or false cancels naming; the view created above is released
			// and never activated.
			if (!userResult.HasValue)
			{
				ReleaseCancelledView(CustomViewModel, customview);
				return;
			}
			if (!userResult.Value)
			{
				ReleaseCancelledView(CustomViewModel, customview);
				return;
			}

			string Nameofwindow = string.Empty;

			if (lCustomParameteNamingWindow.IsUseDefaultName || string.IsNullOrEmpty(lCustomParameteNamingWindow.Nameofwindow))
			{
				Nameofwindow = $"{ApplicationInstance.GetTranslation(Core.Globalization.Common.StringTable.Text_AutogeneratedName)}";
			}
			else
			{
				Nameofwindow = lCustomParameteNamingWindow.Nameofwindow;
			}

			CustomViewModel.WindowTitle = Nameofwindow;

			// The copy is activated with its own WindowId and the title chosen above.
			ApplicationInstance.Activate(CustomViewModel.WindowId, CustomViewModel.WindowTitle, ModuleName, () => CustomViewModel.SerializedState, () => customview, CustomViewModel.Dispose);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CustomWindow_Disposed(Guid windowId)
		{
			// Closing a window opened from a file sets both command fields to null.
			NewCustomWindowCommand = null;
			OpenCustomSuperWindowCommand = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReleaseCancelledView(CustomParameterSetViewModel viewModel, ParameterBrowserView_V2 view)
		{
			// Unsubscribing first stops the discarded view model from raising further copy
			// windows. Removing the view from Custom_View keeps CanClose from prompting for a
			// window that was never shown.
			viewModel.CopyWindow -= ViewModel_CopyWindow;
			Custom_View.Remove(view);
			view.CleanUp();
			(view.DataContext as IDisposable)?.Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ParameterBrowserView_V2 GetCustomView(CustomParameterSetViewModel viewModel)
		{
			// Null comes back when the view model is null or its View is not a
			// ParameterBrowserView_V2; then nothing is tracked and no Dispose delegate is set.
			var customView = viewModel?.View as ParameterBrowserView_V2;

			if (customView == null)
			{
				return null;
			}

			Custom_View.Add(customView);

			// The lambda captures this exact view, so when the view's Dispose runs it reaches
			// Dispose_View with the same object.
			customView.Dispose = () =>
			{
				return Dispose_View(customView);
			};

			return customView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void new_custom_window(object obj)
		{
			// Null form data is published under the module name before the new window is built.
			ApplicationInstance.PublishFormData(this.ModuleName, null);

			Logger.Debug(ModuleName + Core.Globalization.Common.StringTable.Text_RightClick_PopUp_Displayed);

			var viewModel = CreateViewModel();

			var customview = GetCustomView(viewModel);

			customview.Initialize();

			Core.UserControls.Dialogs.CustomParameterNamingWindow lCustomParameteNamingWindow = new CustomParameterNamingWindow(Helpers.MainWindow);

			lCustomParameteNamingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			var userResult = lCustomParameteNamingWindow.ShowDialog();

			if (!userResult.HasValue)
			{
				ReleaseCancelledView(viewModel, customview);
				return;
			}
			if (!userResult.Value)
			{
				ReleaseCancelledView(viewModel, customview);
				return;
			}

			// The window is named and activated only after the dialog returns true.
			string Nameofwindow = string.Empty;

			if (lCustomParameteNamingWindow.IsUseDefaultName || string.IsNullOrEmpty(lCustomParameteNamingWindow.Nameofwindow))
			{
				Nameofwindow = $"{ApplicationInstance.GetTranslation(Core.Globalization.Common.StringTable.Text_AutogeneratedName)}";
			}
			else
			{
				Nameofwindow = lCustomParameteNamingWindow.Nameofwindow;
			}

			viewModel.WindowTitle = Nameofwindow;

			ApplicationInstance.Activate(viewModel.WindowId, viewModel.WindowTitle, ModuleName, () => viewModel.SerializedState, () => customview, viewModel.Dispose);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OpenCustomSuperWindow(object obj)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.CheckFileExists = true;
			fileDialog.Multiselect = false;
			fileDialog.Filter = ApplicationInstance.GetTranslation(Core.Globalization.FileDialog.StringTable.Filter_SPRJ);
			bool? result = fileDialog.ShowDialog();
			// The comparison handles the nullable result: both null and false open nothing.
			if (result == true)
			{
				OpenCustomParameterWindow(fileDialog.FileName);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private object Dispose_View(ParameterBrowserView_V2 parameterBrowserView_V2)
		{
			if (parameterBrowserView_V2 == null)
			{
				return null;
			}

			// Column details are saved before the view leaves Custom_View. The user is then asked
			// to save, and cleanup runs before the data context is disposed.
			parameterBrowserView_V2.SaveColumnDetails();
			Custom_View.Remove(parameterBrowserView_V2);
			parameterBrowserView_V2.AskToSaveCustomWindow();
			parameterBrowserView_V2.CleanUp();

			// The data context is disposed only when it implements IDisposable; the method returns
			// null in every case.
			var DataContext = parameterBrowserView_V2.DataContext as IDisposable;
			if (DataContext != null)
			{
				DataContext.Dispose();
			}

			return null;
		}

		#endregion
	}
}

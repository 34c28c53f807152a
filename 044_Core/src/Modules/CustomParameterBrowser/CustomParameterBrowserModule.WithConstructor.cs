namespace Core.Modules.CustomParameterBrowser
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Windows;
   using System.Windows.Input;

   using Core.Lib.BaseClass;
   using Core.Lib.Events;
   using Core.Lib.Interface;
   using Core.Lib.Utils;
   using Core.Modules.ParameterBrowser.Views;
   using Core.Modules.WindowManager;
   using Core.Modules.WorkSpace;
   using Core.UserControls.Dialogs;
   using Microsoft.Practices.Prism.Commands;
   using Microsoft.Practices.Prism.Modularity;
   using Unity;
   using Microsoft.Win32;

   /// <summary>
   /// Encapsulates classes that provide views and services for customizing parameters.
   /// </summary>
   [Module(ModuleName = "CustomParameterBrowserModule")]
   public partial class CustomParameterBrowserModule : ModuleBase
   {
      private readonly List<ParameterBrowserView_V2> openWindows = new List<ParameterBrowserView_V2>();

      public CustomParameterBrowserModule(IUnityContainer container, ICustomLogger logger, ILocalizationProvider localizationProvider)
         : base(container, "CustomParameterBrowserModule")
      {
         this.Logger = logger;
         this.LocalizationProvider = localizationProvider;
      }

      private ICustomLogger Logger { get; }

      private ILocalizationProvider LocalizationProvider { get; }

      // The menu bar and the window manager are registered by their modules when those are
      // initialized, so they are looked up when used.
      private IMenuBar MenubarManager => this.Container.Resolve<IMenuBar>();

      private IWindowManager WindowManagerController => this.Container.Resolve<IWindowManager>();

      private DelegateCommand<object> NewCustomCommand { get; set; }

      private DelegateCommand<object> CloseCommand { get; set; }

      /// <summary>
      /// Initializes the module.
      /// </summary>
      public override void Initialize()
      {
         this.RegisterMenuItems();

         var windowManagerViewModel = this.WindowManagerController as WindowManagerViewModel;
         if (windowManagerViewModel != null)
         {
            // The window manager calls this delegate when it needs a new custom window, so the
            // same naming flow runs as for the Ctrl+N command.
            windowManagerViewModel.LaunchNewCustomWindow = this.OnLaunchNewCustomWindowRequested;
         }
      }

      /// <summary>
      /// Opens a custom parameter window from the specified file.
      /// </summary>
      /// <param name="path">The path.</param>
      public void OpenCustomParameterWindow(string path)
      {
         string serializedState = string.Empty;
         // The file content is passed to the view model as serialized state with no parsing at
         // this level.
         serializedState = new WorkspaceFileReaderWriter().ReadFromFile(path);

         var customViewModel = this.Container.Resolve<CustomParameterSetViewModel>();
         ParameterBrowserView_V2 customview = customViewModel.View as ParameterBrowserView_V2;

         customViewModel.CopyWindow += this.OnCopyWindow;
         customViewModel.SerializedState = serializedState;

         customview.Title = customViewModel.WindowTitle;

         this.openWindows.Add(customview);

         // The view's Dispose delegate removes only the first matching entry from openWindows, so
         // each view must be added once; it then offers to save and cleans up, and returns null.
         customview.Dispose = () =>
         {
            for (var i = 0; i < this.openWindows.Count; i++)
            {
               if (this.openWindows[i] == customview)
               {
                  this.openWindows.RemoveAt(i);
                  break;
               }
            }

            customview.AskToSaveCustomWindow();
            customview.CleanUp();
            return null;
         };

         // Activate gets closures rather than values, so the state saved later reflects the
         // window's edits at save time.
         this.WindowManagerController.Activate(customViewModel.WindowId, customViewModel.WindowTitle, this.ModuleName, () => customViewModel.SerializedState, () => customViewModel.View, customViewModel.Dispose);
      }

      /// <summary>
      /// Startups the specified serialized state.
      /// </summary>
      /// <param name="serializedState">State of the serialized.</param>
      /// <param name="serializationfunction">The serializationfunction.</param>
      /// <returns>Parameter Browser view.</returns>
      public override IView StartUp(string serializedState, ref Func<string> serializationfunction)
      {
         var customViewModel = this.Container.Resolve<CustomParameterSetViewModel>();
         ParameterBrowserView_V2 customview = customViewModel.View as ParameterBrowserView_V2;

         customViewModel.CopyWindow += this.OnCopyWindow;

         customViewModel.SerializedState = serializedState;

         // The ref delegate lets the host pull the current state when it saves the workspace, not
         // the state passed in here.
         serializationfunction = () => { return customViewModel.SerializedState; };

         customview.Title = customViewModel.WindowTitle;

         this.openWindows.Add(customview);

         customview.Dispose = () =>
         {
            for (var i = 0; i < this.openWindows.Count; i++)
            {
               if (this.openWindows[i] == customview)
               {
                  this.openWindows.RemoveAt(i);
                  break;
               }
            }

            customview.AskToSaveCustomWindow();
            customview.CleanUp();
            return null;
         };

         // Unlike the other paths, the window is returned to the host, not activated here, and no
         // naming dialog is shown.
         return customViewModel.View;
      }

      /// <summary>
      /// Cans the close.
      /// </summary>
      /// <returns>
      /// true if can close
      /// </returns>
      public override bool CanClose()
      {
         // Every open window is offered a save before the list is cleared, and the result is
         // always true, so closing the application is never blocked here.
         for (var i = 0; i < this.openWindows.Count; i++)
         {
            this.openWindows[i].AskToSaveCustomWindow();
         }

         // Clearing the list here means a Dispose delegate that runs later finds nothing to remove
         // and only repeats the save prompt and cleanup.
         this.openWindows.Clear();
         return true;
      }

      /// <summary>
      /// Registers the menu items.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void RegisterMenuItems()
      {
         this.Logger.Debug(this.ModuleName + ": Registering the new custom window command.");

         this.NewCustomCommand = new DelegateCommand<object>(this.OnNewCustomExecuted) { IsActive = true };

         var newbinding = new InputBinding(this.NewCustomCommand, new KeyGesture(Key.N, ModifierKeys.Control));

         this.MenubarManager.Add(SharedResourceIds.File, ResourceIds.NewCustomWindowKey, this.NewCustomCommand, newbinding, MenubarCategory.FileNew, null, ResourceIds.NewCustomWindowMenuId);

         this.Logger.Debug(this.ModuleName + ": Registering the open custom window command.");

         // This command is bound to Alt+W and registered under the close-window menu id, yet it
         // runs the open-file handler, so that shortcut and menu item show a file dialog.
         this.CloseCommand = new DelegateCommand<object>(this.OnOpenCustomExecuted) { IsActive = true };

         var closebinding = new InputBinding(this.CloseCommand, new KeyGesture(Key.W, ModifierKeys.Alt));

         this.MenubarManager.Add(SharedResourceIds.File, ResourceIds.CloseCustomWindowKey, this.CloseCommand, closebinding, MenubarCategory.FileOpen, null, ResourceIds.CloseCustomWindowMenuId);
      }

      /// <summary>
      /// Opens a copy of a custom window holding the given parameters.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The e.</param>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnCopyWindow(object sender, ParameterEventArgs e)
      {
         this.Logger.Debug(this.ModuleName + ": Copying a custom window.");

         var copyingViewModel = this.Container.Resolve<CustomParameterSetViewModel>();
         var copyingview = copyingViewModel.View as ParameterBrowserView_V2;

         copyingViewModel.CopyWindow += this.OnCopyWindow;
         copyingview.Initialize();
         copyingview.Title = copyingViewModel.WindowTitle;

         // The view is tracked before the naming dialog opens; if the dialog is cancelled the
         // view is removed from openWindows and cleaned up without being activated.
         this.openWindows.Add(copyingview);

         // Only ParameterDTO entries are copied; other ParameterBaseDTO kinds are skipped. Each
         // copy gets a fresh ParameterData, so identity fields carry over but values do not.
         foreach (ParameterBaseDTO parameter in e.Parameters)
         {
            var p = parameter as ParameterDTO;
            if (p == null)
            {
               continue;
            }

            ParameterData value = new ParameterData();

            copyingViewModel.AddParameter(p.SourceName, p.Type, p.Group, p.Index, value, false);
         }

         // Button state is refreshed once after all parameters are added, since the adds pass
         // false as their last argument.
         copyingViewModel.RefreshButtonAccessibility();

         copyingview.Dispose = () =>
         {
            for (var i = 0; i < this.openWindows.Count; i++)
            {
               if (this.openWindows[i] == copyingview)
               {
                  this.openWindows.RemoveAt(i);
                  break;
               }
            }

            copyingview.AskToSaveCustomWindow();
            copyingview.CleanUp();
            return null;
         };

         var setName = new CustomParameterNamingWindow(Helpers.MainWindow);
         setName.WindowStartupLocation = WindowStartupLocation.CenterOwner;
         var result = setName.ShowDialog();

         // ShowDialog returns a nullable bool; only an explicit true goes on, so both false and
         // null end here.
         if (result != true)
         {
            this.openWindows.Remove(copyingview);
            copyingViewModel.CopyWindow -= this.OnCopyWindow;
            copyingview.CleanUp();
            copyingViewModel.Dispose();
            return;
         }

         var nameofwindow = string.Empty;

         // Three outcomes: the default name was chosen, a name was typed, or OK was pressed with
         // an empty name. The first and last both fall back to the localized new-window text.
         if (setName.IsUseDefaultName)
         {
            nameofwindow = this.LocalizationProvider.GetTranslation(ResourceIds.NewCustomWindowKey);
         }
         else if (!string.IsNullOrEmpty(setName.Nameofwindow))
         {
            nameofwindow = setName.Nameofwindow;
         }
         else
         {
            //// This is what it does if they push 'ok' on the close dialogue without entering a name.
            nameofwindow = this.LocalizationProvider.GetTranslation(ResourceIds.NewCustomWindowKey);
         }

         // The title is set on both the view model and the view, because Activate reads it from
         // the view model while the dock shows the view's Title.
         copyingViewModel.WindowTitle = nameofwindow;
         copyingview.Title = nameofwindow;

         // The last argument is the view model's Dispose, as in OpenCustomParameterWindow, since
         // the view's Dispose delegate does not dispose it.
         this.WindowManagerController.Activate(copyingViewModel.WindowId, copyingViewModel.WindowTitle, this.ModuleName, () => copyingViewModel.SerializedState, () => copyingview, copyingViewModel.Dispose);
      }

      /// <summary>
      /// No longer used: windows opened from a file close through the view model's Dispose.
      /// </summary>
      /// <param name="sender">The sender.</param>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnCustomWindowDisposed(System.Guid sender)
      {
      }

      /// <summary>
      /// Called when [launch new custom window].
      /// </summary>
      /// <param name="v">The v.</param>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnLaunchNewCustomWindowRequested(object v)
      {
         this.OnLaunchNewCustomWindow();
      }

      /// <summary>
      /// Asks for a window name and launches a new custom parameter window.
      /// </summary>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnLaunchNewCustomWindow()
      {
         this.Logger.Debug(this.ModuleName + ": Launching a new custom window.");

         var customViewModel = this.Container.Resolve<CustomParameterSetViewModel>();
         ParameterBrowserView_V2 customview = customViewModel.View as ParameterBrowserView_V2;

         customViewModel.CopyWindow += this.OnCopyWindow;
         customview.Initialize();
         customview.Title = customViewModel.WindowTitle;

         // The view is added before the naming dialog, so a cancelled launch removes it from
         // openWindows again; see the note in OnCopyWindow.
         this.openWindows.Add(customview);

         customview.Dispose = () =>
         {
            for (var i = 0; i < this.openWindows.Count; i++)
            {
               if (this.openWindows[i] == customview)
               {
                  this.openWindows.RemoveAt(i);
                  break;
               }
            }

            customview.AskToSaveCustomWindow();
            customview.CleanUp();
            return null;
         };

         var setName = new CustomParameterNamingWindow(Helpers.MainWindow);
         setName.WindowStartupLocation = WindowStartupLocation.CenterOwner;
         var result = setName.ShowDialog();

         if (result != true)
         {
            this.openWindows.Remove(customview);
            customViewModel.CopyWindow -= this.OnCopyWindow;
            customview.CleanUp();
            customViewModel.Dispose();
            return;
         }

         var nameofwindow = string.Empty;

         if (setName.IsUseDefaultName)
         {
            nameofwindow = this.LocalizationProvider.GetTranslation(ResourceIds.NewCustomWindowKey);
         }
         else if (!string.IsNullOrEmpty(setName.Nameofwindow))
         {
            nameofwindow = setName.Nameofwindow;
         }
         else
         {
            //// This is what it does if they push 'ok' on the close dialogue without entering a name.
            nameofwindow = this.LocalizationProvider.GetTranslation(ResourceIds.NewCustomWindowKey);
         }

         customViewModel.WindowTitle = nameofwindow;
         customview.Title = nameofwindow;

         this.WindowManagerController.Activate(customViewModel.WindowId, customViewModel.WindowTitle, this.ModuleName, () => customViewModel.SerializedState, () => customview, customViewModel.Dispose);
      }

      /// <summary>
      /// Launches a new custom parameter window.
      /// </summary>
      /// <param name="v">The v.</param>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnNewCustomExecuted(object v)
      {
         this.OnLaunchNewCustomWindow();
      }

      /// <summary>
      /// Presents a file dialog and opens the chosen file in a custom parameter window.
      /// </summary>
      /// <param name="a">The command parameter.</param>
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private void OnOpenCustomExecuted(object a)
      {
         bool? value;
         bool isAccepted;

         // CheckFileExists and single selection guarantee exactly one existing path for
         // OpenCustomParameterWindow.
         OpenFileDialog openFileDialog = new OpenFileDialog
         {
            CheckFileExists = true,
            Multiselect = false,
            Filter = this.LocalizationProvider.GetTranslation(ResourceIds.FileKey) + " (" + ResourceIds.FileExtensionCustomParam + ")|" + ResourceIds.FileExtensionCustomParam
         };

         value = openFileDialog.ShowDialog();
         isAccepted = true;
         // This goes on only when the dialog returned true; false or null returns without opening
         // anything.
         if (!(value.GetValueOrDefault() == isAccepted & value.HasValue))
         {
            return;
         }

         this.OpenCustomParameterWindow(openFileDialog.FileName);
      }
   }
}

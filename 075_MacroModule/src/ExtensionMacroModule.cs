/*
 * Registers the macro module: it resolves and initializes the macro view model through Unity, then
 * adds an Alt+M "매크로" entry under the Tool menu category. Triggering that entry opens the macro
 * window for the active drive, and shutdown disposes the view model.
 */
using Core.Lib.BaseClass;
using Core.Lib.Extension;
using Core.Lib.Interface;
using Core.Lib.Utility;
using MacroModule.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Windows.Input;

namespace MacroModule
{
	[Module(ModuleName = "MacroModule")]
	[ModuleDependency("MenubarModule")]
	[ModuleDependency("WindowManagerModule")]
	[ModuleDependency("RepositoryModule")]
	public partial class ExtensionMacroModule: ModuleBase
	{
	

		public override void Initialize()
		{
			// The as cast leaves ViewModel null if resolution yields another type, and
			// initialization is then skipped.
			this.ViewModel = Unity.Resolve(typeof(MacroViewModel)) as MacroViewModel;
			if (ViewModel != null)
			{
				ViewModel.Initialize(ModuleName);
			}
			InitializeMenubar();
			base.Initialize();
		}

		public override void ShutDown()
		{
			this.ViewModel?.Dispose();
		}
        private void InitializeMenubar()
        {
            string module = ModuleName;
			string group = "MacroModule" as string;
            ToggleSelectionMacroMenuCommand = new DelegateCommand<object>(ExecuteToggleSelectionMacroMenu);
            ToggleSelectionMacroMenuCommand.IsActive = true;
			InputBinding binding = new InputBinding(
						ToggleSelectionMacroMenuCommand,
						new KeyGesture(Key.M, ModifierKeys.Alt));
			MenubarCategory category = MenubarCategory.Tool;
			object nullObject = null;
			DriveUserMenuManager.Add(module, group, ToggleSelectionMacroMenuCommand, binding, category, nullObject, "매크로");
        }

        private void ExecuteToggleSelectionMacroMenu(object p)
		{
			try
			{
				var drive = DriveService.GetActiveDrive();
				// With no active drive, the window is opened under the module's own name with
				// channel 0 and drive node 0.
				if (drive == null)
				{
					var module = "MacroModule";
					int channel = 0;
					int drivenodeno = 0;
					ViewModel.ActivateWindow(module, channel, drivenodeno);
				}
				else
				{
					var module = drive.Name;
					ViewModel.ActivateWindow(module, drive.Channel, drive.DriveNode);
				}
			}
			catch (Exception ex)
			{
				// The module name and message are joined without a separator.
				Logger.Instance.Error(ModuleName + ex.Message);
			}

		}
	}
}

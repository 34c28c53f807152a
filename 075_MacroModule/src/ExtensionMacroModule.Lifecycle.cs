/*
 * Registers the macro view model and a View-menu entry when the module starts. Initialize resolves
 * MacroViewModel from the container, initializes it with the module name, adds the menu command,
 * then runs the base initialization. The menu item or Alt+M runs OnMacroConnComplated, which opens
 * the macro window through the shared model field.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using MacroModule.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace MacroModule
{
    [Module(ModuleName = "MacroModule")]
    [ModuleDependency("MenubarModule")]
    [ModuleDependency("WindowManagerModule")]
    [ModuleDependency("RepositoryModule")]
    public partial class ExtensionMacroModule : ModuleBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initialize()
        {
            // MacroModule ViewModel 클래스 인스턴스
            model = Container.Resolve(typeof(MacroViewModel)) as MacroViewModel;

            // Resolve yields null when the container gives back something other than a
            // MacroViewModel, so initialization is skipped then.
            if (model != null)
            {
                model.Initialize(ModuleName);
            }

            AddMenubarCommand();

            base.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddMenubarCommand()
        {
            // Macro menubar item command 만들기
            MacroCommand = new DelegateCommand<object>(OnMacroConnComplated);
            MacroCommand.IsActive = true;

            // View 메뉴 속 Macro 항목 입력
            string strModuleName = ModuleName;
            string header = "_Macro";
            InputBinding input = null;
            MenubarCategory category = MenubarCategory.View;
            object param = null;

            // Alt+M fires the same command as clicking the menu item.
            input = new InputBinding(MacroCommand, new KeyGesture(Key.M, ModifierKeys.Alt));

            MenubarCommandIF.Add(strModuleName, header, MacroCommand, input, category, param, "Macro");

            return;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMacroConnComplated(object param)
        {
            try
            {
                // The active drive's name, channel and drive node decide which macro window is
                // activated.
                IActiveDrive activdrive = DriveService.GetActiveDrive();
                if (activdrive != null)
                {
                    model.ActivateWindow(activdrive.Name, activdrive.Channel, activdrive.DriveNode);
                }
                else
                {
                    // With no active drive, the window opens under a fixed title with channel 0
                    // and drive node 0.
                    int channel = 0;
                    int drivenode = 0;

                    model.ActivateWindow("Macro Command", channel, drivenode);
                }
            }
            catch (Exception e)
            {
                // Errors are logged with a "[MACRO]" prefix and not rethrown, so a failed
                // activation never leaves the command handler.
                Logger.Instance.Error("[" + "MACRO" + "]" + e.Message);
            }
        }
    }
}

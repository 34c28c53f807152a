/*
 * Passes add-on menu entries to the core menu bar, converting the external category to the core
 * enum. While the virtual drive is not enabled, entries for the File menu path or for the module
 * named Div2DriveSelector are still added, but with a command that does nothing and can never
 * execute. The core menu bar therefore receives a non-executable command for them. The
 * six-argument overload forwards with an empty automation id.
 */
using ExternalApi.Enums;
using ExternalApi.Interfaces;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Core.Lib.VirtualDrive;
using Microsoft.Practices.Prism.Commands;

namespace ExternalApi.Proxies.External
{
    internal class ExternalMenuBarProxy : IMenuBar
    {
        private readonly Core.Lib.Interface.IMenuBar m_menuBar;
        private readonly IVirtualDriveAccessibilityChecker m_virtualDriveAccessibilityChecker;

        #region methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExternalMenuBarProxy(Core.Lib.Interface.IMenuBar menuBar, IVirtualDriveAccessibilityChecker virtualDriveAccessibilityChecker)
        {
            m_menuBar = menuBar;
            m_virtualDriveAccessibilityChecker = virtualDriveAccessibilityChecker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string moduleName, string fullTranslationXPath, DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter, string automationId)
        {
            if (AreDuplicatedFileMenus(moduleName, fullTranslationXPath))
            {
                command = new DelegateCommand<object>(delegate
                {
                }, (object obj) => false);
                // The input binding is repointed too, otherwise its shortcut would still run the
                // add-on's original command; an entry without a shortcut has no binding to repoint.
                if (inputBinding != null)
                {
                    inputBinding.Command = command;
                }
            }
            // The enum cast carries the numeric value across, so both MenubarCategory enums must
            // keep the same values for the same members.
            m_menuBar.Add(moduleName, fullTranslationXPath, command, inputBinding, (Core.Lib.Interface.MenubarCategory)type, commandParameter, automationId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(string moduleName, string fullTranslationXPath, DelegateCommand<object> command, InputBinding inputBinding, MenubarCategory type, object commandParameter)
        {
            Add(moduleName, fullTranslationXPath, command, inputBinding, type, commandParameter, string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AreDuplicatedFileMenus(string name, string xpath)
        {
            // With the virtual drive enabled nothing is treated as a duplicate, and every command
            // passes through unchanged.
            if (m_virtualDriveAccessibilityChecker.IsVirtualDriveEnabled())
            {
                return false;
            }
            // Both checks are exact, case-sensitive matches: "Main/Menubar/File" matches, but
            // "Main/Menubar/File/Open" does not.
            return xpath == "Main/Menubar/File" || name == "Div2DriveSelector";
        }

        #endregion methods
    }
}

/*
 * Supplies the designer's menu command service. It builds the copy, paste, cut, delete,
 * bring-to-front and no-op commands over the designer's selection service, then registers each one
 * while ignoring any command whose CommandID is already present. Requests for the selection or
 * container context menu get a ContextMenuStrip filled by EditMenuGenerator from this service.
 * Other menus fall back to the base behaviour. InitializeCommands keeps the built commands in the
 * commands field and logs through loggerManager.
 */
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using Core.Lib.Extensions;
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Resx = DRAVEVIO.DriveStartup.ResourcesLib.Languages.Resx;

namespace DesignerMenus
{
    partial class DesignerMenuService : MenuCommandService
    {
        public override void AddCommand(MenuCommand command)
        {
            // Adding is skipped when a command with the same CommandID exists, because
            // MenuCommandService.AddCommand throws on a duplicate.
            if (!IsCommandRegistered(command))
            {
                base.AddCommand(command);
            }
        }

        public override void ShowContextMenu(CommandID menuID, int x, int y)
        {
            // Only these two menu IDs get the custom strip; any other ID goes to
            // base.ShowContextMenu.
            if (menuID == System.Windows.Forms.Design.MenuCommands.SelectionMenu || menuID == System.Windows.Forms.Design.MenuCommands.ContainerMenu)
            {
                ContextMenuStrip contextMenu = new ContextMenuStrip();
                // A new strip is built on each request, filled by the generator with this service
                // passed in, and shown at the given coordinates.
                new DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands.EditMenuGenerator().CreateForMenuService(contextMenu, this);
                contextMenu.Show(x, y);
                return;
            }

            base.ShowContextMenu(menuID, x, y);
        }

        private void InitializeCommands(IServiceProvider services, IClipboardHandler clipboardHandler, IDesignerHost host, DesignerEngine designerEngine, IUIService wizardEngineUIService, IDSLoggerManager dsLoggerManager)
        {
            // The selection service is fetched once and shared by every command that acts on the
            // current selection.
            ISelectionService selectionService = (ISelectionService)services.GetService(typeof(ISelectionService));
            commands = new AbstractCommand[]
            {
                new CopyCommands.CopyCommand(selectionService, clipboardHandler, host, wizardEngineUIService, dsLoggerManager),
                new PasteCommands.PasteCommand(selectionService, clipboardHandler, host, wizardEngineUIService, dsLoggerManager),
                new DeleteCommands.DeleteCommand(selectionService, clipboardHandler, host, wizardEngineUIService, dsLoggerManager),
                new CutCommands.CutCommand(selectionService, clipboardHandler, host, wizardEngineUIService, dsLoggerManager),
                new SelectAllCommands.NoOpCommand(selectionService, dsLoggerManager),
                new DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands.BringToFrontCommand(selectionService, designerEngine, dsLoggerManager),
                new EmptyCommands.NoOpCommand(StandardCommands.SendToBack, dsLoggerManager),
                new EmptyCommands.NoOpCommand(StandardCommands.DocumentOutline, dsLoggerManager),
                new EmptyCommands.NoOpCommand(System.Windows.Forms.Design.MenuCommands.DesignerProperties, dsLoggerManager),
                new EmptyCommands.NoOpCommand(StandardCommands.AlignToGrid, dsLoggerManager),
            };
            // Every command refreshes its state before it is registered, so the service starts
            // with current enabled and visible states.
            commands.ForEach(command => command.Refresh());
            // Registration goes through the AddCommand override, so a command whose CommandID is
            // already registered is silently left out.
            commands.ForEach(RegisterCommand);
            loggerManager.DebugLog(Resx.UnregisteredMenuCommandService);
        }

        private bool IsCommandRegistered(MenuCommand command)
        {
            // Registration is matched only by CommandID, not by the MenuCommand instance.
            return FindCommand(command.CommandID) != null;
        }

        private void RegisterCommand(AbstractCommand command)
        {
            AddCommand(command.Command);
        }
    }
}

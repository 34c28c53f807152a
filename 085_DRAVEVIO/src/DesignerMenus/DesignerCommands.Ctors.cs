using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;

namespace CopyCommands
{
    internal partial class CopyCommand
    {
        /// <summary>
        /// Copy, paste, delete and cut differ only in the standard command id they pass; all four
        /// hand the same selection, clipboard, host and UI service to the base.
        /// </summary>
        public CopyCommand(ISelectionService selectionService, IClipboardHandler clipboardHandler, IDesignerHost host, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StandardCommands.Copy, selectionService, clipboardHandler, host, uiService, loggerManager) { }
    }
}

namespace PasteCommands
{
    internal partial class PasteCommand
    {
        public PasteCommand(ISelectionService selectionService, IClipboardHandler clipboardHandler, IDesignerHost host, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StandardCommands.Paste, selectionService, clipboardHandler, host, uiService, loggerManager) { }
    }
}

namespace DeleteCommands
{
    internal partial class DeleteCommand
    {
        public DeleteCommand(ISelectionService selectionService, IClipboardHandler clipboardHandler, IDesignerHost host, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StandardCommands.Delete, selectionService, clipboardHandler, host, uiService, loggerManager) { }
    }
}

namespace CutCommands
{
    internal partial class CutCommand
    {
        public CutCommand(ISelectionService selectionService, IClipboardHandler clipboardHandler, IDesignerHost host, IUIService uiService, IDSLoggerManager loggerManager)
            : base(StandardCommands.Cut, selectionService, clipboardHandler, host, uiService, loggerManager) { }
    }
}

namespace EmptyCommands
{
    partial class NoOpCommand
    {
        /// <summary>
        /// The caller picks the command id, so this one type can fill in for any command that does
        /// nothing.
        /// </summary>
        public NoOpCommand(CommandID commandId, IDSLoggerManager loggerManager) : base(commandId, loggerManager) { }
    }
}

namespace SelectAllCommands
{
    internal partial class NoOpCommand
    {
        /// <summary>Select-all does nothing on the design surface, but follows the selection.</summary>
        public NoOpCommand(ISelectionService selectionService, IDSLoggerManager loggerManager)
            : base(StandardCommands.SelectAll, selectionService, loggerManager) { }
    }
}

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public partial class BringToFrontCommand
    {
        /// <summary>
        /// Only the selection service and logger reach the base; the designer engine is kept in
        /// this class's own field.
        /// </summary>
        public BringToFrontCommand(ISelectionService selectionService, DesignerEngine designerEngine, IDSLoggerManager loggerManager)
            : base(StandardCommands.BringToFront, selectionService, loggerManager)
        {
            this.designerEngine = designerEngine;
        }
    }
}

namespace DesignerMenus
{
    partial class DesignerMenuService
    {
        private AbstractCommand[] commands;

        private readonly IDSLoggerManager loggerManager;

        public DesignerMenuService(System.IServiceProvider services, IClipboardHandler clipboardHandler, IDesignerHost host, DesignerEngine designerEngine, IUIService wizardEngineUIService, IDSLoggerManager dsLoggerManager)
            : base(services)
        {
            // The logger is stored before InitializeCommands runs, so code reached from there can
            // already use the field.
            loggerManager = dsLoggerManager;
            // The same service provider goes to the base constructor and to InitializeCommands.
            InitializeCommands(services, clipboardHandler, host, designerEngine, wizardEngineUIService, dsLoggerManager);
        }
    }
}

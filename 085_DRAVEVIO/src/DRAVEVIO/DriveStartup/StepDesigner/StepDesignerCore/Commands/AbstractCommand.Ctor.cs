using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    public abstract partial class AbstractCommand
    {
        /// <summary>
        /// Constructor of the edit commands: selection, clipboard, host and the user interface.
        /// </summary>
        protected AbstractCommand(CommandID commandId, ISelectionService selectionService, IClipboardHandler clipboardHandler, IDesignerHost host, IUIService uiService, IDSLoggerManager loggerManager)
            : this(commandId, selectionService, loggerManager)
        {
            ClipboardHandler = clipboardHandler;
            DesignerHost = host;
            m_uiService = uiService;
        }

        /// <summary>Both constructors call it before the selection service is known; nothing to do here.</summary>
        partial void RegisterForSelectionService();
    }
}

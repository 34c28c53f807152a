using System;
using System.ComponentModel.Design;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Commands
{
    /// <summary>
    /// Base class for Step Designer commands.
    /// This is a wrapper class around <see cref="MenuCommand"/>.
    /// </summary>
    public abstract partial class AbstractCommand
    {
        private MenuCommand _command;

        protected readonly IUIService m_uiService;
        protected readonly IClipboardHandler ClipboardHandler;
        protected readonly ISelectionService SelectionService;
        protected IDesignerHost DesignerHost;
        protected readonly IDSLoggerManager m_loggerManager;

        /// <summary>
        /// Refreshes the state of the command.
        /// </summary>
        public abstract void Refresh();

        /// <summary>
        /// The base constructor for any command extending this class.
        /// </summary>
        /// <param name="commandId">Id of a command. Same as in Symbols.cs</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AbstractCommand(CommandID commandId, IDSLoggerManager loggerManager)
        {
            // CommandID must be set before Command is first read, because the MenuCommand is built
            // lazily from it.
            CommandID = commandId;
            RegisterForSelectionService();
            m_loggerManager = loggerManager;
        }

        /// <summary>
        /// Constructor that requires registration to selection service.
        /// </summary>
        /// <param name="commandId"></param>
        /// <param name="selectionService"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AbstractCommand(CommandID commandId, ISelectionService selectionService, IDSLoggerManager loggerManager)
        {
            RegisterForSelectionService();
            // With a null selection service the constructor returns early, leaving CommandID,
            // SelectionService and the logger unset.
            if (selectionService == null)
            {
                return;
            }

            SelectionService = selectionService;
            // Removing the handler before adding it keeps it attached exactly once, even if the
            // same service is passed again.
            selectionService.SelectionChanged -= SelectionChanged;
            selectionService.SelectionChanged += SelectionChanged;
            CommandID = commandId;
            m_loggerManager = loggerManager;
        }

        /// <summary>
        /// <see cref="MenuCommand"/> object 
        /// </summary>
        public MenuCommand Command
        {
            // The MenuCommand is created on first access and then reused, with Execute bound as
            // its invoke handler.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _command ?? (_command = new MenuCommand(Execute, CommandID)); }
        }

        /// <summary>
        /// Id of a command. Same as in Symbols.cs
        /// </summary>
        public CommandID CommandID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Whether the command is enabled.
        /// </summary>
        public bool IsEnabled
        {
            // Reading or writing IsEnabled creates the MenuCommand if it does not exist yet.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Command.Enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set { Command.Enabled = value; }
        }

        /// <summary>
        /// Returns true if anything is selected on this time in the design surface.
        /// </summary>
        protected bool IsAnyComponentSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectionService.PrimarySelection is System.ComponentModel.IComponent; }
        }

        /// <summary>
        /// Returns true if the root component is selected this time in the design surface.
        /// </summary>
        protected bool IsRootComoponentSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return DesignerHost.RootComponent == SelectionService.PrimarySelection; }
        }

        /// <summary>
        /// A method that does actual execution of the command. This is being called by EventHandler of <see cref="MenuCommand"/>
        /// </summary>
        /// <param name="sender">the object that raises the event</param>
        /// <param name="args">Event arguments. Not ever used.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Execute(object sender, EventArgs args)
        {
            // This default only logs a warning, and derived commands override it to act.
            m_loggerManager.LogWarning("Execution of command not implemented: CommandID = " + CommandID?.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectionChanged(object c, EventArgs e)
        {
            // Every selection change refreshes the command, so derived Refresh implementations
            // recompute IsEnabled from the new selection.
            Refresh();
        }
    }
}

/*
 * Ties ToolStripItems to commands, so that clicking an item runs its command with a parameter
 * taken from a selector, and the item's Enabled flag follows the command's CanExecute. A static
 * dictionary holds one CommandBinding per item. BindTo creates and stores a binding, and UnBind
 * detaches it and drops it. Because the dictionary is keyed by item, an item must be unbound
 * before it can be bound again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Core.Lib.Extensions;

namespace DRAVEVIO.DriveStartup.Commands
{
    public static class UIElementsExtensions
    {
        static UIElementsExtensions()
        {
            bindings = new Dictionary<ToolStripItem, CommandBinding>();
        }

        public static void BindTo(this ToolStripItem toolStripItem, ICommand command)
        {
                // The command receives null on every click.
                BindTo(toolStripItem, command, () => null);
        }

        public static void BindTo(this ToolStripItem toolStripItem, ICommand command, object parameter)
        {
                // The lambda captures this argument, so every click passes the same object.
                BindTo(toolStripItem, command, () => parameter);
        }

        /// <summary>
        /// Enables mouse binding to commands
        /// </summary>
        /// <param name="toolStripItem">ToolStripItem to bind to</param>
        /// <param name="command">command</param>
        /// <param name="parameterSelector">selects a command parameter</param>
        public static void BindTo(this ToolStripItem toolStripItem, ICommand command, Func<object> parameterSelector)
        {
            global::Core.Lib.Extensions.Extensions.CheckNotNull(new { toolStripItem, command, parameterSelector });
            // Dictionary.Add throws ArgumentException if the item already has a binding, which
            // stops an item from running two commands at once.
            bindings.Add(toolStripItem, new CommandBinding(toolStripItem, command, parameterSelector));
        }

        /// <summary>
        /// Gets rid of the binding between a graphical element and its command
        /// </summary>
        /// <param name="toolStripItem"></param>
        public static void UnBind(this ToolStripItem toolStripItem)
        {
            // Unbinding an item that was never bound is a no-op.
            if (!bindings.ContainsKey(toolStripItem))
            {
                return;
            }
            var binding = bindings[toolStripItem];
            if (binding == null)
            {
                return;
            }
            // Detach runs before the entry is removed, so the command stops calling back into an
            // item that is no longer tracked.
            binding.Detach();
            bindings.Remove(toolStripItem);
        }

        private static Dictionary<ToolStripItem, CommandBinding> bindings;

        /// <summary>
        /// Holds the item, the command and the selector, and wires the item's Click and Disposed
        /// events and the command's CanExecuteChanged event to its handlers.
        /// </summary>
        private class CommandBinding
        {
            private readonly ToolStripItem toolStripItem;
            private readonly ICommand command;
            private readonly Func<object> parameterSelector;

            /// <summary>
            /// Sets up the relationship between an element and a command
            /// </summary>
            /// <param name="toolStripItem">the GUI element</param>
            /// <param name="command">the command to bind to</param>
            /// <param name="parameterSelector">selects the command's parameter</param>
            public CommandBinding(ToolStripItem toolStripItem, ICommand command, Func<object> parameterSelector)
            {
                global::Core.Lib.Extensions.Extensions.CheckNotNull(new { toolStripItem, command, parameterSelector });
                this.toolStripItem = toolStripItem;
                this.command = command;
                this.parameterSelector = parameterSelector; 
                // Removing each handler before adding it keeps each one subscribed at most once.
                toolStripItem.Click -= OnItemClick;
                toolStripItem.Click += OnItemClick;
                command.CanExecuteChanged -= OnCanExecuteChanged;
                command.CanExecuteChanged += OnCanExecuteChanged;
                toolStripItem.Disposed -= OnItemDisposed;
                toolStripItem.Disposed += OnItemDisposed;
                // Sets the starting enabled state, because CanExecuteChanged fires only on later
                // changes.
                toolStripItem.Enabled = command.CanExecute;
            }

            void OnItemDisposed(object sender, EventArgs e)
            {
                // Only the command subscription is released here, and the dictionary entry stays
                // until UnBind is called.
                command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            /// <summary>
            /// Tears down the relationship between an GUI element and a command
            /// </summary>
            public void Detach()
            {
                toolStripItem.Click -= OnItemClick;
                toolStripItem.Disposed -= OnItemDisposed;
                command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            void OnCanExecuteChanged(object sender, EventArgs e)
            {
                // GetCurrentParent returns null when the item is not on a strip, and in that case
                // the state is set directly below.
                ToolStrip toolStrip = toolStripItem.GetCurrentParent();

                if (toolStrip != null)
                {
                    toolStrip.InvokeOnGui(() => toolStripItem.Enabled = command.CanExecute);
                    return;
                }

                toolStripItem.Enabled = command.CanExecute;
            }

            void OnItemClick(object sender, EventArgs e)
            {
                // Ignores Click events raised by any sender other than the bound item.
                if (toolStripItem == sender)
                {
                    command.Execute(parameterSelector());
                }
            }
        }
    }
}

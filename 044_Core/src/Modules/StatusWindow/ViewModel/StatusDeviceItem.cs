/*
 * Base view-model for one status-window row. It holds display Text and Value, a KeyId that serves
 * as the default automation ID, and a command that exists only while IsCommandEnabled is true.
 * Running that command raises CommandExecuted with the item as sender, so listeners subscribe to
 * the event rather than to the command. The Text, Value and IsCommandEnabled setters raise
 * PropertyChanged, but the KeyId setter does not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using Microsoft.Practices.Prism.Commands;

namespace Core.Modules.StatusWindow.ViewModel
{
    public class StatusDeviceItem : INotifyPropertyChanged
    {
        bool isCommandEnabled;
        string value;
        string text;
        EventHandler commandExecuted;
        PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Stays null until IsCommandEnabled is first set to true.
        /// </summary>
        DelegateCommand<object> command;
        string keyId;

        /// <summary>
        /// Each accessor reads the current delegate and builds the combined or reduced list.
        /// CompareExchange stores it only if the field still holds what was read; otherwise the
        /// loop retries with the newer value, so concurrent subscribes or unsubscribes are not
        /// lost.
        /// </summary>
        public event EventHandler CommandExecuted { [MethodImpl(MethodImplOptions.NoInlining)] add { EventHandler handler2; EventHandler handler = this.commandExecuted; do { handler2 = handler; EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value); handler = Interlocked.CompareExchange<EventHandler>(ref this.commandExecuted, handler3, handler2); } while (handler != handler2); } [MethodImpl(MethodImplOptions.NoInlining)] remove { EventHandler handler2; EventHandler handler = this.commandExecuted; do { handler2 = handler; EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value); handler = Interlocked.CompareExchange<EventHandler>(ref this.commandExecuted, handler3, handler2); } while (handler != handler2); } }
        /// <summary>
        /// Same lock-free compare-and-swap pattern as CommandExecuted.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { [MethodImpl(MethodImplOptions.NoInlining)] add { PropertyChangedEventHandler handler2; PropertyChangedEventHandler handler = this.propertyChanged; do { handler2 = handler; PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value); handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, handler3, handler2); } while (handler != handler2); } [MethodImpl(MethodImplOptions.NoInlining)] remove { PropertyChangedEventHandler handler2; PropertyChangedEventHandler handler = this.propertyChanged; do { handler2 = handler; PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value); handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, handler3, handler2); } while (handler != handler2); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local means an unsubscribe on another thread between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = this.propertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnCommand(object arg)
        {
            // The command argument is ignored. Handlers always receive the item as sender and
            // EventArgs.Empty.
            var onCommand = commandExecuted;
            if (onCommand != null)
            {
                onCommand(this, EventArgs.Empty);
            }
        }

        public DelegateCommand<object> Command 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => command;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => command = value; 
        }

        public bool IsCommandEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isCommandEnabled;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Enabling builds a fresh command and disabling sets it to null, so a bound button
                // has no command while disabled. PropertyChanged is raised for Command and
                // IsCommandEnabled so bindings pick up the change.
                isCommandEnabled = value;
                if (IsCommandEnabled)
                {
                    // Each enabling assignment replaces the instance, including one that sets true
                    // when the value is already true. Handlers attached to an earlier command
                    // object are then no longer reachable through Command.
                    Command = new DelegateCommand<object> (OnCommand) { IsActive = true };
                }
                else
                {
                    Command = null;
                }
                // Both notifications fire on every assignment, even when the value did not change.
                OnPropertyChanged(nameof(Command));
                OnPropertyChanged(nameof(IsCommandEnabled));
            }
        }
         
        /// <summary>
        /// The setter raises no PropertyChanged, so a binding to KeyId or the base AutomationId
        /// does not refresh after a change.
        /// </summary>
        public string KeyId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => keyId;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => keyId = value;
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => text;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { text = value; OnPropertyChanged(nameof(Text)); }
        }

        public string Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => value;
            // this.value is required because the setter's implicit parameter shadows the field of
            // the same name.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.value = value; OnPropertyChanged(nameof(Value)); }
        }

        /// <summary>
        /// Virtual so a subclass can derive the ID from its own state instead of KeyId.
        /// </summary>
        public virtual string AutomationId 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => KeyId; 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusDeviceItem()
        {
        }
    }
}

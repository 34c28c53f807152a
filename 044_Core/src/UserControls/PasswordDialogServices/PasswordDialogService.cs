/*
 * Opens a PasswordDialog through the window service, either modeless or modal. It gives the
 * dialog's view model its configuration and subscribes to the view model's result event. When that
 * event fires, the service unsubscribes, stores the result in Result and raises Closed. Closed
 * carries no data, so subscribers read Result from the service. Result keeps the last received
 * value until the next result replaces it.
 */
using Core.UserControls.WindowServices;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;

namespace Core.UserControls.PasswordDialogServices
{
    public class PasswordDialogService : IPasswordDialogService
    {
        private readonly IWindowService windowService;

        private EventHandler closedEventHandler;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PasswordDialogService(IWindowService windowService)
        {
            this.windowService = windowService;
        }

        public event EventHandler Closed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free subscribe: combine the handler with a snapshot of the list and publish
                // it only if the field still holds that snapshot. If another thread changed the
                // field in between, CompareExchange returns the newer value and the loop retries
                // with it.
                EventHandler handler;
                EventHandler handler2;
                do
                {
                    handler = closedEventHandler;
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref closedEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Same retry loop as add, with the handler removed instead. Removing a handler
                // that was never added leaves the list unchanged.
                EventHandler handler;
                EventHandler handler2;
                do
                {
                    handler = closedEventHandler;
                    handler2 = handler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref closedEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        public PasswordDialogResult Result { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Show(PasswordDialogConfiguration passwordDialogConfiguration, Window parent = null)
        {
            // The callback receives the dialog's view model, then configures it and subscribes to
            // its result.
            windowService.Show<PasswordDialog, IPasswordDialogViewModel>(delegate (IPasswordDialogViewModel x)
            {
                ConnectViewModel(x, passwordDialogConfiguration);
            }, parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ShowDialog(PasswordDialogConfiguration passwordDialogConfiguration, Window parent = null)
        {
            // A null result from the window service becomes false.
            return windowService.ShowDialog<PasswordDialog, IPasswordDialogViewModel>(delegate (IPasswordDialogViewModel x)
            {
                ConnectViewModel(x, passwordDialogConfiguration);
            }, parent).GetValueOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DetachViewModel(object viewModel)
        {
            IPasswordDialogViewModel passwordDialogViewModel = viewModel as IPasswordDialogViewModel;
            if (passwordDialogViewModel != null)
            {
                passwordDialogViewModel.DialogResultReceived -= ViewModelDialogResultReceived;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectViewModel(object viewModel, PasswordDialogConfiguration configuration)
        {
            IPasswordDialogViewModel passwordDialogViewModel = viewModel as IPasswordDialogViewModel;
            if (passwordDialogViewModel != null)
            {
                passwordDialogViewModel.Configure(configuration);
                passwordDialogViewModel.DialogResultReceived += ViewModelDialogResultReceived;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandlePasswordDialogResultReceived(PasswordDialogResultReceivedEventArgs e)
        {
            if (e != null)
            {
                Result = e.Result;
                OnPasswordDialogClosed();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPasswordDialogClosed()
        {
            // Copying the field to a local keeps a concurrent unsubscribe from clearing it between
            // the null check and the call. Handlers receive null EventArgs.
            EventHandler eventHandler = closedEventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ViewModelDialogResultReceived(object sender, PasswordDialogResultReceivedEventArgs e)
        {
            // Unsubscribing first means each connected view model delivers only one result. This
            // also runs when e is null, though then Result stays unchanged and Closed is not
            // raised.
            DetachViewModel(sender);
            HandlePasswordDialogResultReceived(e);
        }
    }
}

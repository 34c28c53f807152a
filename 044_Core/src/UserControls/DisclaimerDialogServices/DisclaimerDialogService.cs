/*
 * Opens a DisclaimerDialog through an IWindowService, either modeless or modal. Both paths give
 * the window service a callback that configures the view model and attaches
 * OnDialogResultReceived. When a result arrives, the handler detaches, stores it in Result and
 * raises Closed.
 */
using System;
using System.Windows;
using Core.Lib.UserControls.MessageWindowServices;
using Core.UserControls.WindowServices;

namespace Core.UserControls.DisclaimerDialogServices
{
    public class DisclaimerDialogService : IDisclaimerDialogService
    {
        private readonly IWindowService _windowService;

        public DisclaimerDialogService(IWindowService windowService)
        {
            _windowService = windowService;
        }

        public event EventHandler Closed;

        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// Returns nothing, so the outcome is reported only through Closed and Result.
        /// </summary>
        public void Show(DisclaimerDialogConfiguration disclaimerDialogConfiguration, Window parent = null)
        {
            _windowService.Show<DisclaimerDialog, IDisclaimerDialogViewModel>(
                x => Subscribe(x, disclaimerDialogConfiguration),
                parent);
        }

        /// <summary>
        /// GetValueOrDefault turns a null result from the window service into false.
        /// </summary>
        public bool ShowDialog(DisclaimerDialogConfiguration disclaimerDialogConfiguration, Window parent = null)
        {
            return _windowService.ShowDialog<DisclaimerDialog, IDisclaimerDialogViewModel>(
                x => Subscribe(x, disclaimerDialogConfiguration),
                parent).GetValueOrDefault();
        }

        private void Unsubscribe(object viewModel)
        {
            if (viewModel is IDisclaimerDialogViewModel disclaimerDialogViewModel)
            {
                disclaimerDialogViewModel.DialogResultReceived -= OnDialogResultReceived;
            }
        }

        /// <summary>
        /// A view model that isn't an IDisclaimerDialogViewModel is neither configured nor
        /// subscribed.
        /// </summary>
        private void Subscribe(object viewModel, DisclaimerDialogConfiguration disclaimerDialogConfiguration)
        {
            if (viewModel is IDisclaimerDialogViewModel disclaimerDialogViewModel)
            {
                disclaimerDialogViewModel.Configure(disclaimerDialogConfiguration);
                disclaimerDialogViewModel.DialogResultReceived += OnDialogResultReceived;
            }
        }

        private void OnDialogResultReceived(object sender, DialogResultReceivedEventArgs dialogResultReceivedEventArgs)
        {
            // Detaching first means the handler runs at most once per subscription, even when the
            // args are null.
            Unsubscribe(sender);

            // With null args, the previous Result stays and Closed is not raised.
            if (dialogResultReceivedEventArgs == null)
            {
                return;
            }

            Result = dialogResultReceivedEventArgs.Result;

            OnClosed();
        }

        private void OnClosed()
        {
            // Sends null event args, so subscribers read the outcome from Result.
            Closed?.Invoke(this, null);
        }
    }
}

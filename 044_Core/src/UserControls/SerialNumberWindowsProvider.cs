/*
 * Offers a dialog in which the user enters a serial number as text. Each Show, ShowDialog or
 * ShowOnce of a window that is not yet visible first resets SerialNumber to an empty string, so
 * the previous entry does not reappear. Done and Cancel close the window with a true or false
 * result, and both commands' can-execute checks always return true.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.UserControls.Dialogs;
using System.Windows;

namespace Core.UserControls
{
    public class SerialNumberWindowsProvider : BaseWindowProvider<SerialNumberWindows>, ISerialNumberWindowsProvider
    {
        public ActiproSoftware.Windows.Input.DelegateCommand<object> CancelCommand { get; private set; }

        public ActiproSoftware.Windows.Input.DelegateCommand<object> DoneCommand { get; private set; }

        public string Title 
        { 
            get => title; 
            set => SetField(ref this.title, value, nameof(Title)); 
        }

        private string title;

        private string serialNumber;

        public string SerialNumber 
        { 
            get => serialNumber; 
            set 
            {
                SetField(ref this.serialNumber, value, nameof(SerialNumber));
                // Re-queries both commands after every edit, although both CancelAction and
                // DoneAction currently return true regardless of the text.
                CancelCommand?.RaiseCanExecuteChanged();
                DoneCommand?.RaiseCanExecuteChanged();
            }
        }


        public override Window Show(Window owner)
        {
            this.Initialize();
            return base.Show(owner);
        }


        public override bool ShowDialog(Window owner)
        {
            this.Initialize();
            return base.ShowDialog(owner);
        }


        public override void ShowOnce(Window owner)
        {

            // A window that is already visible keeps the text typed so far instead of being
            // cleared.
            if (!this.IsShownOnceVisible)
            {
                this.Initialize();
            }

            base.ShowOnce(owner);
        }

        private void Initialize()
        {
            SerialNumber = string.Empty;
        }

        protected override SerialNumberWindows CreateWindow()
        {
            return new SerialNumberWindows(this.eventAggregator);
        }

        private bool CancelAction(object arg)
        {
            return true;
        }

        private bool DoneAction(object arg)
        {
            return true;
        }

        private void CancelCommandHandler(object obj)
        {
            // Closes with a false result; SerialNumber is not cleared here, so the caller relies
            // on the result rather than on the text.
            this.CloseWindow(obj as SerialNumberWindows, false);
        }

        private void DoneCommandHandler(object obj)
        {
            this.CloseWindow(obj as SerialNumberWindows, true);
        }

    }
}

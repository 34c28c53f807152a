/*
 * Wraps one ProgressDialog and runs every creation, display, property change and teardown on the
 * dispatcher thread. Public methods check CheckAccess and, when called from another thread, call
 * themselves again through Invoke so the work happens on the dispatcher thread. A dialog must be
 * created with CreateDialog or CreateAndShowDialog first; until then Show, CancelProcedure,
 * ProgressBarVisibility and ShowButtons do nothing or return defaults. Creating a new dialog
 * destroys the previous one, and the dialog's Closed event is forwarded to this class's Closed
 * event until the dialog is destroyed. Without a dispatcher no dialog is ever created.
 */
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.UserControls.Dialogs;
using System;
using System.Windows;
using ButtonShowType = Core.Lib.Interface.DialogEnums.ButtonShowType;

namespace Core.UserControls
{
    /// <summary>
    /// Methoden zum Anzeigen eines Progress-Dialogs
    /// </summary>
    public class ProgressDialogHelper : IProgressWindow, IDisposable
    {
        #region Attribute

        /// <summary>
        /// When null, every create method returns early, so _progressDialog stays null.
        /// </summary>
        private readonly IDispatcherProxy _dispatcher;

        private readonly ILocalizationProvider _localizationProvider;

        private bool _disposed;

        /// <summary>
        /// The only dialog held; null before creation and after DestroyProgressDialog.
        /// </summary>
        private ProgressDialog _progressDialog;
        #endregion

        #region Konstruktor
        public ProgressDialogHelper(IDispatcherProxy dispatcherProxy, ILocalizationProvider localizationProvider)
        {
            _dispatcher = dispatcherProxy;
            _localizationProvider = localizationProvider;
        }
        #endregion

        #region Properties

        /// <summary>
        /// CancelProcedure an den Progress-Dialog durchreichen
        /// </summary>
        public Action CancelProcedure
        {
            get
            {
                // Unlike the other properties, this getter is not marshalled to the dispatcher and
                // returns null when no dialog exists.
                return _progressDialog?.CancelProcedure;
            }
            set
            {
                // A value set before a dialog exists is dropped. Recreating the dialog builds a
                // new instance, so the procedure must be assigned again after each CreateDialog.
                if (_progressDialog != null)
                {
                    _progressDialog.CancelProcedure = value;
                }
            }
        }

        // Eventhandler.
        public event EventHandler Closed; 

        /// <summary>
        /// Visibility of the "ProgressBar" in the "ProgressDialog" without using the dispatcher
        /// </summary>
        public Visibility ProgressBarVisibility
        {
            get
            {
                if (_progressDialog == null || _dispatcher == null)
                {
                    // Default reported when no dialog or no dispatcher exists.
                    return Visibility.Hidden;
                }

                return _progressDialog.ProgressBarVisibility;
            }

            set
            {
                // An unchanged value is skipped, which avoids a dispatcher round trip.
                if (_dispatcher != null && _progressDialog != null && _progressDialog.ProgressBarVisibility != value)
                {
                    if (_dispatcher.CheckAccess())
                    {
                        _progressDialog.ProgressBarVisibility = value;
                    }
                    else
                    {
                        // Re-enters this setter on the dispatcher thread, where the checks run
                        // again and CheckAccess passes.
                        _dispatcher.Invoke(() => ProgressBarVisibility = value);
                    }
                }
            }
        }

        /// <summary>
        /// Sichtbarkeit der Button im Dialog ohne Verwendung des Dispachers
        /// </summary>
        public ButtonShowType ShowButtons
        {
            get
            {
                if (_progressDialog == null || _dispatcher == null)
                {
                    // Default reported when no dialog or no dispatcher exists.
                    return ButtonShowType.None;
                }

                return _progressDialog.ShowButtons;
            }
            set
            {
                if (_dispatcher != null && _progressDialog != null && _progressDialog.ShowButtons != value)
                {
                    if (_dispatcher.CheckAccess())
                    {
                        _progressDialog.ShowButtons = value;
                    }
                    else
                    {
                        _dispatcher.Invoke(() => ShowButtons = value);
                    }
                }
            }
        }
        #endregion

        #region Interface IProgressWindow

        /// <summary>
        /// Schließt einen aktuellen Progress-Dialog
        /// </summary>
        public void Close()
        {
            DestroyProgressDialog();
        }
        /// <summary>
        /// Erstellt einen Progress-Dialog mit möglicher Sichtbarkeit des Abbrechen-Buttons
        /// </summary>
        /// <param name="description">Beschreibung des Dialogs</param>
        /// <param name="cancelButtonVisibility">Sichtbarkeit des Abbrechen-Buttons</param>
        /// <param name="blockToolBar">ToolBar blockieren</param>
        public void CreateAndShowDialog(string description, Visibility cancelButtonVisibility = Visibility.Hidden, bool blockToolBar = false)
        {
            if (_dispatcher == null)
            {
                return;
            }

            if (!_dispatcher.CheckAccess())
            {
                // The same call runs again on the dispatcher thread and takes the else branch
                // there.
                _dispatcher.Invoke(() => CreateAndShowDialog(description, cancelButtonVisibility, blockToolBar));
            }
            else
            {
                // cancelButtonVisibility is passed for both the cancel button and the progress
                // bar. With the default Hidden, both are hidden; passing Visible shows both.
                CreateDialog(description, cancelButtonVisibility, cancelButtonVisibility, blockToolBar);
                Show();
            }
        }

        /// <summary>
        /// A call with a bool as the third argument binds here rather than to the four-parameter
        /// overload.
        /// </summary>
        public void CreateDialog(string description, Visibility cancelButtonVisibility = Visibility.Hidden, bool blockToolBar = false)
        {
            if (_dispatcher == null)
            {
                return;
            }

            if (!_dispatcher.CheckAccess())
            {
                // Re-invokes this three-parameter overload, because the third argument is a bool.
                _dispatcher.Invoke(() => CreateDialog(description, cancelButtonVisibility, blockToolBar));
                return;
            }

            // As in CreateAndShowDialog, the progress bar gets the cancel button's visibility.
            CreateDialog(description, cancelButtonVisibility, cancelButtonVisibility, blockToolBar);
        }

        /// <summary>
        /// Erstellt einen Progress-Dialog mit möglicher Sichtbarkeit des Abbrechen-Buttons und der Progressbar
        /// </summary>
        /// <param name="description">Beschreibung des Dialogs</param>
        /// <param name="cancelButtonVisibility">Sichtbarkeit des Abbrechen-Buttons</param>
        /// <param name="progressBarVisibility">Sichtbarkeit der Progress-Bar</param>
        /// <param name="blockToolBar">ToolBar blockieren</param>
        public void CreateDialog(string description, Visibility cancelButtonVisibility = Visibility.Hidden, Visibility progressBarVisibility = Visibility.Visible, bool blockToolBar = false)
        {
            if (_dispatcher == null)
            {
                return;
            }

            if (!_dispatcher.CheckAccess())
            {
                _dispatcher.Invoke(() => CreateDialog(description, cancelButtonVisibility, progressBarVisibility, blockToolBar));
                return;
            }
            // altes Fenster schließen
            if (_progressDialog != null)
            {
                // The old dialog is closed, disposed and unsubscribed before it is replaced, so at
                // most one dialog is held.
                DestroyProgressDialog();
            }

            // Progressdialog neu anlegen und exemplarweise speichern
            _progressDialog = new ProgressDialog(blockToolBar, _localizationProvider)
            {
                Description = description,
                CancelButtonVisibility = cancelButtonVisibility,
                ProgressBarVisibility = progressBarVisibility,
                DisableCloseButton = true
            };
            // Forwards the dialog's Closed event, with the dialog as sender, to subscribers of
            // this class's Closed event.
            _progressDialog.Closed += EventHandlerForClosed;
        }
        /// <summary>
        /// zerstört den aktuellen Progress-Dialog
        /// </summary>
        public void DestroyProgressDialog()
        {
            if (_progressDialog == null)
            {
                return;
            }

            // With no dispatcher nothing is torn down. A dialog cannot exist in that case, since
            // creation needs the dispatcher.
            if (_dispatcher != null)
            {
                if (!_dispatcher.CheckAccess())
                {
                    _dispatcher.Invoke(() => DestroyProgressDialog());
                    return;
                }
                else
                {
                    // The handler is detached only after CloseCustomWindow, so a Closed event
                    // raised during that call still reaches subscribers.
                    _progressDialog.CloseCustomWindow();
                    _progressDialog.CancelProcedure = null;

                    _progressDialog.Closed -= EventHandlerForClosed;
                    _progressDialog.Dispose();
                    // Clearing the field makes later Destroy, Close and Show calls do nothing
                    // until a new dialog is created.
                    _progressDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispose interface implementieren
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // There is no finalizer here; this keeps a derived finalizer from running again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shows the dialog in the configured way
        /// </summary>
        public void Show()
        {
            if (_dispatcher != null)
            {
                if (!_dispatcher.CheckAccess())
                {
                    _dispatcher.Invoke(() => Show());
                    return;
                }

                // Does nothing if no dialog has been created or it has already been destroyed.
                _progressDialog?.CreateCustomWindow();
            }
        }

        /// <summary>
        /// Allows for this progress window to be disposed
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are harmless because of this flag.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The dialog is only torn down on the disposing path. The false path is
                    // reached only from a derived class, since none is called here.
                    DestroyProgressDialog();
                }

                // Set object to disposed
                _disposed = true;
            }
        }

        #endregion
        #region Methods
        private void EventHandlerForClosed(object sender, EventArgs e)
        {
            // Copying to a local keeps a subscriber that detaches between the null check and the
            // call from causing a null reference.
            EventHandler handler = Closed;
            handler?.Invoke(sender, e);
        }

        #endregion
    }
}

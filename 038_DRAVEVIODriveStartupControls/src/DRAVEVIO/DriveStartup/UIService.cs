/*
 * Wraps WinForms message boxes, file picking, a modal progress dialog and status text behind one
 * service bound to a shell's main form. Every dialog first asks the private check whether the main
 * form is present, visible and not disposed. If so, the box is owned by the main form and
 * marshalled onto its UI thread. If not, a temporary topmost ScalableForm owns the box. Status
 * text falls back to the splash screen until the shell has a form and status, and disposing
 * releases the shared progress dialog and drops the shell.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup
{
    public class UIService : IUIService, IDisposable
    {
        /// <summary>
        /// Shell whose MainForm owns dialogs and receives status text; set to null by Dispose.
        /// </summary>
        private IShell _shell;
        /// <summary>
        /// One progress dialog created with the service and reused by every RunWithProgress call
        /// and by ShowStatus while it is visible.
        /// </summary>
        private ProgressDialog _progressDialog;
        private bool _isDisposed;

        public UIService(IShell shell)
        {
            _shell = shell;
            _progressDialog = new ProgressDialog();
        }

        public virtual Control BaseControl
        {
            get { return _shell.MainForm; }
        }

        public virtual bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public virtual bool IsProgressVisible
        {
            // Null-checked because Dispose releases and nulls the dialog.
            get { return _progressDialog != null && _progressDialog.Visible; }
        }

        public virtual ScalableForm MainForm
        {
            get { return _shell.MainForm; }
        }


        /// <summary>
        /// Returns true only when the user presses OK, for example OK gives true and Cancel or
        /// closing the box gives false.
        /// </summary>
        public virtual bool Confirm(string message, string caption)
        {
            // When the main form is usable, control passes to the owner overload with that form,
            // which is non-null, so the two overloads never call each other in a loop.
            if (InvokeRequired())
                return Confirm(message, caption, _shell.MainForm);

            // A new topmost form keeps the box above other windows when no usable main form
            // exists, such as at startup.
            var owner = new ScalableForm {TopMost = true};

            try
            {
                var res = MessageBox.Show(owner, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                return res == DialogResult.OK;
            }
            finally
            {
                owner?.Dispose();
            }
        }

        /// <summary>
        /// A null owner falls back to the two-argument overload; otherwise the owner must implement
        /// ISynchronizeInvoke, as every Control does, or the cast in the helper throws.
        /// </summary>
        public virtual bool Confirm(string message, string caption, IWin32Window owner)
        {
            Func<IWin32Window, bool> a = x => MessageBox.Show(x, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK;
            return owner == null ? Confirm(message, caption) : InvokeRequired(a, owner);
        }


        public virtual bool ConfirmError(string message, string caption)
        {
            if (InvokeRequired())
                return ConfirmError(message, caption, _shell.MainForm);

            var owner = new ScalableForm {TopMost = true};

            try
            {
                var res = MessageBox.Show(owner, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand);
                return res == DialogResult.OK;
            }
            finally
            {
                owner?.Dispose();
            }
        }

        public virtual bool ConfirmError(string message, string caption, IWin32Window owner)
        {
            Func<IWin32Window, bool> a = x => MessageBox.Show(x, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) == DialogResult.OK;
            return owner == null ? ConfirmError(message, caption) : InvokeRequired(a, owner);
        }


        public virtual bool ConfirmWarning(string message, string caption)
        {
            if (InvokeRequired())
                return ConfirmWarning(message, caption, _shell.MainForm);

            var owner = new ScalableForm {TopMost = true};

            try
            {
                var res = MessageBox.Show(owner, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
                return res == DialogResult.OK;
            }
            finally
            {
                owner?.Dispose();
            }
        }

        public virtual bool ConfirmWarning(string message, string caption, IWin32Window owner)
        {
            Func<IWin32Window, bool> a = x => MessageBox.Show(x, message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK;
            return owner == null ? ConfirmWarning(message, caption) : InvokeRequired(a, owner);
        }

        /// <summary>
        /// Shows the given button set with a warning icon and compares the pressed button with
        /// accept. For example, with YesNo and the default accept of Yes, pressing Yes gives true
        /// and No gives false.
        /// </summary>
        public virtual bool ConfirmWarning(string message, string caption, MessageBoxButtons buttons, DialogResult accept = DialogResult.Yes)
        {
            Func<IWin32Window, bool> a = x => MessageBox.Show(x, message, caption, buttons, MessageBoxIcon.Warning) == accept;
            if (InvokeRequired())
                return InvokeRequired(a, _shell.MainForm);

            var owner = new ScalableForm {TopMost = true};

            try
            {
                return MessageBox.Show(owner, message, caption, buttons, MessageBoxIcon.Warning) == accept;
            }
            finally
            {
                owner?.Dispose();
            }
        }

        /// <summary>
        /// Shows the progress dialog modally while the action runs. Any exception the dialog
        /// recorded is then rethrown on the calling thread, so callers see the failure after the
        /// dialog has closed.
        /// </summary>
        public virtual void RunWithProgress(Action<ProgressNotyfier> action)
        {
            // Reapplies the dialog's text before each run because the same dialog instance is
            // reused.
            _progressDialog.InitializeComponentText();
            _progressDialog.Owner = _shell.MainForm;
            _progressDialog.ShowDialog(action);
            if (_progressDialog.ErrorOccured)
                throw _progressDialog.Error;
        }

        public virtual void RunWithProgress(Action action, INotifyProgress progressNotyfier)
        {
            _progressDialog.InitializeComponentText();
            _progressDialog.Owner = _shell.MainForm;
            _progressDialog.ShowDialog(action, progressNotyfier);
            if (_progressDialog.ErrorOccured)
                throw _progressDialog.Error;
        }

        /// <summary>
        /// Returns the chosen path, or null when the user cancels; mask uses the OpenFileDialog
        /// filter syntax, for example "Text|*.txt".
        /// </summary>
        public virtual string SelectFile(string mask)
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = mask;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.FileName;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the exception's Message is shown; the stack trace and inner exceptions are not.
        /// </summary>
        public virtual void ShowError(Exception ex, string caption)
        {
            ShowError(ex.Message, caption);
        }

        public virtual void ShowError(string msg)
        {
            // The caption is looked up through Translator, so it follows the current UI language.
            ShowError(msg, Translator.Translate("@UIMessageCaptionError"));
        }

        public virtual void ShowError(Exception ex)
        {
            ShowError(ex.Message);
        }

        /// <summary>
        /// With a usable main form the box is shown through the marshalling helper, which runs
        /// synchronously on the form's thread; otherwise a topmost temporary owner is created and
        /// disposed after the box closes.
        /// </summary>
        public virtual void ShowError(string msg, string caption)
        {
            if (InvokeRequired())
            {
                Action<IWin32Window> a = x => MessageBox.Show(x, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                InvokeRequired(a, _shell.MainForm);
            }
            else
            {
                using (var owner = new ScalableForm {TopMost = true})
                {
                    MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public virtual void ShowError(string msg, string caption, bool silent)
        {
            ShowError(msg, caption);
        }

        public virtual DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Func<IWin32Window, DialogResult> a = x => MessageBox.Show(message, caption, buttons, icon);
            if (InvokeRequired())
            {
                return InvokeRequired(a, _shell.MainForm);
            }
            else
            {
                using (var owner = new ScalableForm {TopMost = true})
                {
                    return MessageBox.Show(owner, message, caption, buttons, icon);
                }
            }
        }


        public virtual void ShowMessage(string msg, string caption)
        {
            if (InvokeRequired())
            {
                Action<IWin32Window> a = x => MessageBox.Show(x, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                InvokeRequired(a, _shell.MainForm);
            }
            else
            {
                using (var owner = new ScalableForm {TopMost = true})
                {
                    MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }


        public virtual void ShowMessage(string msg)
        {
            ShowMessage(msg, Translator.Translate("@UIMessageCaptionInfo"));
        }

        public virtual DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons)
        {
            Func<IWin32Window, DialogResult> a = x => MessageBox.Show(message, caption, buttons);
            if (InvokeRequired())
            {
                return InvokeRequired(a, _shell.MainForm);
            }
            else
            {
                using (var owner = new ScalableForm {TopMost = true})
                {
                    return MessageBox.Show(message, caption, buttons);
                }
            }
        }

        /// <summary>
        /// Chooses where status text goes, in this order: the splash screen when there is no shell
        /// or form, a re-post to the UI thread, the visible progress dialog, the splash screen when
        /// the shell has no status, and finally the shell's status.
        /// </summary>
        public virtual void ShowStatus(string msg)
        {
            if (_shell == null || _shell.MainForm == null)
            {
                DRAVEVIO.DriveStartup.Controls.SplashScreen.SetStatus(msg);
                return;
            }

            if (_shell.MainForm.InvokeRequired)
            {
                // BeginInvoke does not wait, so a call from a worker thread returns at once and
                // the text appears once the UI thread processes the re-posted call.
                _shell.MainForm.BeginInvoke(new Action(() => ShowStatus(msg)));
                return;
            }

            if (_progressDialog != null && _progressDialog.Visible)
            {
                _progressDialog.InitializeComponentText();
                _progressDialog.State = msg;
                return;
            }

            // A null Status is treated as the shell's status area not being ready yet, so the text
            // still reaches the user through the splash screen.
            if (_shell.Status == null)
            {
                DRAVEVIO.DriveStartup.Controls.SplashScreen.SetStatus(msg);
                return;
            }

            _shell.Status = msg;
        }

        public virtual void ShowWarning(string msg, string caption)
        {
            if (InvokeRequired())
            {
                Action<IWin32Window> a = x => MessageBox.Show(x, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                InvokeRequired(a, _shell.MainForm);
            }
            else
            {
                using (var owner = new ScalableForm {TopMost = true})
                {
                    MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        public virtual void ShowWarning(string msg)
        {
            ShowWarning(msg, Translator.Translate("@UIMessageCaptionWarning"));
        }

        /// <summary>
        /// Despite its name, this answers whether the main form can own a dialog: true only if the
        /// shell and its form exist and the form is visible and not disposed. Thread affinity is
        /// checked separately in the overloads below.
        /// </summary>
        private bool InvokeRequired()
        {
            if (_shell == null)
                return false;

            if (_shell.MainForm == null)
                return false;

            if (!_shell.MainForm.Visible)
                return false;

            return !_shell.MainForm.IsDisposed;
        }

        /// <summary>
        /// Runs the callback with c as its argument: directly when already on c's thread, otherwise
        /// through ISynchronizeInvoke.Invoke, which blocks until the UI thread returns the result.
        /// </summary>
        private TResult InvokeRequired<TResult>(Func<IWin32Window, TResult> a, IWin32Window c)
        {
            var i = (ISynchronizeInvoke)c;
            // Invoke returns object, so the result is cast back to TResult; for DialogResult this
            // unboxes the enum.
            return i.InvokeRequired ? (TResult)i.Invoke(a, new object[] {c}) : a(c);
        }

        private void InvokeRequired(Action<IWin32Window> a, IWin32Window c)
        {
            var i = (ISynchronizeInvoke)c;
            if (i.InvokeRequired)
                i.Invoke(a, new object[] {c});
            else
                a(c);
        }

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose releases anything; a call with disposing false leaves the
        /// fields and the _isDisposed flag unchanged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing)
            {
                // With the shell cleared, later dialog calls find no usable main form and fall
                // back to temporary owners, and ShowStatus writes to the splash screen.
                _shell = null;
                if (_progressDialog != null)
                {
                    _progressDialog.Dispose();
                    _progressDialog = null;
                }

                _isDisposed = true;
            }
        }
    }
}

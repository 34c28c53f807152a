/*
 * Declares the dialog operations: close, start a progress bar for a timeout in milliseconds, stop
 * it, and reset focus or the password.
 */
namespace Core.Radius.RadiusLogon.Views
{
    public interface IRadiusLogOnView
    {
        void Close();

        void StartProgressBar(int authenticationDataProcessTimeoutMs);

        void StopProgressBar();

        void ResetFocus();

        void ResetPassword();
    }
}

/*
 * Checks for an internet connection through NativeMethods.InternetGetConnectedState and shows a
 * wait cursor while it runs.
 */
namespace Core.Lib.OperatingSystem
{
    using System;
    using System.Windows.Forms;

    public class InternetConnectionValidator : IInternetConnectionValidator
    {
        public bool IsConnected()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                int connectionDescription;
                // connectionDescription is never read; only the returned boolean matters.
                bool isConnected = NativeMethods.InternetGetConnectedState(out connectionDescription, 0);

                Cursor.Current = Cursors.Default;

                return isConnected;
            }
            catch
            {
                // Any exception counts as connected.
                return true;
            }
        }
    }
}

/*
 * Holds the working data for an FSO work handler: the last diagnose event, two byte buffers and a
 * password kept in a SecureString. The password becomes a plain string only inside its property
 * accessors, and Dispose releases the SecureString, after which the property has no backing store.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace FirmwareManager.FSO
{

    internal class FsoWorkHandlerContext : IFsoWorkHandlerContext, IDisposable
    {
        private bool _disposed;
        private SecureString _password;

        public Core.Lib.BaseClass.FaultLogMessage LastDiagnoseEvent { get; set; }
        public byte[] ModuleFsoDynDatContent { get; set; }
        public byte[] PackageFsoDynContent { get; set; }

        /// <summary>
        /// usues the different security handling from https://stackoverflow.com/questions/818704/how-to-convert-securestring-to-system-string
        /// to improve security and prevent that we get the real string out of it.
        /// </summary>
        public string Password
        {
            get
            {
                var value = IntPtr.Zero;
                try
                {
                    // Copies the secure content into an unmanaged Unicode buffer; the finally
                    // block zeroes and frees that buffer even if building the managed string
                    // throws.
                    value = Marshal.SecureStringToGlobalAllocUnicode(_password);
                    return Marshal.PtrToStringUni(value);
                }
                finally
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(value);
                }
            }
            set
            {
                // Clearing first means a null or whitespace value leaves the password empty, so
                // the getter then returns an empty string.
                _password.Clear();
                if (string.IsNullOrWhiteSpace(value))
                {
                    return;
                }

                var chars = value.ToCharArray();
                for (var i = 0; i < chars.Length; i++)
                {
                    var cc = chars[i];
                    _password.AppendChar(cc);
                }
            }
        }

        /// <summary>
        /// Dispose function to dispose non needed objects
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This flag turns repeated Dispose calls into no-ops.
            if (!_disposed)
            {
                if (disposing)
                {
                    _password?.Dispose();
                    _password = null;
                }
                _disposed = true;
            }
        }

        public FsoWorkHandlerContext()
        {
            // Created here so the Password setter can clear and append from its first call.
            _password = new SecureString();
        }
    }


}

/*
 * Declares the Simple MAPI function MAPISendMail from MAPI32.DLL for platform invoke. A return
 * value of zero means success.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Policy;

namespace Core.Lib.Emailing
{
    static internal class NativeMethods
    {
        [DllImport("MAPI32.DLL")]
        internal static extern int MAPISendMail(
            IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);
    }
}

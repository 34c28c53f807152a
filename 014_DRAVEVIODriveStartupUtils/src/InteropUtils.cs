/*
 * Releases a COM object's wrapper repeatedly until its reference count drops to zero; false is
 * returned only when an exception escapes the loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Utils
{
    public static class InteropUtils
    {
        public static bool ReleaseCom(Object comObject)
        {
            bool result = true;
            try
            {
                if (comObject != null)
                {
                    if (comObject.GetType().IsCOMObject)
                    {
                        Int32 i = 0;
                        Int32 j = 0;
                        do
                        {
                            // Stops after 1001 passes so a count that never reaches zero cannot
                            // loop forever.
                            if (j > 1000) break;
                            try
                            {
                                i = Marshal.ReleaseComObject(comObject);
                            }
                            catch
                            {
                                // A failed release pauses 100 ms; the loop retries only if the
                                // last count was nonzero.
                                Thread.Sleep(100);
                            }
                            j++;
                        } while (i != 0);
                    }
                }
            }
            catch
            {
                result = false;
            }
            return result;
        }
    }
}

/*
 * Drains OPC COM string and GUID enumerators into managed lists, and wraps a pointer to an
 * unmanaged structure so a marshalled copy can be read and the unmanaged contents released later.
 * A StructAlloc instance is used by calling Init first, then reading Value, then calling Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Core.Modules.OpcServer.Helpers
{
    public static class EnumerationExtensionMethods
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IList<Guid> ToList(this OpcRcw.Comn.IOPCEnumGUID enumerator)
        {
            var list = new List<Guid>();

            int next;
            // Each Next call fetches at most ten GUIDs, and the loop keeps asking until a call
            // reports zero.
            var ids = new Guid[10];
            do
            {
                try
                {
                    enumerator.Next(ids.Length, ids, out next);
                    // Only the first next slots hold fresh data, so Take(next) drops stale entries
                    // left from an earlier, fuller batch.
                    list.AddRange(ids.Take(next));
                }
                catch
                {
                    // Any exception ends the enumeration and the entries gathered so far are still
                    // returned.
                    break;
                }
            } while (next > 0);

            return list;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IList<string> ToList(this OpcRcw.Da.IEnumString enumString)
        {
            var list = new List<string>();

            int next;
            var items = new string[10];
            do
            {
                try
                {
                    enumString.RemoteNext(items.Length, items, out next);
                    list.AddRange(items.Take(next));
                }
                catch
                {
                    break;
                }
            } while (next > 0);

            return list;
        }
    }

    public class StructAlloc<T> : IDisposable
    {
        public T Value;
        IntPtr ptr;
        public void Dispose()
        {
            // Frees the unmanaged sub-allocations referenced by the structure at ptr, so it relies
            // on Init having stored the pointer first.
            Marshal.DestroyStructure(this.ptr, typeof(T));
            Value = default(T);
            ptr = IntPtr.Zero;
        }

        public bool Init(IntPtr ptr)
        {
            // The pointer is stored before the conversion is attempted, so Dispose still targets
            // it even when Init returns false.
            this.ptr = ptr;
            try
            {
                Value = (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}

/*
 * Attribute that carries one integer column index, fixed by its constructor since the setter is
 * private.
 */
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{     
    public class ColumnIndexAttribute : Attribute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnIndexAttribute(int index)
        {
            ColumnIndex = index;
        }

        public int ColumnIndex { get; private set; }
    }
}

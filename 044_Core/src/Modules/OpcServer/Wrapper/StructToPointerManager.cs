using System;
using System.Runtime.InteropServices;

namespace Core.Modules.OpcServer.Wrapper
{
  /// <summary>
  /// This class manages copying of arrays of .NET structures into unmanaged memory
  /// and vice versa.  These methods are used for simplifying managed coding with
  /// the OPC class.
  /// </summary>
  internal class StructToPointerManager : IStructToPointerManager
  {
    /// <summary>
    /// Copies the contents of an array of unmanaged structures to a managed array.
    /// </summary>
    /// <param name="arrayPointer">Pointer to the start of an array of unmanaged structs.</param>
    /// <param name="count">The number of structures to copy.</param>
    /// <returns>The array containing copies of the unmanaged data.</returns>
    /// <note>The data is automatically clean from the unmanaged memory. </note>
    public T[] ReadArray<T>(IntPtr arrayPointer, int count) where T : struct
    {
      // A null pointer or zero count gives null, not an empty array, and nothing is freed.
      if ((arrayPointer == IntPtr.Zero) || (count == 0))
        return null;

      T[] theArray = new T[count];
      IntPtr elementPointer = arrayPointer;

      for (int i = 0; i < count; i++)
      {
        // Each element is copied out before DestroyStructure frees the memory it points to, so the
        // copy has to happen first.
        theArray[i] = (T)Marshal.PtrToStructure(elementPointer, typeof(T));
        Marshal.DestroyStructure(elementPointer, typeof(T));
        // Elements are taken as packed back to back at the marshalled size of T.
        elementPointer = (IntPtr) (((long)elementPointer) + Marshal.SizeOf(typeof(T)));
      }

      // The block must have come from the COM task allocator, as OPC server output does;
      // afterwards the caller's pointer refers to freed memory.
      Marshal.FreeCoTaskMem(arrayPointer);
      // Only the local copy of the pointer is cleared; the caller's variable still holds the old
      // address.
      arrayPointer = IntPtr.Zero;
      return theArray;
    }

    /// <summary>
    /// Copies the contents of a managed array to a block of unmanaged memory.
    /// </summary>
    /// <param name="array">The array of structures to copy.</param>
    /// <returns>The pointer to the unmanaged memory.</returns>
    /// <note>The caller is responsible for freeing the unmanaged memory.</note>
    public IntPtr WriteArray<T>(T[] array) where T : struct
    {
      // check for null parameter.
      if ((array == null) || (array.Length == 0))
        return IntPtr.Zero;

      // get the size of each structure.
      int size = Marshal.SizeOf(typeof(T));

      // allocate the unmanaged memory.
      IntPtr arrayPointer = Marshal.AllocHGlobal(array.Length * size);

      // write the first structure.
      IntPtr elementPointer = arrayPointer;

      // write each element in the input array.
      foreach (T element in array)
      {
        // fDeleteOld is false because freshly allocated memory holds no earlier structure to
        // release.
        Marshal.StructureToPtr(element, elementPointer, false);
        // The pointer steps by the marshalled size, matching how ReadArray walks a block.
        elementPointer = (IntPtr)(((long)elementPointer) + size);
      }
      // return the pointer.
      return arrayPointer;
    }
  }
}

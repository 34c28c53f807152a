using System;
using System.Linq;

namespace Core.Modules.OpcServer.Wrapper
{
	/// <summary>
	/// Copies arrays of structs to and from native memory for COM calls; the caller owns memory
	/// returned by WriteArray.
	/// </summary>
	public interface IStructToPointerManager
	{
		/// <summary>
		/// Writes an array of structs to memory and returns the pointer to memory.
		/// </summary>
		/// <typeparam name="T">A type of the input.</typeparam>
		/// <param name="array">The array.</param>
		/// <returns>An IntPtr to the first element of an array of structs.</returns>
		/// <exception cref="ApplicationException">An inner exception in a case of internal error.</exception>
		IntPtr WriteArray<T>(T[] array) where T : struct;
		
		/// <summary>
		/// Reads an array of structs from given memory.
		/// </summary>
		/// <typeparam name="T">A struct type.</typeparam>
		/// <param name="arrayPointer">The memory that contains an array of structs.</param>
		/// <param name="count">The number of structs to read.</param>
		/// <returns>The array of structs of type T.</returns>
		/// <exception cref="ApplicationException">An inner exception in a case of internal error.</exception>
		T[] ReadArray<T>(IntPtr arrayPointer, int count) where T : struct;
	}
}

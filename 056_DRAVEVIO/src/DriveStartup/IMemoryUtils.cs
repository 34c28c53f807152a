namespace DRAVEVIO.DriveStartup
{
   /// <summary>
	/// Interface for memory util.
	/// </summary>
	public interface IMemoryUtils
   {
		/// <summary>
		/// Gets up, if it is possible to allocate needed amount of memory.
		/// </summary>
		/// <param name="sizeInMegabytes">The size in megabytes.</param>
		/// <returns>
		///  <c>true</c> if memory is available, <c>false</c> otherwise.
		/// </returns>
		bool IsMemoryAvailable(int sizeInMegabytes);
	}
}

namespace DRAVEVIO.DS.DriveStartup.Core
{
    using DRAVEVIO.DriveStartup;
    using System;
    using System.Runtime;

    /// <summary>
    /// Provides memory functionalities such as exception save checks for available memory.
    /// </summary>
    public class MemoryUtils : IMemoryUtils
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryUtils"/> class.
        /// </summary>
        public MemoryUtils()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified <c>sizeInMegabytes</c> are available.
        /// This method will not throw.
        /// </summary>
        /// <param name="sizeInMegabytes">The size in megabytes.</param>
        /// <returns>
        ///   <c>true</c> if [is memory available] [the specified size in megabytes]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsMemoryAvailable(int sizeInMegabytes)
        {
            int sizeInMB;

            try
            {
                // A negative size is treated as its magnitude, so -100 probes for 100 MB.
                sizeInMB = Math.Abs(sizeInMegabytes);

                // Zero needs no reservation and is reported as available without probing.
                if (sizeInMB == 0)
                {
                    return true;
                }

                // The reservation is released immediately on dispose. It only tests whether the
                // size could be reserved at this moment and holds nothing afterwards.
                using (MemoryFailPoint memFail = new MemoryFailPoint(sizeInMB))
                {
                }

                // If an exception occours, the above method call will have thrown.
                return true;
            }
            catch (InsufficientMemoryException)
            {
                // If an insufficient memory exception occurs, we've indeed
                // found, that memory is expected to become low.
                return false;
            }
        }
        #endregion

    }
}

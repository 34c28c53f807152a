using System;
using System.Runtime.CompilerServices;


namespace Core.Modules.DriveNavigation
{
    /// <summary>
    /// The exception occurs when removing of the drive navigation item from
    /// navigation service was aborted.
    /// </summary>
    internal class AbortRemovingDriveNavigationItemException : Exception
    {
        #region Constructors

        /// <summary>
        /// The exception carries only its type, with no message or inner exception, so a handler
        /// can tell an aborted removal only by catching this type.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public AbortRemovingDriveNavigationItemException()
        {
        }

        #endregion
    } // AbortRemovingDriveNavigationItemException class
} // Core.Modules.DriveNavigation namespace

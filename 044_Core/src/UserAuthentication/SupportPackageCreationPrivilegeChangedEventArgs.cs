namespace Core.UserAuthentication
{
    using System;
    using System.Runtime.CompilerServices;
    using Core.Lib.Interface;

    /// <summary>
    /// Carries the drive and the new privilege value when the support package privilege flips. The
    /// drive may be null when no active drive service or no active drive was available, and the
    /// flag is then always false.
    /// </summary>
    public class SupportPackageCreationPrivilegeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupportPackageCreationPrivilegeChangedEventArgs" /> class.
        /// </summary>
        /// <param name="activeDrive">Active drive whose user authentication state has been changed.</param>
        /// <param name="isAllowedToCreateSupportPackage">Indicates if support package creation is allowed for the user.
        /// true: allowed; otherwise: false.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SupportPackageCreationPrivilegeChangedEventArgs(IUiDrive activeDrive, bool isAllowedToCreateSupportPackage)
        {
            // Stored as given, with no null check, so handlers must accept a null drive.
            ActiveDrive = activeDrive;
            IsAllowed = isAllowedToCreateSupportPackage;
        }

        /// <summary>
        /// Gets or sets the active drive whose user authentication state has been changed
        /// </summary>
        public IUiDrive ActiveDrive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether support package creation allowed or not
        /// </summary>
        public bool IsAllowed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
    }
}

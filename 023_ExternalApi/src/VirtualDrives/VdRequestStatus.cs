namespace ExternalApi.VirtualDrives
{
    /// <summary>
    /// Result of a virtual drive request. OK is 0. Disconnected is 1000, set apart from the request
    /// errors 1 to 7.
    /// </summary>
    public enum VdRequestStatus
    {
        /// <summary>
        /// The only success value. Every other value means the request did not succeed.
        /// </summary>
        OK = 0,

        /// <summary>
        /// General not OK status
        /// </summary>
        NotOK = 1,

        /// <summary>
        /// Requested drive already exists
        /// </summary>
        DriveExists = 2,

        /// <summary>
        /// Requested drive not found
        /// </summary>
        DriveNotFound = 3,

        /// <summary>
        /// Requested drive type does not exist
        /// </summary>
        DriveTypeInvalid = 4,

        /// <summary>
        /// Limited amount of spare drives reached
        /// </summary>
        DriveCntLimitExceeded = 5,

        /// <summary>
        /// The request parameters were invalid.
        /// </summary>
        DriveParamsInvalid = 6,

        /// <summary>
        /// Common exception in VD launcher
        /// </summary>
        Exception = 7,

        /// <summary>
        /// VD launcher disconnected with internal server
        /// </summary>
        Disconnected = 1000
    }
}

namespace Core.Lib.VirtualDrive
{
    /// <summary>
    /// The status value of the request.
    /// </summary>
    public enum VdRequestStatus
    {
        /// <summary>
        /// The request is performed successfully.
        /// </summary>
        OK,

        /// <summary>
        /// The request is not performed.
        /// </summary>
        NotOK,

        /// <summary>
        /// The requested instance already exists.
        /// </summary>
        DriveExists,

        /// <summary>
        /// The requested instance is not found.
        /// </summary>
        DriveNotFound,

        /// <summary>
        /// Invalid virtual drive type.
        /// </summary>
        DriveTypeInvalid,

        /// <summary>
        /// Network address limit is reached.
        /// </summary>
        DriveCntLimitExceeded,

        /// <summary>
        /// Invalid parameter constructor.
        /// </summary>
        DriveParamsInvalid,

        /// <summary>
        /// During requested operation occured an exception.
        /// </summary>
        Exception,

        /// <summary>
        /// Set apart from the request results so a lost launcher connection is never mistaken for a
        /// request outcome.
        /// </summary>
        Disconnected = 1000
    }
}

namespace Dravevio.NextGenAP.App
{
    public static class ApEngineHelper
    {
        /// <summary>
        /// Result codes returned by the AP engine; the numbers are fixed by the engine and must not
        /// be renumbered.
        /// </summary>
        public enum ApEngineErrorCodes
        {
            /// <summary>
            /// Ok
            /// </summary>
            OK = 0,
            /// <summary>
            /// Generic error
            /// </summary>
            Generic = 1,
            /// <summary>
            /// Initialization failed
            /// </summary>
            InitFailed = 2,
            /// <summary>
            /// File not found
            /// </summary>
            FileNotFound = 3,
            /// <summary>
            /// File load failed
            /// </summary>
            FileLoadFailed = 4,
            /// <summary>
            /// File save failed
            /// </summary>
            FileSaveFailed = 5,
            /// <summary>
            /// Invalid file ID
            /// </summary>
            FileIDInvalid = 6,
            /// <summary>
            /// Out of memory
            /// </summary>
            OutOfMemory = 7,
            /// <summary>
            /// Data item not found
            /// </summary>
            DataItemNotFound = 8,
            /// <summary>
            /// Execution ID not found
            /// </summary>
            ExecutionIDNotFound = 9,
            /// <summary>
            /// Unknown function block ID
            /// </summary>
            UnknownFunctionBlockID = 10,
            /// <summary>
            /// Unknown container type
            /// </summary>
            UnknownContainerType = 11,
            /// <summary>
            /// Invalid number of inputs
            /// </summary>
            InvalidNumInputs = 12,
            /// <summary>
            /// Invalid input type
            /// </summary>
            InvalidInputType = 13,
            /// <summary>
            /// Operation not implemented yet
            /// </summary>
            NotImplemented = 14,
            /// <summary>
            /// AP engine processing already ongoing
            /// </summary>
            Busy = 15,
            /// <summary>
            /// Invalid state
            /// </summary>
            InvalidState = 16,
            /// <summary>
            /// Program too large
            /// </summary>
            ProgramTooLarge = 17,
            /// <summary>
            /// Empty program
            /// </summary>
            EmptyProgram = 18,
            /// <summary>
            /// Drive has no AP program
            /// </summary>
            NoBlockData = 19,
            /// <summary>
            /// Add data item failed
            /// </summary>
            AddDataItemFailed = 20,
            /// <summary>
            /// Cyclic data item time level update failed
            /// </summary>
            TimelevelUpdateFailed = 21,
            /// <summary>
            /// Requesting drive access failed
            /// </summary>
            ReqDriveAccessFailed = 22,
            /// <summary>
            /// Releasing drive access failed
            /// </summary>
            RelDriveAccessFailed = 23,
            /// <summary>
            /// Parameter update failed
            /// </summary>
            ParamUpdateFailed = 24,
            /// <summary>
            /// Data transfer failed due to fatal error. Implies that transfers may be unreliable
            /// </summary>
            DataItemLinkFailed = 25,
            /// <summary>
            /// Pointer parameter connection failed
            /// </summary>
            PtrParamConnectFailed = 26,
            /// <summary>
            /// Pointer parameter NULL address
            /// </summary>
            PtrParamAddrNull = 27,
            /// <summary>
            /// Parameter not found
            /// </summary>
            ParameterNotFound = 28,
            /// <summary>
            /// Parameter type not allowed for this function block
            /// </summary>
            ParameterTypeNotAllowed = 29,
            /// <summary>
            /// Parameter write protected
            /// </summary>
            ParameterWriteProtected = 30,
            /// <summary>
            /// Requested operation not supported
            /// </summary>
            RequestNotSupported = 31,
            /// <summary>
            /// LANSARA mismatch
            /// </summary>
            LANSARAMismatch = 32,
            /// <summary>
            /// Passcode locked
            /// </summary>
            PasscodeMismatch = 33,
            /// <summary>
            /// Invalid version type
            /// </summary>
            InvalidVersionType = 34,
            /// <summary>
            /// Engine version mismatch
            /// </summary>
            EngineVerMismatch = 35,
            /// <summary>
            /// Block library version mismatch
            /// </summary>
            BlockLibVerMismatch = 36,
            /// <summary>
            /// Attempt to use NULL pointer
            /// </summary>
            NullPointer = 37,
            /// <summary>
            /// Template program
            /// </summary>
            TemplateProgram = 38,
            /// <summary>
            /// Parameter type mismatch
            /// </summary>
            ParameterTypeMismatch = 39,
            /// <summary>
            /// Editing locked
            /// </summary>
            EditingLocked = 40,
            /// <summary>
            /// AP disabled
            /// </summary>
            APDisabled = 41,
            /// <summary>
            /// Block limit exceeded
            /// </summary>
            BlockLimitExceeded = 42
        }
    }
}

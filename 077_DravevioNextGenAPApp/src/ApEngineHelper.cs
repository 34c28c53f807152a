/*
 * Gives names to the fixed integer codes 0 to 42 for engine error conditions, nested as an enum in
 * a static class that has no other members.
 */
using System.Windows;

namespace Dravevio.NextGenAP.App;

public static class ApEngineHelper
{
    /// <summary>
    /// Every value is set explicitly, so each name stays tied to its number even if entries are
    /// reordered; OK is 0 and every failure code is nonzero.
    /// </summary>
    public enum ApEngineErrorCodes
    {
        OK = 0,
        Generic = 1,
        InitFailed = 2,
        FileNotFound = 3,
        FileLoadFailed = 4,
        FileSaveFailed = 5,
        FileIDInvalid = 6,
        OutOfMemory = 7,
        DataItemNotFound = 8,
        ExecutionIDNotFound = 9,
        UnknownFunctionBlockID = 10,
        UnknownContainerType = 11,
        InvalidNumInputs = 12,
        InvalidInputType = 13,
        NotImplemented = 14,
        Busy = 15,
        InvalidState = 16,
        ProgramTooLarge = 17,
        EmptyProgram = 18,
        NoBlockData = 19,
        AddDataItemFailed = 20,
        TimelevelUpdateFailed = 21,
        ReqDriveAccessFailed = 22,
        RelDriveAccessFailed = 23,
        ParamUpdateFailed = 24,
        DataItemLinkFailed = 25,
        PtrParamConnectFailed = 26,
        PtrParamAddrNull = 27,

        ParameterNotFound = 28,

        ParameterTypeNotAllowed = 29,
        ParameterWriteProtected = 30,  // Read only parameter.
        RequestNotSupported = 31,
        LANSARAMismatch = 32,
        PasscodeMismatch = 33,
        InvalidVersionType = 34,
        EngineVerMismatch = 35,
        BlockLibVerMismatch = 36,
        NullPointer = 37,
        TemplateProgram = 38,

        ParameterTypeMismatch = 39,

        EditingLocked = 40,

        // Program logic is disabled
        APDisabled = 41,

        /// <summary>
        /// This is the highest code, so a new entry added after it without a value would take 43.
        /// </summary>
        BlockLimitExceeded = 42,
    }
}

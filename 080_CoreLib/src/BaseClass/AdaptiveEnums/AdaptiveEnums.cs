/*
 * Defines result codes for adaptive program management, one enum for each operation.
 */
namespace Core.Lib.BaseClass.AdaptiveEnums
{
    public enum RequestEditMode
    {
        /// <summary>
        /// Success is declared first in every enum here, so it is 0 and is also the default value
        /// of an unset field.
        /// </summary>
        Success,
        Fail,
        FailPasswordProtected
    }

    public enum EraseProgram
    {
        Success,
        Fail
    }

    public enum UnlockPassword
    {
        Success,
        FailProgramLocked,
        FailEditModeLocked
    }

    public enum RequestRunningMode
    {
        Success,
        Fail,
        ProgramCorrupted,
        ProgramIncompatible,
        FailParameterConfiguration
    }

    public enum EndEditMode
    {
        Success,
        Fail
    }
}

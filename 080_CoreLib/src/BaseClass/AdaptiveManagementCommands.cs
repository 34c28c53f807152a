/*
 * Numbers the adaptive management commands. No member has 9 or 11 to 19, so EndEditMode stands
 * alone at 20.
 */
namespace Core.Lib.BaseClass
{
    public enum AdaptiveManagementCommands
    {
        RequestEditMode = 0,
        RequestRunningMode = 1,
        EngineStatus = 2,
        UnlockPassword = 3,
        EraseProgram = 4,
        AmountMemoryAvailable = 5,
        NumberOfBlocksInProg = 6,
        GetLastError = 7,
        GetStateNumber = 8,
        GetNextExecutionID = 10,
        EndEditMode = 20
    }
}

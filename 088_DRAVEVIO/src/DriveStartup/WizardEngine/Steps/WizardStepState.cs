/*
 * Enumerates step states, mixing progress states with members named for opening and saving XML
 * files. Since New is first, default(WizardStepState) is New, not None.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public enum WizardStepState
    {
        New,
        Uncompleted,
        Completed,
        Error,
        DoneInFuture,
        NotVisited,
        Active,
        Applied,
        RequiresInput,
        Failed,
        None,
        OpenXmlFile,
        SaveXmlFile
    }
}

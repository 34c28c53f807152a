
/*
 * Enums for message windows: how the content is shown, the kind of dialog, and the state of each
 * task result.
 */
namespace Core.UserControls.MessageWindowServices
{
    public enum ContentDisplayMethod
    {
        TaskResults,
        BulletPoints,
        ScrollableMessage
    }

    public enum DialogType
    {
        GeneralInfo,
        CriticalInfo,
        Passed,
        Failed
    }

    public enum TaskResultState
    {
        None,
        Passed,
        Failed
    }
}

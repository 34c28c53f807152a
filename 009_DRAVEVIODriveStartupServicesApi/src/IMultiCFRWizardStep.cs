namespace DRAVEVIO.DriveStartup.Services.Api
{
    /// <summary>
    /// The summary step of a multi-drive common field report; the steps composer adds one where none stands.
    /// </summary>
    public interface IMultiCFRWizardStep
    {
    }
}

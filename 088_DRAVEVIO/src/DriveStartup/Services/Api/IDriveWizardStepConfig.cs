/*
 * Declares a step configuration contract that holds a settable BoardType string.
 */
namespace DRAVEVIO.DriveStartup.Services.Api
{
    public interface IDriveWizardStepConfig
    {
        string BoardType { get; set; }
    }
}

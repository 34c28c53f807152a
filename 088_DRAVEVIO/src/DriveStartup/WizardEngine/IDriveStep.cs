namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// A wizard step that works on one drive board; its title can follow the board type.
    /// </summary>
    public interface IDriveStep
    {
    }
}

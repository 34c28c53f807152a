/*
 * Declares attaching to a wizard context and detaching again.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IWizardConnectable
    {
        void Connect(IWizardContext context);

        void Disconnect();
    }
}

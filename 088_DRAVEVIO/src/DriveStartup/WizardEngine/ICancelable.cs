/*
 * Declares a write-only Cancel flag, so implementers take the request but expose no getter.
 */
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface ICancelable
    {
        bool Cancel { set; }
    }
}

/*
 * Declares lookups of a drive's FSO type and version strings, with ifLoggedIn defaulting to false.
 */
using Core.Lib.Interface;

namespace SafetySetting2.Providers
{
    public interface ISafetyModuleTypeAndSwVersionProvider
    {
        string GetFsoTypeForDrive(IUiDrive drive, IDriveParameterSource parameterSource, bool ifLoggedIn = false);

        string GetFsoVersionForDrive(IUiDrive drive, bool ifLoggedIn = false);
    }
}

using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    /// The values are not contiguous: 4 is skipped and Polish is 48. Never use this enum as an
    /// array index.
    /// </summary>
    public enum DriveLanguageEnum
    {
        NotSelected = 0,
        English = 1,
        Chinese = 2,
        Deutsch = 3,
        French = 5,
        Spanish = 6,
        Russian = 7,
        Polish = 48
    }
}

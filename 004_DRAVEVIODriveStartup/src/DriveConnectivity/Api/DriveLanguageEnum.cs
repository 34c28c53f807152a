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
        Polish = 48,
        EN = English,
        English_US = English,
        /// <summary>A language of the drive's own (customer) texts; right-to-left scripts are marked by RTL.</summary>
        RTL = 254,
        CUST = 255
    }
}

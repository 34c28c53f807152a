/*
 * Integer codes for this setting: 0 is Disabled, 1 is Version1.
 */
namespace SafetySetting2.Models
{
    public static class Ssm4VersionEnum
    {
        public const int Disabled = 0;

        public const int Version1 = 1;
    }
}

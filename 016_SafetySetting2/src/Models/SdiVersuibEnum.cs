/*
 * Integer constants for this setting: Disabled is 0, Version1 is 1.
 */
namespace SafetySetting2.Models
{
    public static class SdiVersuibEnum
    {
        public const int Disabled = 0;

        public const int Version1 = 1;
    }
}

/*
 * Wraps a single uint notification code and answers which known code it is through boolean
 * properties compared against fixed hex values. Because Code is settable, each check reflects the
 * current value.
 */
namespace Core.Lib.BaseClass
{
    public class DriveNotification
    {
        public DriveNotification(uint code)
        {
            Code = code;
        }

        public uint Code { get; set; }

        public const int IdRunDoneCode = 0xC6C0;
        public const int LanguageItemsChangedCode = 0xC6A3;
        public const int ParametersHaveChangedCode = 0xC6B3;
        public const int RadiusFeatureActiveStateChangeCode = 0xC6C4;
        public const int RadiusUserAuthenticationStateChangedCode = 0xC6C3;
        public const int UserLockStateChangedCode = 0xC6D1;

        /// <summary>
        /// Each check repeats its literal instead of using the matching constant above, so a change
        /// to a constant must also be made in its property.
        /// </summary>
        public bool IdRunDone => Code == 0xC6C0;

        public bool LanguageItemsChanged => Code == 0xC6A3;

        public bool ParametersHaveChanged => Code == 0xC6B3;

        public bool RadiusFeatureActiveStateChanged => 0xC6C4 == Code;

        public bool RadiusUserAuthenticationStateChanged => 0xC6C3 == Code;

        public bool UserLockStateChanged => Code == 0xC6D1;
    }
}

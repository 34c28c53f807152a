/*
 * Bit positions 0 through 15 in the user lock word, not masks; bit 7, for example, means mask 1 <<
 * 7 = 128.
 */
namespace Core.Utils
{
    /// <summary>
    ///     Enumeration of the UserLockBits parameter bits defined in FW.
    /// </summary>
    public enum UserLockBits : byte
    {
        DisableDRAVEVIOAcessLevels = 0,
        FreezeParameterLockState = 1,
        DisableFileDownload = 2,
        DisableFBWriteToHidden = 3,
        /// <summary>
        /// Undefined positions are kept so every bit has a name.
        /// </summary>
        UndefinedBit4 = 4,
        UndefinedBit5 = 5,
        ProtectAP = 6,
        DisablePanelBlueTooth = 7,
        UndefinedBit8 = 8,
        UndefinedBit9 = 9,
        UndefinedBit10 = 10,
        DisableOEMAccessLevel1 = 11,
        DisableOEMAccessLevel2 = 12,
        DisableOEMAccessLevel3 = 13,
        UndefinedBit14 = 14,
        UndefinedBit15 = 15,
    }
}

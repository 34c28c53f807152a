/*
 * Identifies the drive models the loader recognises; Unknown is 0, so a default value reads as
 * unrecognised.
 */
namespace Core.Lib.UnicosLoader.Models {
    public enum DeviceType {
        Unknown = 0,
        ACS880 = 1,
        PRO_33 = 2,
        ACS380 = 3,
        HES880 = 4,
        ACS580 = 5,
        ACH580 = 6,
        ACS530 = 7,
        ACS580MV = 8,
        ACS860 = 9,
        ACS_AP = 10,
        ACQ580 = 11
    }
}

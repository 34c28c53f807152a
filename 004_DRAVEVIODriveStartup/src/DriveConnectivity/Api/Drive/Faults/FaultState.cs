/*
 * Lists the states a fault logger entry can be in. Each member carries a localized display-name
 * key, and NotAcknowledged also has a plain Description.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    using System.ComponentModel;
    using System.Resources;

    /// <summary>
    /// State of the Fault in the Fault Logger.
    /// </summary>
    public enum FaultState
    {
        [ResourcesLib.Languages.LocalizedDisplayName("Global.Unknown")]
        Unknown = 0,

        [ResourcesLib.Languages.LocalizedDisplayName("Global.Reset")]
        Reset = 1,

        [ResourcesLib.Languages.LocalizedDisplayName("Global.Active")]
        Active = 2,

        [ResourcesLib.Languages.LocalizedDisplayName("Global.Inactive")]
        Inactive = 3,

        [ResourcesLib.Languages.LocalizedDisplayName("Global.Acknowledged")]
        Acknowledged = 4,

        /// <summary>
        /// The only state with a Description attribute, which gives readable spaced text to code
        /// that reads Description rather than the localized name.
        /// </summary>
        [ResourcesLib.Languages.LocalizedDisplayName("Global.NotAcknowledged")]
        [Description("Not Acknowledged")]
        NotAcknowledged = 5,

        [ResourcesLib.Languages.LocalizedDisplayName("Global.Free")]
        Free = 6
    }
}

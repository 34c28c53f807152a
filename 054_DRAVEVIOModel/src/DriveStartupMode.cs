using System.Xml.Serialization;

namespace DRAVEVIO.Model
{
    /// <summary>
    /// The startup mode of the drive
    /// </summary>
    public enum DriveStartupMode
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Production
        /// </summary>
        Production = 1,

        /// <summary>
        /// Commissioning
        /// </summary>
        Commissioning = 2,

        /// <summary>
        /// Common Field Report
        /// </summary>
        [XmlEnum("Commissioning", Name="CommonFieldReport")]
        CommonFieldReport = 3,

        /// <summary>
        /// Packages of the previous generation of the start-up wizard; they are no longer loaded.
        /// </summary>
        DS2 = 4,

        /// <summary>
        /// Safe: the definition the step designer tests a step with
        /// </summary>
        Safe = 5
    }
}

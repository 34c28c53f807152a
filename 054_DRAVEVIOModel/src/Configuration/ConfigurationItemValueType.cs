using System.Linq;

namespace DRAVEVIO.Model.Configuration
{
    /// <summary>
    /// The value type for the DriveConfigurationItem
    /// </summary>
    public enum ConfigurationItemValueType
    {
        /// <summary>
        /// Default is taken from the source file
        /// </summary>
        Default = 0,

        /// <summary>
        /// Floating point values are converuted to float
        /// </summary>
        FloatingPoint,

        /// <summary>
        /// Integer values are converted to integer
        /// </summary>
        Integer,

        /// <summary>
        /// Hexadecimal values are converted to string antry starting with 0x
        /// </summary>
        Hexadecimal,

        /// <summary>
        /// Binary16 values are converted to string antry starting with 0b and formatted to 16 bit by adding leading zeroes
        /// </summary>
        Binary16,

        /// <summary>
        /// Binary32 values are converted to string antry starting with 0b and formatted to 32 bit by adding leading zeroes
        /// </summary>
        Binary32
    }
}

using System.Xml.Serialization;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults
{
    /// <summary>
    /// Represents the code information object from the drive xml
    /// </summary>
    public class CodeInfo
    {
        // # Required

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public virtual string Description { get; set; }

        /// <summary>
        /// Gets or sets the code.
        /// </summary>
        /// <value>The code.</value>
        public virtual string Code { get; set; }

        // # Optional

        /// <summary>
        /// Gets or sets the format unit.
        /// </summary>
        /// <value>The format unit.</value>
        public virtual string FormatUnit { get; set; }

        #region Static

        /// <summary>
        /// Creates a new <see cref="CodeInfo"/> object.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <param name="description">The description.</param>
        /// <param name="formatUnit">The format unit.</param>
        /// <returns>A new <see cref="CodeInfo"/> object, or null when the code is empty.</returns>
        public static CodeInfo Create(string code, string description, string formatUnit)
        {
            // Whitespace-only or null codes yield null instead of an object, so callers must check
            // the result.
            if (string.IsNullOrWhiteSpace(code))
            {
                return null;
            }

            // Description and format unit are kept as given, including null, since only the code
            // is required.
            var ci = new CodeInfo()
            {
                Code = code,
                Description = description,
                FormatUnit = formatUnit
            };

            return ci;
        }

        #endregion Static
    }
}

using System.Globalization;
using DRAVEVIO.DriveStartup.Services.Api;

namespace DRAVEVIO.DriveStartup.Services
{
    /// <summary>
    /// Default implementation for <see cref="IApplicationLanguage"/>.
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Services.Api.IApplicationLanguage" />
    public class ApplicationLanguage
        : IApplicationLanguage
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLanguage"/> class.
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="isApplicationDefault">if set to <c>true</c> [is application default].</param>
        public ApplicationLanguage(CultureInfo cultureInfo, bool isApplicationDefault)
        {
            // Name and DisplayName come from the culture, so cultureInfo must not be null.
            CultureInfo = cultureInfo;
            // Name is the culture code, for example "de-DE".
            Name = cultureInfo.Name;
            // NativeName gives the language in its own script, for example "Deutsch (Deutschland)"
            // for de-DE.
            DisplayName = cultureInfo.NativeName;
            IsApplicationDefault = isApplicationDefault;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLanguage"/> class.
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="isApplicationDefault">if set to <c>true</c> [is application default].</param>
        public ApplicationLanguage(CultureInfo cultureInfo, string name, string displayName, bool isApplicationDefault)
        {
            // Name and DisplayName are taken as given and are not checked against the culture, so
            // they may differ from its own name.
            CultureInfo = cultureInfo;
            Name = name;
            DisplayName = displayName;
            IsApplicationDefault = isApplicationDefault;
        }
        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the culture information.
        /// </summary>
        /// <value>
        /// The culture information.
        /// </value>
        public CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is application default.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is application default; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplicationDefault { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }
        #endregion
    }
}

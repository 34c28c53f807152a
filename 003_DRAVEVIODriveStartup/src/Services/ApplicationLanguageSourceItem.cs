namespace DRAVEVIO.DriveStartup.Services
{
    using System.ComponentModel;
    using System.Globalization;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Services.Api;

    /// <summary>
    /// Class ApplicationLanguageSourceItem.
    /// </summary>
    public class ApplicationLanguageSourceItem : IApplicationLanguageSourceItem
    {
        /// <summary>
        /// The application language
        /// </summary>
        protected ApplicationLanguage applicationLanguage;

        /// <summary>
        /// The text of the application language taken when the item was created
        /// </summary>
        private readonly string applicationLanguageText;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLanguageSourceItem"/> class.
        /// </summary>
        /// <param name="applicationLanguage">The application language.</param>
        public ApplicationLanguageSourceItem(IApplicationLanguage applicationLanguage) : this()
        {
            // The cast requires the concrete ApplicationLanguage type, so any other
            // IApplicationLanguage implementation throws an InvalidCastException here. A null
            // argument passes the cast but fails on the next line. Every property getter and
            // setter reads or writes through this field, so edits made through this item go to
            // this wrapped language.
            this.applicationLanguage = (ApplicationLanguage)applicationLanguage;
            // The text is taken once, at construction. Later changes made through the setters,
            // such as DisplayName or Name, do not update it, so it keeps the language's text as it
            // was when the item was created. A null language throws a NullReferenceException at
            // this call.
            this.applicationLanguageText = applicationLanguage.ToString();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLanguageSourceItem"/> class.
        /// </summary>
        protected ApplicationLanguageSourceItem()
        {
        }

        /// <summary>
        /// Gets the application language.
        /// </summary>
        /// <value>The application language.</value>
        public IApplicationLanguage ApplicationLanguage { get => this.applicationLanguage; }

        /// <summary>
        /// Gets or sets the culture information.
        /// </summary>
        /// <value>The culture information.</value>
        [LocalizedDisplayName("Language.CultureInfo")]
        public virtual CultureInfo CultureInfo { get => this.applicationLanguage.CultureInfo; set => this.applicationLanguage.CultureInfo = value; }
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        [LocalizedDisplayName("Global.DisplayName")]
        public virtual string DisplayName { get => this.applicationLanguage.DisplayName; set => this.applicationLanguage.DisplayName = value; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is the default drive system language.
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        [LocalizedDisplayName("SourceItem.IsDriveDefault")]
        public virtual bool IsApplicationDefault { get => this.applicationLanguage.IsApplicationDefault; set => this.applicationLanguage.IsApplicationDefault = value; }
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name { get => this.applicationLanguage.Name; set => this.applicationLanguage.Name = value; }
    }
}

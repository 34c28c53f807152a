using System.ComponentModel;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    /// <summary>
    /// Drive language source Item of data<see cref="IDriveLanguageSourceItem"/>
    /// </summary>
    public class DriveLanguageSourceItem : IDriveLanguageSourceItem
    {
        /// <summary>
        /// DriveLanguage<see cref="IDriveLanguage"/>
        /// </summary>
        protected DriveLanguage driveLanguage;
        private readonly string stringValue;

        /// <summary>
        /// Constructor of DriveLanguageSourceItem
        /// </summary>
        /// <param name="driveLanguage">driveLanguage<see cref="IDriveLanguage"/></param>
        public DriveLanguageSourceItem(IDriveLanguage driveLanguage)
        {
            // The cast requires the concrete DriveLanguage type. Any other IDriveLanguage
            // implementation throws InvalidCastException here. A null argument passes the cast but
            // fails on ToString in the next line.
            this.driveLanguage = (DriveLanguage)driveLanguage;
            stringValue = driveLanguage.ToString();
        }

        /// <summary>
        /// Constructor for derived classes
        /// </summary>
        protected DriveLanguageSourceItem()
        {
        }

        /// <summary>
        /// Get DriveLanguage<see cref="IDriveLanguage"/>
        /// </summary>
        public virtual IDriveLanguage DriveLanguage => driveLanguage;

        /// <summary>
        /// Get/Set DriveLanguage.Name
        /// </summary>
        public virtual string Name
        {
            // All accessors read and write the wrapped DriveLanguage instance, so an edit made
            // through this item is seen by every holder of that instance. Items built with the
            // protected constructor have a null driveLanguage until a derived class assigns it,
            // and each accessor throws NullReferenceException before then.
            get => driveLanguage.Name;
            set => driveLanguage.Name = value;
        }

        /// <summary>
        /// Get/Set DriveLanguage.DisplayName
        /// </summary>
        [DisplayName("Display Name")]
        public virtual string DisplayName
        {
            get => driveLanguage.DisplayName;
            set => driveLanguage.DisplayName = value;
        }

        /// <summary>
        /// Get/Set DriveLanguage.IsDriveDefault
        /// </summary>
        [DisplayName("Is Drive Default")]
        public virtual bool IsDriveDefault
        {
            get => driveLanguage.IsDriveDefault;
            set => driveLanguage.IsDriveDefault = value;
        }
        /// <summary>
        /// Get/Set DriveLanguage.DriveLanguageEnum
        /// </summary>
        [DisplayName("Drive Language Enum")]
        public virtual DriveLanguageEnum DriveLanguageEnum
        {
            get => driveLanguage.DriveLanguageEnum;
            set => driveLanguage.DriveLanguageEnum = value;
        }
        /// <summary>
        /// Get/Set DriveLanguage.LanguageId
        /// </summary>
        [DisplayName("Language Id")]
        public virtual string LanguageId
        {
            get => driveLanguage.LanguageId;
            set => driveLanguage.LanguageId = value;
        }
    }
}

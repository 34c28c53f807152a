namespace DRAVEVIO.DriveStartup.Controls
{
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    
    
    /// <summary>
    /// The Drive Language Combo Box Item
    /// </summary>
    public class DriveLanguageComboBoxItem
    {
        
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public virtual string DisplayName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Gets the drive language source item.
        /// </summary>
        /// <value>
        /// The drive language source item.
        /// </value>
        public virtual IDriveLanguageSourceItem DriveLanguageSourceItem
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Gets the drive language.
        /// </summary>
        /// <value>
        /// The drive language.
        /// </value>
        public virtual IDriveLanguage DriveLangauge
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Gets the drive language enum.
        /// </summary>
        /// <value>
        /// The drive language enum.
        /// </value>
        public virtual DriveLanguageEnum DriveLanguageEnum
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is drive default.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is drive default; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsDriveDefault
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private set;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DriveLanguageComboBoxItem" /> class.
        /// </summary>
        /// <param name="driveLanguageSourceItem">The drive language source item.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DriveLanguageComboBoxItem(IDriveLanguageSourceItem driveLanguageSourceItem)
        {
            // Keeps the source item so callers can reach members not copied below.
            DriveLanguageSourceItem = driveLanguageSourceItem;
            // Values are copied once here, so later changes on the source item are not reflected
            // in this item.
            Name = driveLanguageSourceItem.Name;
            DisplayName = driveLanguageSourceItem.DisplayName;
            // The cast throws InvalidCastException if the source's language does not implement
            // IDriveLanguage.
            DriveLangauge = driveLanguageSourceItem.DriveLanguage;
            DriveLanguageEnum = driveLanguageSourceItem.DriveLanguageEnum;
            // The combo box reads the source item's flag, not this copy, when choosing its
            // default.
            this.IsDriveDefault = driveLanguageSourceItem.IsDriveDefault;
        }
        
        /// <summary>
        /// Gets a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The combo box shows items through ToString, so this is the text the user sees; a
            // null display name shows as empty.
            string toStringValue = this.DisplayName;
            return toStringValue;
        }
    }
}

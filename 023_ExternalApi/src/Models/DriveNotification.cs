namespace ExternalApi.Models
{
    /// <summary>
    /// Immutable copy of a host notification, so add-ons see the flags without a reference to
    /// Core.Lib types.
    /// </summary>
    public class DriveNotification
    {
#pragma warning disable 1591
        public DriveNotification(bool idRunDone, bool languageItemsChanged, bool parametersHaveChanged, bool userLockStateChanged)
        {
            this.IdRunDone = idRunDone;
            this.LanguageItemsChanged = languageItemsChanged;
            this.ParametersHaveChanged = parametersHaveChanged;
            this.UserLockStateChanged = userLockStateChanged;
        }
#pragma warning restore 1591
        /// <value>
        /// Set to <code>true</code> when a run, for an CSV file, is done in the Weight Drive Client.
        /// Then the current ID does not exist any more in that file.
        /// </value>
        public bool IdRunDone { get; }

        /// <value>
        /// Set to <code>true</code> when a translation changes.
        /// </value>
        public bool LanguageItemsChanged { get; }

        /// <value>
        /// Set to <code>true</code> when a parameter is changed.
        /// </value>
        public bool ParametersHaveChanged { get; }

        /// <value>
        /// Set to <code>true</code> when the user locked state changes.
        /// </value>
        public bool UserLockStateChanged { get; }

        /// <summary>
        /// A null host notification maps to null rather than to an instance with every flag false.
        /// </summary>
        public static explicit operator DriveNotification(Core.Lib.BaseClass.DriveNotification notification)
        {
            if (notification == null) return null;
            // The four flags are copied in constructor order; reordering the arguments would
            // silently swap meanings because all are bool.
            return new DriveNotification(
                notification.IdRunDone,
                notification.LanguageItemsChanged,
                notification.ParametersHaveChanged,
                notification.UserLockStateChanged);
        }
    }
}

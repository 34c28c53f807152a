using System;

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    /// <summary>
    /// The name can be changed after publishing, since every subscriber shares the same instance.
    /// </summary>
    public class ViewHideRequestEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the name of the view for which the hide request is intended for.
        /// </summary>
        public virtual string ViewContentName { get; set; }
    }
}

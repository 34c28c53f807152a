namespace DRAVEVIO.DriveStartup.Controls.Api.Common
{
    /// <summary>
    /// Provides functionality for initialization texts in components

    /// </summary>
    public interface IComponentTextInitialization
    {
        /// <summary>
        /// Initializes component texts and labels.
        /// </summary>
        void InitializeComponentText();
    }
}

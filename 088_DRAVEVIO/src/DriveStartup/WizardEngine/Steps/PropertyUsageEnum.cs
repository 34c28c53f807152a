namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    /// <summary>
    /// Used to configure the usage of the properties on the designer.
    /// </summary>
    public enum PropertyUsageEnum
    {
        /// <summary>
        /// Property input control is not visible on the designer.
        /// </summary>
        None,
        /// <summary>
        /// Property input control is visible and may not be filled if needed.
        /// </summary>
        Optional,
        /// <summary>
        /// Property input control is visible but cannot be filled.
        /// </summary>
        Prohibited,
        /// <summary>
        /// Property input control is visible and must be filled.
        /// </summary>
        Required,
    }
}

namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    using System;

    /// <summary>
    /// An attribute class to attach <see cref="DynamicPropertyDescriptor"/> to properties of type <see cref="DynamicProperty"/>.
    /// </summary>
    public class DynamicPropertyAttribute : Attribute
    {
        /// <summary>
        /// The instance
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        public static readonly DynamicPropertyAttribute Instance = new DynamicPropertyAttribute();
    }
}

namespace DRAVEVIO.DriveStartup.WizardEngine.Events
{
    /// <summary>
    /// Does not derive from EventArgs, unlike the hide request arguments.
    /// </summary>
    public class ShowViewEventArgs
    {
        /// <summary>
        /// Gets or sets the name of the view to be displayed.
        /// </summary>
        public virtual string ViewName { get; set; }
    }
}

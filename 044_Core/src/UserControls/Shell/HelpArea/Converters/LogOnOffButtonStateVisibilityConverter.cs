namespace Core.UserControls.Shell.HelpArea.Converters
{
    /// <summary>
    /// This class will convert the LogOnOffButtonState to a visibility
    /// </summary>
    public class LogOnOffButtonStateVisibilityConverter : EnumToVisibilityConverter<LogOnOffButtonState>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LogOnOffButtonStateVisibilityConverter() : base(true, false)
        {
            /* Nothing to do here */
        }
    }
}

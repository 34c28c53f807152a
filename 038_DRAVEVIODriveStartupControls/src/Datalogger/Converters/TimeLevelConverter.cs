namespace DRAVEVIO.DriveStartup.Controls.Datalogger.Converters
{
    using System.ComponentModel;
    using System.Globalization;

    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;

    using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;

    /// <summary>
    /// A converter for time level numbers <seealso cref="UInt32Converter"/>
    /// </summary>
    public class TimeLevelConverter : UInt32Converter
    {
        #region Methods

        /// <summary>
        /// Converts to.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>string value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // The same converter can be attached to properties of other objects, so a
            // non-view-model instance falls through to the plain number display.
            var view = context?.Instance as TriggerSettingsViewModel;
            int? levelCount = view?.Properties?.AvailableTimeLevels?.Count;
            // An empty or unreachable list of time levels gives zero here, which leaves the raw
            // number shown, not a level.
            if (levelCount.GetValueOrDefault() != 0 && value is uint)
            {
                uint timeLevel = (uint)value;
                // An index past the end, for example 5 with three levels, shows the first level.
                if (timeLevel >= view.Properties.AvailableTimeLevels.Count)
                {
                    timeLevel = 0;
                }

                return view.Properties.AvailableTimeLevels[(int)timeLevel].ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}

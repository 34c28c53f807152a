using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using System.ComponentModel;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.Controls.DataLogger.Converters
{
    /// <summary>
    /// Converter for all ParameterDescriptor values of ParameterDescriptor type
    /// </summary>
    /// <remarks>
    /// Note that this converter it is not thread safe and it is more a workaround than a clean solution.
    /// But it fixes the issue.
    /// For a clean solution that fits the Thread Safety requirements you would need to rework the whole <see cref="ParameterDescriptor"/> building process
    /// in a way that doesn't use a Set like method or stores previous values but something that constructs the value at once in a thread safe way.
    /// </remarks>
    public class SignalDefinitionConverter : StringConverter
    {
        /// <summary>
        /// Empty or unparsable text does not throw; it returns the property's current value, so the
        /// grid keeps the old value.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string val = value == null ? null : value.ToString();

            if (string.IsNullOrEmpty(val))
            {
                if (context == null || context.PropertyDescriptor == null)
                    return null;

                // GetValue is called with the instance being edited, so the property's current
                // value is returned.
                return context.PropertyDescriptor.GetValue(context.Instance);
            }

            ParameterSignalDefinition result;
            // Only the parsed signal's Value is returned, not the ParameterSignalDefinition
            // itself.
            if (ParameterSignalDefinition.TryParse(val, out result))
                return result.Value;

            // Same fallback as for empty input: without a context or descriptor the result is null
            // instead of the old value.
            if (context == null || context.PropertyDescriptor == null)
                return null;

            return context.PropertyDescriptor.GetValue(context.Instance);
        }
    }
}

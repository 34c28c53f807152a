/*
 * Wraps decoder and encoder calls that convert between raw drive parameter values and
 * FormattedValue objects, each holding a display unit, a display string and the raw value.
 * DisplayUnitFactory builds the unit either from a canonical type plus format code or, when
 * attributes are empty, from the raw value itself. Decode and encode failures are logged with the
 * call's arguments and rethrown.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Extensions;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    public class DisplayFormatValueConverter : IDisplayFormatValueConverter
    {
        private readonly DisplayUnitFactory _displayUnitFactory;
        private readonly IDSLoggerManager _loggerManager;
        public DisplayFormatValueConverter(DisplayUnitFactory displayUnitFactory, IDSLoggerManager loggerManager)
        {
            this._displayUnitFactory = displayUnitFactory;
            this._loggerManager = loggerManager;
        }

        public FormattedValue Decode(IDisplayFormatDecoder displayFormatDecoder, int displayFormatValue, Type canonicalType, object rawValue, Core.Lib.Interface.IDataItem dataItem)
        {
            // These checks run before the try block, so argument errors are thrown without being
            // logged.
            if (displayFormatDecoder == null)
            {
                throw new ArgumentNullException("displayFormatDecoder");
            }
            if (canonicalType == null)
            {
                throw new ArgumentNullException("canonicalType");
            }

            try
            {
                DisplayUnit displayUnit = this._displayUnitFactory.Create(canonicalType, displayFormatValue);
                // The description is stored on the unit before decoding, so the unit passed to the
                // decoder and kept in the result already carries it.
                displayUnit.DisplayFormatDescription = displayFormatDecoder.GetDisplayFormatDescription(displayUnit);
                string displayValue = string.Empty;
                // A null raw value still yields a FormattedValue with a unit and description, but
                // with an empty display string.
                if (rawValue != null)
                {
                    displayValue = displayFormatDecoder.Decode(displayUnit, rawValue);
                }

                var decodedValue = new FormattedValue(displayUnit, displayValue, rawValue);
                decodedValue.DataItem = dataItem;
                return decodedValue;
            }
            catch (Exception exception)
            {
                this._loggerManager.LogError(exception, Extensions.LogExtension.Formatter.ArgumentsProjection(displayFormatDecoder, displayFormatValue, canonicalType, rawValue));
                // A bare throw hands the original exception and stack trace to the caller after
                // logging.
                throw;
            }
        }

        public FormattedValue Decode(IDisplayFormatDecoder displayFormatDecoder, DriveParameterAttributes attributes, object rawValue, Core.Lib.Interface.IDataItem dataItem)
        {
            if (displayFormatDecoder == null)
            {
                throw new ArgumentNullException("displayFormatDecoder");
            }
            if (attributes == null)
            {
                throw new ArgumentNullException("attributes");
            }
            // Empty attributes give no canonical type or format code, so the unit is built from
            // the raw value and the single-argument Decode is used. A null raw value here returns
            // the predefined FormattedValue.Double.
            if (attributes == DriveParameterAttributes.Empty)
            {
                if (rawValue == null)
                {
                    return FormattedValue.Double;
                }

                FormattedValue formattedValue = new FormattedValue(this._displayUnitFactory.Create(rawValue), displayFormatDecoder.Decode(rawValue), rawValue);
                formattedValue.DataItem = dataItem;
                return formattedValue;
            }

            // Otherwise the attributes supply the format code and canonical type, and the overload
            // above does the checks, decoding and logging.
            return this.Decode(displayFormatDecoder, attributes.DisplayFormatValue, attributes.CanonicalType, rawValue, dataItem);
        }

        public object Encode(IDisplayFormatEncoder displayFormatEncoder, FormattedValue value)
        {
            if (displayFormatEncoder == null)
            {
                throw new ArgumentNullException("displayFormatEncoder");
            }
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            try
            {
                // Encoding is driven by the DisplayUnit saved when the value was decoded, together
                // with its Value.
                return displayFormatEncoder.Encode(value.DisplayUnit, value.Value);
            }
            catch (Exception ex)
            {
                this._loggerManager.LogError(ex, Extensions.LogExtension.Formatter.ArgumentsProjection(displayFormatEncoder, value));
                throw;
            }
        }
    }
}

using System;
using Core.Lib.Interface;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat
{
    /// <summary>
    /// Represent converter between the FormattedValue and the new value formatted with specified formatter.
    /// </summary>
    public interface IDisplayFormatValueConverter
    {
        /// <summary>
        /// Converts the value in version appropriate to display format to the value appropriate with data type.
        /// </summary>
        /// <param name="displayFormatDecoder">SimpleFormat, DecimalFormat, AddressFormat or ExtendedAddressFormat specification</param>
        /// <param name="displayFormat">Type of the display format used in format for display.</param>
        /// <param name="canonicalType">Canonical type of the value. This is the type in which the value is stored in the drive.</param>
        /// <param name="value">The value in the canonical type form provided. Note that this value is not validated against the canonical type.</param>
        /// <param name="dataItem">Data item model reference, use it for reference in parameter max/min conditions etc.</param>
        /// <returns>Formatted value</returns>
        FormattedValue Decode(IDisplayFormatDecoder displayFormatDecoder, int displayFormat, Type canonicalType, object value, IDataItem dataItem);

        /// <summary>
        /// Converts the value in version appropriate to display format to the value appropriate with data type.
        /// </summary>
        /// <param name="displayFormatDecoder">SimpleFormat, DecimalFormat, AddressFormat or ExtendedAddressFormat specification</param>
        /// <param name="typeAndFormat">Type of value and Type of the display format used in format for display (DriveParameterAttributes object).</param>
        /// <param name="value">The value in the canonical type form provided. Note that this value is not validated against the canonical type.</param>
        /// <param name="dataItem">Data item model reference, use it for reference in parameter max/min conditions etc.</param>
        /// <returns>Formatted data.</returns>
        FormattedValue Decode(IDisplayFormatDecoder displayFormatDecoder, DriveParameterAttributes typeAndFormat, object value, IDataItem dataItem);

        /// <summary>
        /// This is the reverse of Decode. It turns a FormattedValue back into the object form using
        /// the encoder passed in.
        /// </summary>
        object Encode(IDisplayFormatEncoder displayFormatEncoder, FormattedValue value);
    }
}

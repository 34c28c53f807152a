/*
 * Turns parameter values into strings for storage or display, with special handling for
 * integer-typed items: one path may hex-format the current value, and the other normalises a raw
 * entry by parsing it as an int.
 */
namespace DRAVEVIO.DriveStartup.Services
{
  using System.ComponentModel;

  using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
  using DRAVEVIO.DriveStartup.Core.Api.Parameters;
  using DRAVEVIO.Model.Configuration;

  using global::Core.Lib.Converters;

  public static class ParameterConverter
  {
    public static string FormatValueToParameterFormat(FormattedValue value, ParameterValue currentValue)
    {
      // Only the display format is read from value; every branch returns text built from
      // currentValue.Value, which must hold a string.
      switch (currentValue.ValueType)
      {
        case ConfigurationItemValueType.Integer:
          if (value.DisplayUnit.DisplayFormat == DisplayFormatEnum.Hex)
          {
            return HexConverter.ToHex((string)currentValue.Value);
          }

          if (value.DisplayUnit.DisplayFormat == DisplayFormatEnum.Hex8Mask)
          {
            return HexConverter.ToHex((string)currentValue.Value);
          }
          return (string)currentValue.Value;
        default:
          return (string)currentValue.Value;
      }
    }

    public static string ValueToConfigItemFormat(FormattedValue value, ConfigurationItemValueType valueType)
    {
      int outResult = 0;

      switch (valueType)
      {
        case ConfigurationItemValueType.Integer:
          if (value == null || value.RawValue == null)
          {
            return string.Empty;
          }

          // An entry that is not a whole number, or that lies outside the int range, yields an
          // empty string; a parsed one is re-rendered, so "+007" becomes "7".
          if (!int.TryParse(value.RawValue.ToString(), out outResult))
          {
            return string.Empty;
          }

          break;
        default:
          return value == null ? string.Empty : TypeDescriptor.GetConverter(value.Value).ConvertToInvariantString(value.Value);
      }

      return outResult.ToString();
    }
  }
}

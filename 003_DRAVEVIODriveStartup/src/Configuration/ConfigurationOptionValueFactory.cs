/*
 * Builds ConfigurationOptionValue objects from name and value text; the two shorter CreateItem
 * overloads pass an empty related-items array and an empty value meaning to the full overload.
 * That overload normalizes the value, then keys the item by a parsed ParameterAddress's unified
 * form, or by the trimmed name when parsing fails.
 */
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using Core.Lib.Extensions;
using StringUtils = nameddecrypt.StringUtils;

namespace DRAVEVIO.DriveStartup.Configuration
{
	public class ConfigurationOptionValueFactory
	{
		public static ConfigurationOptionValue CreateItem(string name, string value)
		{
			return CreateItem(name, value, new ConfigurationOptionValue[0]);
		}

		public static ConfigurationOptionValue CreateItem(string name, string value, IEnumerable<ConfigurationOptionValue> relatedItems)
		{
			return CreateItem(name, value, string.Empty, relatedItems);
		}

		public static ConfigurationOptionValue CreateItem(string name, string value, string valueMeaning, IEnumerable<ConfigurationOptionValue> relatedItems)
		{
			// With this prefix, the characters after the first are read as hexadecimal, so a
			// suffix "1F" becomes "31"; unparsable text is kept unchanged.
			if (value.StartsWith(StringUtils.Get(9644)))
			{
				if (int.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int result))
				{
					value = result.ToString();
				}
			}
			else if (value.IsNumber())
			{
				value = value.Replace(',', '.');
			}

			ConfigurationOptionValue configurationOptionValue;
			ParameterAddress address = default(ParameterAddress);
			if (ParameterAddress.TryParse(name, out address))
			{
				configurationOptionValue = new ConfigurationOptionValue(address.UnifiedForm, value, relatedItems);
			}
			else
			{
				configurationOptionValue = new ConfigurationOptionValue(name.Trim(), value, relatedItems);
			}


			configurationOptionValue.ValueMeaning = valueMeaning;
			return configurationOptionValue;
		}
	}
}

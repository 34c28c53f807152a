/*
 * Maps a custom display format name to a CustomDisplayFormatType using a fixed static table. Null,
 * empty or unlisted names fall back to Default, and every listed name also maps to Default.
 */
using System.Collections.Generic;

using Core.Lib.BaseClass;

namespace Core.Modules.ParameterBrowser
{
	internal class CustomDisplayFormatTypeConverter : ICustomDisplayFormatTypeConverter
	{
		private static readonly Dictionary<string, CustomDisplayFormatType> customDisplayFormatTypes = new Dictionary<string, CustomDisplayFormatType>
		{
			{ "TorqueReferenceCustomDisplayFormat", CustomDisplayFormatType.Default },
			{ "CurrentReferenceCustomDisplayFormat", CustomDisplayFormatType.Default },
			{ "DriveDataRecorderCustomDisplayFormat", CustomDisplayFormatType.Default },
			{ "ModeDisplayCustomDisplayFormat", CustomDisplayFormatType.Default },
		};

		public CustomDisplayFormatType Convert(string formatName)
		{
			// This guard has to come before the lookup, because Dictionary.ContainsKey throws on a
			// null key.
			if(string.IsNullOrEmpty(formatName))
			{
				return CustomDisplayFormatType.Default;
			}

			// The dictionary uses the default case-sensitive comparer, so a name that differs only
			// in letter case goes to the final Default.
			if(customDisplayFormatTypes.ContainsKey(formatName))
			{
				return customDisplayFormatTypes[formatName];
			}

			return CustomDisplayFormatType.Default;
		}
	}
}

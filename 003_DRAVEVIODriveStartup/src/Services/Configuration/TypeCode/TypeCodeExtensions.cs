using System.Linq;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using Core.Lib.Extensions;
using DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader;

namespace DRAVEVIO.DriveStartup.Services.Configuration.TypeCode
{
	/// <summary>
	/// Extensions for type codes.
	/// </summary>
	public static class TypeCodeExtensions
	{
		/// <summary>
		/// Gets the fields.
		/// </summary>
		/// <param name="typeCode">The type code.</param>
		/// <param name="fields">The fields.</param>
		/// <returns></returns>
		public static string GetFields(this string typeCode, int[] fields)
		{
			new { typeCode, fields }.CheckNotNull();

			// An empty field list yields an empty string rather than throwing from First().
			if (fields.Length == 0)
			{
				return string.Empty;
			}

			// The first entry is a 1-based position and only the count of entries sets the length,
			// so the fields are assumed to be consecutive, for example {5,6,7} takes 3 characters
			// from index 4. Entries after the first do not change the start.
			return typeCode.Substring(fields.First() - 1, fields.Length);
		}

		/// <summary>
		/// Determines whether this is a field.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns>
		/// 	<c>true</c> if this object represents a field; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsField(this string source)
		{
			var elements = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(source);
			// True only when the whole source parses to exactly one element and that element is a
			// field; compound expressions return false.
			return elements.Length == 1 && elements.First().Type == ConfigurationOptionElementType.Field;
		}

		/// <summary>
		/// Determines whether this is an option.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns>
		/// 	<c>true</c> if this object represents an option; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsOption(this string source)
		{
			var elements = ConfigurationOptionParser<ConfigurationOptionElementType>.SplitToElements(source);
			// As with IsField, any source that splits into more than one element is not counted as
			// an option.
			return elements.Length == 1 && elements.First().Type == ConfigurationOptionElementType.Option;
		}


	}
}

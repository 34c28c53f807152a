using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Collections.Generic;
using System.Globalization;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge
{
	/// <summary>
	/// Mapper for conversion the enumeration DriveLanguages into display string and vice versa
	/// </summary>
	public static class DriveLanguageMapper
	{
		/// <summary>
		/// Several drive ids fold onto one language, so this map is not the inverse of _mapToId;
		/// "1001" gives English, which maps back to "1000".
		/// </summary>
		private static readonly IDictionary<string, DriveLanguageEnum> _mapToEnum = new Dictionary<string, DriveLanguageEnum>()
		{
			{"0409", DriveLanguageEnum.English },
			{"1000", DriveLanguageEnum.English },
			{"1001", DriveLanguageEnum.English },
			{"1002", DriveLanguageEnum.Chinese },
			{"1003", DriveLanguageEnum.Chinese },
			{"7C04", DriveLanguageEnum.Chinese },
			{"0415", DriveLanguageEnum.Polish },
			{"0407", DriveLanguageEnum.Deutsch },
			{"040C", DriveLanguageEnum.French },
			{"0C0A", DriveLanguageEnum.Spanish },
			{"0419", DriveLanguageEnum.Russian }
		};

		/// <summary>
		/// Besides the named members, raw numeric values are keyed so a language enum cast from a
		/// locale id, such as 0x0409 or 0x0804, still resolves to a drive id.
		/// </summary>
		private static readonly IDictionary<DriveLanguageEnum, string> _mapToId = new Dictionary<DriveLanguageEnum, string>()
		{
			/*English*/
			{ DriveLanguageEnum.English, "1000" },
			{ (DriveLanguageEnum)0x0409, "1000" },
			{ (DriveLanguageEnum)0x0809, "1000" },

			/*Chinese*/
			{  DriveLanguageEnum.Chinese,   "1002" },
			{  (DriveLanguageEnum)0x0004, "1002" },
			{  (DriveLanguageEnum)0x7C04, "1002" },

			{  (DriveLanguageEnum)0x0804, "1002" },

			/*Polish*/
			{  DriveLanguageEnum.Polish, "0415" },
			{  (DriveLanguageEnum)0x0415, "0415" },

			/*Deutsch*/
			{  DriveLanguageEnum.Deutsch, "0407" },
			{  (DriveLanguageEnum)0x0407, "0407" },

			/*French*/
			{  DriveLanguageEnum.French, "040C" },
			{  (DriveLanguageEnum)0x040C, "040C" },

			/*Spanish*/
			{  DriveLanguageEnum.Spanish, "0C0A" },
			{  (DriveLanguageEnum)0x0C0A, "0C0A" },

			/*Russian*/
			{  DriveLanguageEnum.Russian, "0419" },
			{  (DriveLanguageEnum)0x0419, "0419" }
		};

		/// <summary>
		/// Chinese maps to 0x0804 and English to 0x0409; any language missing here, NotSelected
		/// included, falls back to 0x0409 in ToLcid.
		/// </summary>
		private static readonly IDictionary<DriveLanguageEnum, int> _mapLanguageToLcid = new Dictionary<DriveLanguageEnum, int>
		{
			{  DriveLanguageEnum.English,  0x0409  },
			{  DriveLanguageEnum.Chinese,  0x0804 },
			{  DriveLanguageEnum.Polish    ,  0x0415 },
			{  DriveLanguageEnum.Deutsch ,    0x0407 },
			{  DriveLanguageEnum.French   ,  0x040C },
			{  DriveLanguageEnum.Spanish ,    0x0C0A },
			{  DriveLanguageEnum.Russian ,   0x0419 }
		};

		/// <summary>
		/// Get culture info for language
		/// </summary>
		/// <param name="language">drive languange</param>
		/// <returns>culture info</returns>
		public static CultureInfo ToCultureInfo(this DriveLanguageEnum language)
		{
			// Unknown values, NotSelected included, give the default culture instead of throwing.
			return _mapToId.TryGetValue(language, out string cultureName) ? LanguageHelper.GetCultureInfoById(cultureName) : LanguageHelper.GetDefaultCultureInfo();
		}

		/// <summary>
		/// Converts the representation of language id into the enumeration.
		/// </summary>
		/// <param name="languageId">A string that contains an id from the drive</param>
		/// <returns>A DriveLanguages enumeration value that matches the specified string</returns>
		public static DriveLanguageEnum ToEnum(this string languageId)
		{
			if (string.IsNullOrEmpty(languageId))
				return DriveLanguageEnum.NotSelected;

			// The lookup is ordinal and case-sensitive, so "040c" is not found and gives
			// NotSelected, as do null and "".
			return _mapToEnum.TryGetValue(languageId, out var driveLanguage) ? driveLanguage : DriveLanguageEnum.NotSelected;
		}

		/// <summary>
		/// Converts the language id to Lcid.
		/// </summary>
		/// <param name="language">DriveLanguage enum</param>
		/// <returns>Lcid</returns>
		public static int ToLcid(this DriveLanguageEnum language)
		{
			return _mapLanguageToLcid.TryGetValue(language, out var value) ? value : 0x0409;
		}
	}
}

/*
 * Maps a uint to one of eleven display format strings looked up by id. Values are grouped in runs:
 * 1–3, 4–6, 7–9, 10–13, 14–16, 17–19, 20–23, 24–26, 27–29 and 30–31.
 */
using System.Runtime.CompilerServices;

namespace Core.Lib.Utils
{
	internal static class IQNumConsts
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string IQDisplayFormat(uint iq)
		{
			switch (iq)
			{
				case 1:
				case 2:
				case 3:
					return GetString(192);
				case 4:
				case 5:
				case 6:
					return GetString(210);
				case 7:
				case 8:
				case 9:
					return GetString(230);
				case 10:
				case 11:
				case 12:
				case 13:
					return GetString(252);
				case 14:
				case 15:
				case 16:
					return GetString(276);
				case 17:
				case 18:
				case 19:
					return GetString(302);
				case 20:
				case 21:
				case 22:
				case 23:
					return GetString(330);
				case 24:
				case 25:
				case 26:
					return GetString(360);
				case 27:
				case 28:
				case 29:
					return GetString(392);
				case 30:
				case 31:
					return GetString(13732);
				// Zero and every value from 32 up share this fallback string.
				default:
					return GetString(13768);
			}
		}

		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}

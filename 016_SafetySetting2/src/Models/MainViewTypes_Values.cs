/*
 * Integer codes for main view layouts; TilesView is 0, GridView 1, CardView 2.
 */
namespace SafetySetting2.Models;

public static class MainViewTypes_Values
{
	public const int GridView = 1;

	public const int CardView = 2;

	public const int TilesView = 0;
}

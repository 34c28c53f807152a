/*
 * Version enum that starts at 1, so bark1 to bark3 are 1 to 3.
 */
namespace SafetySetting2.ViewModel;

public enum FSOversion
{
	bark1 = 1,
	bark2,
	bark3
}

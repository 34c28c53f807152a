namespace Core.Lib.Interface
{
	/// <summary>
	/// Value 3 is skipped; Tools is fixed at 4 and later entries follow from it.
	/// </summary>
	public enum MenubarCategory
	{
		File,
		FileNew,
		FileOpen,
		Tools = 4,
		Help,
		View,
		Edit,
		EditLanguage
	}
}

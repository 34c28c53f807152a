namespace Core.Lib.Interface
{
	/// <summary>
	/// Service takes value 3 (the installed-base module's entries); Tools is fixed at 4 and later
	/// entries follow from it.
	/// </summary>
	public enum MenubarCategory
	{
		File,
		FileNew,
		FileOpen,
		Service,
		Tools = 4,
		Help,
		View,
		Edit,
		EditLanguage
	}
}

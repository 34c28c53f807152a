using System.Security.Cryptography;

namespace MonCtrlLib
{
	/// <summary>
	/// Edition order runs Demo, Entry, Pro; reordering changes underlying integer values.
	/// </summary>
	public enum ComposerVersion
	{
		Demo,				// デモ版
		Entry,				// Entry 版
		Pro				// Pro 版
	}
}

namespace DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal
{
	/// <summary>
	/// Checks a package file given only by its path; returns true or false.
	/// </summary>
	public interface IPackageFormalValidator
	{
		/// <summary>
		/// Validates the file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		bool ValidateFile(string path);
	}
}

/*
 * Converts resx files to Word documents and back, with each conversion reporting success as a
 * bool; a separate availability check exists for each direction.
 */
namespace DRAVEVIO.DriveStartup.Utils.Exports;

public interface IResxToWordExporter
{
	bool ConvertResx2Word(string inputRESXPath, string outputWORDPath);

	bool ConvertWord2Resx(string inutWORDPath, string outputRESXPath);

	void ShowGeneratedDocument(string path);

	bool IsResx2WordAvailable();

	bool IsWord2ResxAvailable();
}

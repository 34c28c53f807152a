/*
 * XML schema validation contract: a file is checked against a schema directory, or a file path,
 * stream or content string is checked against schema text. Content validation checks warnings by
 * default, and every method returns void.
 */
using System.IO;

namespace DRAVEVIO.DriveStartup.Utils;

public interface ISchemaUtils
{
	void Validate(string fileToValidation, string schemaDir);

	void ValidateAgainstSchemaString(string fileToValidation, string schema);

	void ValidateAgainstSchemaString(Stream fileToValidation, string schema);

	void ValidateContentAgainstSchemaString(string content, string schema, bool shouldValidateWarnings = true);
}

/*
 * Declares a void validation of a content string against a schema.
 */
namespace DRAVEVIO.StepDesigner.Core.Api.Validation
{
    public interface IStepDefinitionSchemaValidator
    {
        void ValidateContentAgainstSchemaString(string content);
    }
}

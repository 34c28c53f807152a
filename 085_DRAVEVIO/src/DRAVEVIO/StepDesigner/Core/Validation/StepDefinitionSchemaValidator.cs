/*
 * Checks step definition content against the schema text stored in the StepsDefinitionSchema
 * resource by delegating to ISchemaUtils; the method returns nothing, so any failure must surface
 * from that call.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Properties;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api.Validation;

namespace DRAVEVIO.StepDesigner.Core.Validation
{
  public class StepDefinitionSchemaValidator : IStepDefinitionSchemaValidator
  {
    private readonly ISchemaUtils _schemaUtils;

    public StepDefinitionSchemaValidator(ISchemaUtils schemaUtils)
    {
      _schemaUtils = schemaUtils;
    }

    public void ValidateContentAgainstSchemaString(string content)
    {
      _schemaUtils.ValidateContentAgainstSchemaString(content, Resources.StepsDefinitionSchema, true);
    }
  }
}

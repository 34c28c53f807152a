/*
 * Round-trips an empty step definition. WizardStepsPersister writes it to a string with version
 * 1.2 and release status, and the schema validator checks that string. The persister then saves
 * and reloads it from a temporary file, which must give back identical text carrying both
 * attributes.
 */
using System.Collections.Generic;
using System.IO;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Validation;
using Xunit;

namespace StepDesigner.Tests
{
    public class StepDefinitionFileTests
    {
        [Fact]
        public void A_step_definition_is_created_checked_against_the_schema_saved_and_opened()
        {
            var persister = new WizardStepsPersister(null, null, null, null);
            string content = persister.PersistToString(new List<IWizardStep>(),
                new DefinitionConfig { Version = "1.2", Status = DefinitionConfig.ReleaseMode });

            new StepDefinitionSchemaValidator(new SchemaUtils()).ValidateContentAgainstSchemaString(content);

            string file = Path.GetTempFileName();
            try
            {
                persister.Persist(file, content);
                string opened = persister.Load(file);
                // Exact string equality means saving and loading must leave the text unchanged.
                Assert.Equal(content, opened);
                Assert.Contains("version=\"1.2\"", opened);
                Assert.Contains("Status=\"Release\"", opened);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}

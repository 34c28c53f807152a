/*
 * Declares creating a settings view model without messages for an output file path.
 */
using SafetySetting2.Interfaces;

namespace SafetySetting2.Managers;

public interface ISafetySettingsViewModelFactory
{
    ISafetySettingsViewModel CreateViewModelWithoutMessages(string outputFilePath);
}

/*
 * Declares importing and exporting a settings view model, plus ExportToUff with a download flag
 * and SafetyFuncSource target.
 */
using SafetySetting2.Interfaces;
using SafetySetting2.Models;

namespace SafetySetting2.Managers;

public interface ISafetySettingsFileManager
{
    void ExportToUff(ISafetySettingsViewModel model, string filepath, bool downLoad, SafetyFuncSource safetyFileTarget);

    bool ExportToFile(ISafetySettingsViewModel viewModel);

    bool ImportFromFile(ISafetySettingsViewModel model);
}

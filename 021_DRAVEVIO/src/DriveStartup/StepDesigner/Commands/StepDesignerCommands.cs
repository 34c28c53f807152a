/*
 * Collects the string identifiers that the step designer's commands pass to the Command base
 * constructor. SaveXMLAsWizardComponent and SaveXMLCommand in this namespace use the constants of
 * the same name. Each value is a plain string with no structure beyond its text. Most carry a
 * "StepDesigner." prefix, some use "Drive.", "Menu." or "View.", and several have no prefix at
 * all. All nineteen values are distinct, so any lookup by identifier keeps them apart.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    /// <summary>
    /// These are const fields, so C# copies their values into every referencing assembly at compile
    /// time. Changing a value therefore needs those callers rebuilt. Renaming a value also changes
    /// the identifier each command is created with, which affects anything that matches commands by
    /// that text.
    /// </summary>
    public class StepDesignerCommands
    {
        /// <summary>
        /// StepDesigner.BrowseParameters
        /// </summary>
        public const string BrowseParameters = "StepDesigner.BrowseParameters";
        /// <summary>
        /// CompareStepDefinitionCommand
        /// </summary>
        public const string CompareStepDefinitionCommand = "CompareStepDefinitionCommand";
        /// <summary>
        /// EncryptFile
        /// </summary>
        public const string EncryptFile = "EncryptFile";
        /// <summary>
        /// Drive.GoOffline
        /// </summary>
        public const string GoOffline = "Drive.GoOffline";
        /// <summary>
        /// Drive.GoOnline
        /// </summary>
        public const string GoOnline = "Drive.GoOnline";
        /// <summary>
        /// Menu.PackageLanguage.ImportTranslations
        /// </summary>
        public const string ImportTranslations = "Menu.PackageLanguage.ImportTranslations";
        /// <summary>
        /// View.LanguageSettings
        /// </summary>
        public const string LanguageSettings = "View.LanguageSettings";
        /// <summary>
        /// StepDesigner.NewStepDefinition
        /// </summary>
        public const string NewStepDefinition = "StepDesigner.NewStepDefinition";
        /// <summary>
        /// OpenManual
        /// </summary>
        public const string OpenManual = "OpenManual";
        /// <summary>
        /// StepDesigner.OpenStepDefinition
        /// </summary>
        public const string OpenStepDefinition = "StepDesigner.OpenStepDefinition";
        /// <summary>
        /// StepDesigner.SaveStepDefinition
        /// </summary>
        public const string SaveStepDefinition = "StepDesigner.SaveStepDefinition";
        /// <summary>
        /// StepDesigner.SaveStepDefinitionAs
        /// </summary>
        public const string SaveStepDefinitionAs = "StepDesigner.SaveStepDefinitionAs";
        /// <summary>
        /// StepDesigner.SaveXMLAsCommand
        /// </summary>
        public const string SaveXMLAsCommand = "StepDesigner.SaveXMLAsCommand";
        /// <summary>
        /// StepDesigner.SaveXMLAsWizardComponent
        /// </summary>
        public const string SaveXMLAsWizardComponent = "StepDesigner.SaveXMLAsWizardComponent";
        /// <summary>
        /// StepDesigner.SaveXMLCommand
        /// </summary>
        public const string SaveXMLCommand = "StepDesigner.SaveXMLCommand";
        /// <summary>
        /// SetAutomaticSigningOnSaveCommand
        /// </summary>
        public const string SetAutomaticSigningOnSaveCommand = "SetAutomaticSigningOnSaveCommand";
        /// <summary>
        /// StepDesigner.SetDefinitionFileVersionCommand
        /// </summary>
        public const string SetDefinitionFileVersionCommand = "StepDesigner.SetDefinitionFileVersionCommand";
        /// <summary>
        /// SignFileCommand
        /// </summary>
        public const string SignFileCommand = "SignFileCommand";
        /// <summary>
        /// StepDesigner.TestStepDefinitionCommand
        /// </summary>
        public const string TestStepDefinitionCommand = "StepDesigner.TestStepDefinitionCommand";
    }
}

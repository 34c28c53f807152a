using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Components.Steps
{ 
    public abstract class DriveStartupStep : WizardStep, IDriveStartupStep
    {
        /// <summary>
        /// Base save runs first, so the download check sees the saved configuration.
        /// </summary>
        public override void Save()
        {
            base.Save();

            if (ValidateStepRequiresDownload())
                SetStepRequiresDownload();
        }      
       
        /// <summary>
        /// In case we are configuring a step that needs compiling and downloading.
        /// I.E.: step writes a file to the drive and that file needs compiling and loading into the drive.
        /// </summary>
        public virtual void SetStepRequiresDownload()
        {
            // Adds the warning only when none is logged yet, so repeated saves do not stack
            // copies.
            if (!MessageLogger.ContainsWarnings)
                MessageLogger.AddWarning(Translator.Translate(ResourcesLib.Translations.DRIVESTARTUP_WARNING_COMPILATION_BLOCKED));

            // Marks the step as not complete until its values are sent to the drive.
            UpdateStepStatus(false);
        }

        public virtual bool ValidateStepRequiresDownload()
        {
            // Only entries owned by this step, not yet downloaded and with a valid parameter
            // address count.
            if (!Configuration.Any(c => c.Owner == this && !c.Downloaded && 
                                        ParameterAddress.IsValid(c.Name)))
                return false;

            m_loggerManager.DebugLog("setting step requires download");
            return true;
        }
    }
}

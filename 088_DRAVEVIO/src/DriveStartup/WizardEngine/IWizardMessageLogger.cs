using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    /// <summary>
    /// A step message logger that also keeps messages linked to a step.
    /// </summary>
    public interface IWizardMessageLogger : IStepMessageLogger
    {
        /// <summary>
        /// relatedStep ties the message to the step it belongs to.
        /// </summary>
        void AddError(string message, IWizardStep relatedStep);
        
        void AddInformation(string message, IWizardStep relatedStep);

        void AddWarning(string message, IWizardStep relatedStep);

        /// <summary>
        /// Returns if some message has been pushed to this logger.
        /// </summary>
        /// <returns></returns>
        bool Any();
    }
}

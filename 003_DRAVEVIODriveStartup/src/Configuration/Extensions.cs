using System.Diagnostics.CodeAnalysis;

namespace DRAVEVIO.DriveStartup.Configuration
{
    using Steps = DRAVEVIO.WizardEngine.Api.Steps;

    /// <summary>
    /// Provides extension methods for Configuration Namespace
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Add Error Information in a Safe Manner
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="message">The message.</param>
        public static void AddErrorSafe(this WizardEngine.IWizardMessageLogger source, string message)
        {
            // A null logger drops the error message silently instead of throwing.
            if (source != null)
            {
                source.AddError(message);
            }
        }

        /// <summary>
        /// Add Information in a Safe Manner
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="message">The message.</param>
        public static void AddInformationSafe(this WizardEngine.IWizardMessageLogger source, string message)
        {
            // A null logger drops the information message silently.
            if (source != null)
            {
                source.AddInformation(message);
            }
        }

        /// <summary>
        /// Add Warning Information in a Safe Manner
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="message">The message.</param>
        public static void AddWarningSafe(this WizardEngine.IWizardMessageLogger source, string message)
        {
            // A null logger drops the warning message silently.
            if (source != null)
            {
                source.AddWarning(message);
            }
        }
    }
}

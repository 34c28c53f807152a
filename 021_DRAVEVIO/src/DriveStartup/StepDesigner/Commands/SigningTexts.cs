/*
 * Groups the signing prompt's texts and its key file dialog filter as const strings, which are
 * compiled into each place that uses them.
 */
namespace DRAVEVIO.DriveStartup.StepDesigner.Commands
{
    // The texts and file filter of the automatic signing prompt (SetAutomaticSigningOnSaveCommand).
    internal static class Messages
    {
        public const string AutomaticSigningOfFiles = "Automatic signing of files";
        public const string SetAutomaticSigningOnSaveCommand_AskSignerPassword = "Sign files on save with the signing key already selected? Choose No to select another key.";
    }

    internal static class Filters
    {
        /// <summary>
        /// Description and pattern pairs are separated by bars, the form a file dialog Filter
        /// expects.
        /// </summary>
        public const string CertificateFilter = "Signing key files (*.key)|*.key|All files (*.*)|*.*";
    }
}

/*
 * Declares a disposable dialog that yields a template name and an offline file path.
 */
using System;

namespace SafetySetting2.View
{
    public interface ISafetyPrintWizardSelector : IDisposable
    {
        string OfflineFilePath { get; }
        string TemplateName { get; }
        bool ShowDialog();
    }
}

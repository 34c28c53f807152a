/*
 * Declares progress reporting through a ProgressChanged event and a SupportPrecentage flag.
 */
using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface INotifyProgress
    {
        event EventHandler<ProgressEventArgs> ProgressChanged;

        bool SupportPrecentage { get; }
    }
}

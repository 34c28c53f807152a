/*
 * Declares a single MessageOccured event that carries MessageEventArgs.
 */
using DRAVEVIO.WizardEngine.Api;
using System;
 
namespace DRAVEVIO.DriveStartup.WizardEngine
{
    public interface IMessageSource
    {
        event EventHandler<MessageEventArgs> MessageOccured;
    }
}

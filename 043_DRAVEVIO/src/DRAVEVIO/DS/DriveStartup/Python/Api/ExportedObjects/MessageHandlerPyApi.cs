/*
 * Wraps a wizard message logger and passes every call straight to it, adding no state or logic of
 * its own. The logger is supplied once through the constructor and held until Dispose clears the
 * reference. After Dispose, any member throws NullReferenceException, because each one
 * dereferences the cleared field.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    public class MessageHandlerPyApi : IWizardMessageLogger, IDisposable
    {
        /// <summary>
        /// Set only by the constructor and nulled by Dispose; every member reads it without a null
        /// check.
        /// </summary>
        private IWizardMessageLogger wizardMessageLogger;
        
        public MessageHandlerPyApi(IWizardMessageLogger wizardMessageLogger)
        {
            this.wizardMessageLogger = wizardMessageLogger;
        }

        public void Dispose()
        {
            // Dropping the reference releases the wrapped logger from this wrapper, so the wrapper
            // must not be used after disposal.
            this.wizardMessageLogger = null;
            GC.SuppressFinalize(this);
        }

        public void AddError(string message, IWizardStep relatedStep)
        {
            wizardMessageLogger.AddError(message, relatedStep);
        }

        public void AddInformation(string message, IWizardStep relatedStep)
        {
            wizardMessageLogger.AddInformation(message, relatedStep);
        }

        public void AddWarning(string message, IWizardStep relatedStep)
        {
            wizardMessageLogger.AddWarning(message, relatedStep);
        }

        public bool Any()
        {
            return wizardMessageLogger.Any();
        }

        public bool ContainsErrors
        {
            get
            {
                return wizardMessageLogger.ContainsErrors;
            }
        }

        public bool ContainsWarnings
        {
            get
            {
                return wizardMessageLogger.ContainsWarnings;
            }
        }

        public IEnumerable<IMessageInfo> Messages
        {
            get
            {
                // The wrapped object must also implement IStepMessageLogger, or this cast throws
                // InvalidCastException.
                return ((IStepMessageLogger)wizardMessageLogger).Messages;
            }
        }

        /// <summary>
        /// The overloads without a step pass the message on with no related step, using the wrapped
        /// logger's own overloads.
        /// </summary>
        public void AddError(string message)
        {
            wizardMessageLogger.AddError(message);
        }

        public void AddInformation(string message)
        {
            wizardMessageLogger.AddInformation(message);
        }

        public void AddWarning(string message)
        {
            wizardMessageLogger.AddWarning(message);
        }

        public void Clear()
        {
            wizardMessageLogger.Clear();
        }
    }
}

/*
 * Wraps a wizard navigation service and forwards each property, method and event subscription to
 * it unchanged. The wrapped service is held from construction until Dispose sets the field to
 * null. From then on, every member, including event removal, throws NullReferenceException.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
    public class NavigationServicePyApi : INavigationService, IDisposable
    {
        private INavigationService navigationService;

        public NavigationServicePyApi(INavigationService navigationService)
        {
            this.navigationService = navigationService;
        }

        public void Dispose()
        {
            this.navigationService = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handlers are hooked to the wrapped service's StepChanged.
        /// </summary>
        public event EventHandler StepChanged
        {
            // The handler is stored by the wrapped service, so it keeps firing for as long as that
            // service lives, even if this wrapper is dropped.
            add { navigationService.StepChanged += value; }
            // Handlers should be removed before Dispose; afterwards this throws and the handler
            // stays attached to the wrapped service.
            remove { navigationService.StepChanged -= value; }
        }

        public IWizardStep CurrentStep
        {
            get
            {
                return navigationService.CurrentStep;
            }

            set
            {
                // The value goes straight through; any checks on it are left to the wrapped
                // service.
                navigationService.CurrentStep = value;
            }
        }

        public IEnumerable<IWizardStep> RootSteps
        {
            get
            {
                return navigationService.RootSteps;
            }
        }

        public string GetParentBoardType(IWizardStep step)
        {
            return navigationService.GetParentBoardType(step);
        }

        public void MoveTo(IWizardStep stepName)
        {
            navigationService.MoveTo(stepName);
        }

        public void Next()
        {
            navigationService.Next();
        }

        public void Previous()
        {
            navigationService.Previous();
        }
    }
}

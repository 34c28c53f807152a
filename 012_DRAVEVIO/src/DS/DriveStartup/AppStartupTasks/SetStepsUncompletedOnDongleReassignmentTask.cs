/*
 * Startup task that, once executed, listens for dongle-id assignment events on the UI thread. When
 * an event asks for a reset, it gathers the wizard steps from the navigation service, or from the
 * configurator if navigation has no roots yet. For each dongle id, completed steps configured with
 * that id are set to require download, and steps of one exact type are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = int.MaxValue)]
    public class SetStepsUncompletedOnDongleReassignmentTask : IStartupTask
    {
        private readonly IEventAggregator _eventAggregator;
        public ProjectLoadedEvent Event;
        private readonly INavigationService _navigationService;
        private readonly WizardStepsConfigurator _wizardStepsConfigurator;

        public SetStepsUncompletedOnDongleReassignmentTask(IEventAggregator eventAggregator, INavigationService navigationService, WizardStepsConfigurator wizardStepsConfigurator)
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;
            _wizardStepsConfigurator = wizardStepsConfigurator;
        }

        public void Execute()
        {
            // The final true keeps a strong reference to the handler, so the subscription lasts
            // for the task's lifetime without another holder.
            this._eventAggregator.GetEvent<DongleIdSetEvent>().Subscribe(ResetSteps, ThreadOption.UIThread, true);
        }

        protected void ResetSteps(DongleIdSetEventArgument eventArg)
        {
            if (!eventArg.ResetSteps)
            {
                return;
            }

            IEnumerable<IWizardStep> steps;
            var rootSteps = _navigationService.RootSteps;
            if (rootSteps.Any())
            {
                // ToList walks the step tree once, so the per-dongle filtering below reuses the
                // list instead of re-walking it.
                steps = rootSteps.Descendants(s => s.SubSteps).ToList();
            }
            else
            {
                steps = _wizardStepsConfigurator.RootSteps.Descendants(s => s.SubSteps).ToList();
            }

            // An empty id list leaves every step unchanged.
            var stepsGroupDongleIds = eventArg.DongleIds;

            foreach (var step in stepsGroupDongleIds)
            {
                var driveStartupSteps = steps.Where(s => s.Configuration.GetIfExists("DongleId") == step).ToList();
                if (driveStartupSteps.Any())
                {
                    // Cast throws if a step matching the dongle id is not a DriveStartupStep.
                    driveStartupSteps.Cast<DriveStartupStep>().Where(s => s.State == WizardStepState.Completed).ForEach(s => s.SetStepRequiresDownload());
                    // Matching on the exact runtime type name means subclasses of that type are
                    // not refreshed.
                    driveStartupSteps.Cast<DriveStartupStep>().Where(s => s.GetType().ToString().Equals("DRAVEVIO.DriveStartup.ParametersComponent.Step2.ModuleReassignment")).ForEach(s => s.Refresh());
                }
            }
        }
    }
}

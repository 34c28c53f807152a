/*
 * Keeps the designer's wizard steps in two structures: a flat list and a parent–child tree. Steps
 * can be moved within both, and a board type is found by walking up a step's parents. Registration
 * and unregistration are reported first through aggregator events, then through the local events,
 * and only then passed to the base navigation service. When the working configpkg language
 * changes, the new language value is passed to every root step, meaning every step with no parent.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.IntegerExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    public class DesignerNavigationService : NavigationService<IWizardStep>, INavigationService, INavigationServiceManager
    {
        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check when
        /// nothing has subscribed.
        /// </summary>
        public event Action<IWizardStep> OnStepRegistered = step => { };

        public event Action<IWizardStep> OnStepUnregistered = step => { };

        private readonly StepRegisterdEvent stepRegisterdEvent;
        private readonly StepUnregisteredEvent stepUnregisteredEvent;

        /// <summary>Takes the step events from the aggregator; root steps follow the working configpkg language.</summary>
        public DesignerNavigationService(IEventAggregator eventAggregator, ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent)
        {
            stepRegisterdEvent = eventAggregator.GetEvent<StepRegisterdEvent>();
            stepUnregisteredEvent = eventAggregator.GetEvent<StepUnregisteredEvent>();
            configpkgLanguageChangedEvent.Subscribe(PublishConfigpkgLanguageChangedEvent, true);
        }

        public IEnumerable<IWizardStep> RootSteps {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The query is lazy, so each enumeration filters Elements as it stands at that
                // moment.
                return Elements.Where(step => step.Parent == null);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetParentBoardType(IWizardStep step)
        {
            // The walk starts at the step and climbs through its parents. The first config that is
            // an IDriveWizardStepConfig with a non-empty BoardType wins, so a step's own value
            // overrides an ancestor's. The result is an empty string if no such config is found or
            // the step is null.
            while (step != null)
            {
                var config = step.Config as IDriveWizardStepConfig;

                if (config != null)
                {
                    if (!string.IsNullOrEmpty(config.BoardType))
                    {
                        return config.BoardType;
                    }
                }

                step = step.Parent;
            }

            return string.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Move(IWizardStep step, IWizardStep next, IWizardStep parent)
        {
            int index;

            if (step.Parent != null)
            {
                step.Parent.SubSteps.Remove(step);
            }

            if (parent != null)
            {
                // If next is not a child of parent, step is appended: with three sub-steps, the
                // index becomes 3.
                index = parent.SubSteps.IndexOf(next);

                if (index == -1)
                {
                    index = parent.SubSteps.Count;
                }

                index = IntegerExtensions.Max(index, 0);

                parent.SubSteps.Insert(index, step);
            }

            // The flat list is reordered the same way: step goes just before next, or to the end
            // if next is not in Elements.
            index = Elements.IndexOf(next) == -1 ? Elements.Count : Elements.IndexOf(next);

            // Removing step shifts the later items down by one. Example: step at 1 and next at 4
            // gives index 3; after the removal next sits at 3, so step lands right before it.
            if (Elements.IndexOf(step) < index)
            {
                index--;
            }

            Elements.Remove(step);

            Elements.Insert(index, step);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void StepRegistered(IWizardStep args)
        {
            // Aggregator subscribers are notified first, then local handlers, then the base logic.
            stepRegisterdEvent.Publish(args);

            OnStepRegistered(args);

            base.StepRegistered(args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void StepUnregistered(IWizardStep args)
        {
            stepUnregisteredEvent.Publish(args);

            OnStepUnregistered(args);

            base.StepUnregistered(args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void PublishConfigpkgLanguageChangedEvent(ConfigpkgLanguageChangedEventArgument args)
        {
            if (RootSteps != null)
            {
                if (RootSteps.Count() > 0)
                {
                    RootSteps.ForEach(q =>
                    {
                        // The language enum is cast to int before it is handed to each root step.
                        q.OnConfigpkgLanguageChanged((int)args.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum);
                    });
                }
            }
        }
    }
}

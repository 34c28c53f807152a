/*
 * Defines a wizard step as a component that is also a tree node of steps. A step has sub-steps, a
 * state, message logging, and apply, cancel, save and reset operations. Whether it can apply or
 * cancel is exposed as flags with change events, and completion checks are pluggable strategies.
 * Config here narrows the inherited component config to IStepConfig.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
 
namespace DRAVEVIO.DriveStartup.WizardEngine.Steps
{
    public interface IWizardStep : IWizardComponent, ITreeNode<IWizardStep>
    {
        event EventHandler CanApplyChanged;
        event EventHandler CanCancelChanged;
        event EventHandler OnDisplay;
        event EventHandler OnInitialize;
        /// <summary>
        /// Unlike the other events, this one is an Action, so handlers receive the
        /// IExpressionEvaluator directly.
        /// </summary>
        event Action<IExpressionEvaluator> OnPrepareEvaluation;
        event EventHandler StateChanged;
        event EventHandler<StepAppliedEventArgs> StepApplied;

        bool CanApply { get; }

        bool CanCancel { get; }

        /// <summary>
        /// The completion and configuration-change strategies are set-only here, so this contract
        /// offers no way to read them back.
        /// </summary>
        IComponentCompletitionCheckStrategy ComponentCompletitionCheckStrategy { set; }

        IStepConfig Config { get; }

        IEnumerable<IWizardComponent> ConfigurableComponents { get; }

        IConfigurationChangedHandlerStrategy ConfigurationChangedHandler { set; }

        bool IsGeneral { get; set; }

        int Order { get; set; }

        bool IsInitializing { get; }

        bool IsReadOnly { get; set; }

        string ManualFileName { get; }

        int ManualPage { get; }

        IStepMessageLogger MessageLogger { get; }

        List<ICondition> OnNavigatingConditions { get; }

        WizardStepState State { get; set; }

        IWizardStepCompletitionCheckStrategy StepCompletitionCheckStrategy { get; set; }

        /// <summary>
        /// SubSteps is a mutable Collection with no setter, while OnSubStepAdded and
        /// OnSubStepRemoved are declared as separate calls.
        /// </summary>
        Collection<IWizardStep> SubSteps { get; }

        string TranslatedManualFileName { get; }

        int TranslatedManualPage { get; }
        
        IUIService UIService { get; set; }

        void Apply();

        void Cancel();

        void ForceRefreshState();

        void HideIfGeneral();

        void HideOnTree();

        void Initialize();

        bool IsDesignerEditable();

        void OnSubStepAdded(IWizardStep substep);

        void OnSubStepRemoved(IWizardStep item);

        void RefreshState();

        void Reset();

        void RunInitializeScript();

        /// <summary>
        /// Returns a bool, unlike the other void condition runners inherited from IWizardComponent.
        /// </summary>
        bool RunOnNavigatingConditions();

        void Save();
    }
}

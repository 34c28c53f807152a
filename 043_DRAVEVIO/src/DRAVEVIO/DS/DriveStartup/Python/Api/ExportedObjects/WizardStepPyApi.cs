/*
 * Wraps one wizard step, held in currentStep, and forwards almost every step, component and
 * tree-node member to it, so callers keep one object while the step behind it changes.
 * SetCurrentStep records each step it receives in a list, once each, and makes it the target;
 * GetCurrentStep returns that target. Every event gets an empty handler at construction, so
 * raising one never meets a null delegate. Dispose clears the list and drops the target. After
 * that, or with the parameterless constructor before any step is set, members that reach through
 * currentStep throw NullReferenceException; UseValueInCFRTable, IsDestroyed and the two
 * current-step methods do not.
 */
namespace DRAVEVIO.DS.DriveStartup.Python.Api.ExportedObjects
{
	using System;
	using System.Collections.Generic;
	using DRAVEVIO.DriveStartup.WizardEngine;
	using DRAVEVIO.DriveStartup.WizardEngine.Api;
	using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
	using DRAVEVIO.DriveStartup.WizardEngine.Steps;
	using DRAVEVIO.DriveStartup.WizardEngine.Steps.Configs;
	using DRAVEVIO.WizardEngine.Api;
	using DRAVEVIO.WizardEngine.Api.Configuration;
	using DRAVEVIO.WizardEngine.Api.Packaging;
	using DRAVEVIO.WizardEngine.Api.Steps;
	using DRAVEVIO.Model.Configuration;

	/// <summary>
	/// One object meets the step, component, tree-node and disposable contracts, and serves each by
	/// reading currentStep at call time rather than caching anything.
	/// </summary>
	public class WizardStepPyApi : IWizardStepPyApi, IWizardStep, IWizardComponent, IDisposable, ITreeNode<IWizardStep>
	{ 	
		#region construction 
	
		/// <summary>
		/// Leaves currentStep null until SetCurrentStep is called; IsDestroyed reports true in the
		/// meantime.
		/// </summary>
		public WizardStepPyApi() : this(null)
		{
		}
		
		/// <summary>
		/// The step given here becomes the target but is not added to wizardSteps. For example, new
		/// WizardStepPyApi(a) leaves the list empty, and a later SetCurrentStep(a) adds a then.
		/// </summary>
		public WizardStepPyApi(IWizardStep step)
		{
			currentStep = step;
			wizardSteps = new List<IWizardStep>();
			// Each no-op lambda keeps its event's delegate non-null, so raising the event needs no
			// null check; handlers attached later run alongside the no-op.
			CanApplyChanged += (sender, args) => {};
			CanCancelChanged += (sender, args) => {};
			OnDisplay += (sender, args) => {};
			OnInitialize += (sender, args) => {};
			OnPrepareEvaluation += args => {};
			StateChanged += (sender, args) => {};
			StepApplied += (sender, args) => {};
			EnabledChanged += (sender, args) => {};
			TranslatedTextsChanged += (sender, args) => {};
			ValueChanged += (sender, args) => {};
			VisbleChanged += (sender, args) => {};
		}
		
		#endregion construction
		
		#region finalization
	
		/// <summary>
		/// Runs only when Dispose was never called, because Dispose suppresses finalization; this
		/// keeps the cleanup from running twice.
		/// </summary>
		~WizardStepPyApi()
		{
			Dispose();
		}

		/// <summary>
		/// A constant that does not touch currentStep, so it can still be read before a step is set
		/// or after Dispose.
		/// </summary>
		public bool UseValueInCFRTable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Clears only this wrapper's list and reference; the wrapped steps themselves are not
		/// disposed here. Calling it again repeats the same harmless steps.
		/// </summary>
		public void Dispose()
		{
			// Guards the Clear call in case the list was never assigned.
			if (wizardSteps != null)
			{
				wizardSteps.Clear();
			}
			currentStep = null;
			
			GC.SuppressFinalize(this);
		}
		
		#endregion finalization
		
		#region current step

		/// <summary>
		/// Returns null with the parameterless constructor before any step is set, and after
		/// Dispose.
		/// </summary>
		public IWizardStep GetCurrentStep()
		{
			return currentStep;
		}

		/// <summary>
		/// Contains uses the list's default equality, so a step is recorded only once. Trace:
		/// SetCurrentStep(a), SetCurrentStep(b), SetCurrentStep(a) leaves the list as [a, b] and
		/// the target as a. A null argument is stored once and makes the target null, so
		/// IsDestroyed then reports true.
		/// </summary>
		public void SetCurrentStep(IWizardStep step)
		{
			if (!wizardSteps.Contains(step))
			{
				wizardSteps.Add(step);
			}
			currentStep = step;
		}

		#endregion current step
		
		#region step as event provider
		
		/// <summary>
		/// Every step passed to SetCurrentStep, in first-seen order. In this class it is read only
		/// by SetCurrentStep's duplicate check and is emptied by Dispose.
		/// </summary>
		private readonly IList<IWizardStep> wizardSteps;
		
		/// <summary>
		/// The target of all forwarding. Null means no step yet, or a disposed wrapper.
		/// </summary>
		private IWizardStep currentStep;
		
		public event EventHandler CanApplyChanged;

		public event EventHandler CanCancelChanged;
		
		public event EventHandler OnDisplay;

		public event EventHandler OnInitialize;

		/// <summary>
		/// Unlike the others this is an Action of one evaluator, with no sender, which is why its
		/// no-op handler takes a single argument.
		/// </summary>
		public event Action<IExpressionEvaluator> OnPrepareEvaluation;
		
		public event EventHandler StateChanged;
		
		public event EventHandler<StepAppliedEventArgs> StepApplied;		

		public event EventHandler EnabledChanged;
		public event EventHandler TranslatedTextsChanged;
		public event EventHandler ValueChanged;
		public event EventHandler VisbleChanged;
					
		#endregion step as event provider
		
		#region step as state holder
		
		/// <summary>
		/// Like every member in this region, it reads the target at the moment of the call, so
		/// after SetCurrentStep the same wrapper reports the new step's value.
		/// </summary>
		public bool CanApply
		{
			get
			{
				return currentStep.CanApply;
			}
		}

		public bool CanCancel
		{
			get
			{
				return currentStep.CanCancel;
			}
		}

		/// <summary>
		/// Write-only: the strategy goes to the step current at assignment time. A step made
		/// current later does not receive it from this wrapper.
		/// </summary>
		public IComponentCompletitionCheckStrategy ComponentCompletitionCheckStrategy
		{
			set
			{
				currentStep.ComponentCompletitionCheckStrategy = value;
			}
		}

		/// <summary>
		/// Typed as IStepConfig. The explicit IWizardComponent.Config further down returns the same
		/// object, so both interfaces see one config.
		/// </summary>
		public IStepConfig Config
		{
			get
			{
				return currentStep.Config;
			}
		}

		public IEnumerable<IWizardComponent> ConfigurableComponents
		{
			get
			{
				return currentStep.ConfigurableComponents;
			}
		}

		/// <summary>
		/// Write-only, like ComponentCompletitionCheckStrategy: only the step current at assignment
		/// receives the handler.
		/// </summary>
		public IConfigurationChangedHandlerStrategy ConfigurationChangedHandler
		{
			set
			{
				currentStep.ConfigurationChangedHandler = value;
			}
		}
		
		public bool IsGeneral
		{
			get
			{
				return currentStep.IsGeneral;
			}
			
			set
			{
				currentStep.IsGeneral = value;
			}
		}
		
		public bool IsInitializing
		{
			get
			{
				return currentStep.IsInitializing;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return currentStep.IsReadOnly;
			}
			
			set
			{
				currentStep.IsReadOnly = value;
			}
		}

		public string ManualFileName
		{
			get
			{
				return currentStep.ManualFileName;
			}
		}

		public int ManualPage
		{
			get
			{
				return currentStep.ManualPage;
			}
		}

		public IStepMessageLogger MessageLogger
		{
			get
			{
				return currentStep.MessageLogger;
			}
		}

		/// <summary>
		/// Returns whatever list the step exposes, with no copy made here, so edits made through
		/// the wrapper act on that list.
		/// </summary>
		public List<ICondition> OnNavigatingConditions
		{
			get
			{
				return currentStep.OnNavigatingConditions;
			}
		}

		public WizardStepState State
		{
			get
			{
				return currentStep.State;
			}
			
			set
			{
				currentStep.State = value;
			}
		}

		public IWizardStepCompletitionCheckStrategy StepCompletitionCheckStrategy
		{
			get
			{
				return currentStep.StepCompletitionCheckStrategy;
			}
			
			set
			{
				currentStep.StepCompletitionCheckStrategy = value;
			}
		}

		/// <summary>
		/// The step's own collection is returned. Adding or removing sub-steps through it is left
		/// to the step; OnSubStepAdded and OnSubStepRemoved further down simply forward too.
		/// </summary>
		public System.Collections.ObjectModel.Collection<IWizardStep> SubSteps
		{
			get
			{
				return currentStep.SubSteps;
			}
		}
		
		public string TranslatedManualFileName
		{
			get
			{
				return currentStep.TranslatedManualFileName;
			}
		}

		public int TranslatedManualPage
		{
			get
			{
				return currentStep.TranslatedManualPage;
			}
		}

		public IUIService UIService
		{
			get
			{
				return currentStep.UIService;
			}
			set
			{
				currentStep.UIService = value;
			}
		}
				
		/// <summary>
		/// Apply, Cancel and the methods below add no checks of their own: CanApply and CanCancel
		/// are not consulted here, and any exception from the step reaches the caller.
		/// </summary>
		public void Apply()
		{
			currentStep.Apply();
		}

		public void Cancel()
		{
			currentStep.Cancel();
		}

		public void ForceRefreshState()
		{
			currentStep.ForceRefreshState();
		}

		public void HideIfGeneral()
		{
			currentStep.HideIfGeneral();
		}

		public void Initialize()
		{
			currentStep.Initialize();
		}
		
		public bool IsDesignerEditable()
		{
			return currentStep.IsDesignerEditable();
		}
		
		public void OnSubStepAdded(IWizardStep substep)
		{
			currentStep.OnSubStepAdded(substep);
		}

		public void OnSubStepRemoved(IWizardStep item)
		{
			currentStep.OnSubStepRemoved(item);
		}

		public void RefreshState()
		{
			currentStep.RefreshState();
		}

		public void Reset()
		{
			currentStep.Reset();
		}		
		
		public void RunInitializeScript()
		{
			currentStep.RunInitializeScript();
		}
		
		public bool RunOnNavigatingConditions()
		{
			return currentStep.RunOnNavigatingConditions();
		}
		
		public void Save()
		{
			currentStep.Save();
		}
		
		#endregion step as state holder

		#region step as component aggregate

		/// <summary>
		/// Reads ChildComponents through the IWizardComponent view of the step, matching the
		/// interface this wrapper exposes.
		/// </summary>
		public ICollection<IWizardComponent> ChildComponents
		{
			get
			{
				return ((IWizardComponent)currentStep).ChildComponents;
			}
		}

		public bool ClearValueAfterDisconnect
		{
			get
			{
				return currentStep.ClearValueAfterDisconnect;
			}
		}

		public int Column
		{
			get
			{
				return currentStep.Column;
			}
			set
			{
				currentStep.Column = value;
			}
		}

		public int ColumnSpan
		{
			get
			{
				return currentStep.ColumnSpan;
			}
			set
			{
				currentStep.ColumnSpan = value;
			}
		}

		public string Comment
		{
			get
			{
				return currentStep.Comment;
			}
			set
			{
				currentStep.Comment = value;
			}
		}

		public IConfiguration Configuration
		{
			get
			{
				return currentStep.Configuration;
			}
		}

		public ConfigurationItem ConfigurationItem
		{
			get
			{
				return currentStep.ConfigurationItem;
			}
		}

		public IWizardContext Context
		{
			get
			{
				return currentStep.Context;
			}
			set
			{
				currentStep.Context = value;
			}
		}

		public System.Windows.Forms.Control Control
		{
			get
			{
				return currentStep.Control;
			}
		}

		public int CurrentConfigpkgLanguageEnum
		{
			get
			{
				return currentStep.CurrentConfigpkgLanguageEnum;
			}
		}

		public int CurrentDriveLanguageEnum
		{
			get
			{
				return currentStep.CurrentDriveLanguageEnum;
			}
		}

		public string DataBinding
		{
			get
			{
				return currentStep.DataBinding;
			}
		}

		public string DefaultValue
		{
			get
			{
				return currentStep.DefaultValue;
			}
			set
			{
				currentStep.DefaultValue = value;
			}
		}

		public string Description
		{
			get
			{
				return currentStep.Description;
			}
			set
			{
				currentStep.Description = value;
			}
		}

		public List<ICondition> DisplayConditions
		{
			get
			{
				return currentStep.DisplayConditions;
			}
		}

		public string DisplayName
		{
			get
			{
				return currentStep.DisplayName;
			}
			set
			{
				currentStep.DisplayName = value;
			}
		}

		public List<ICondition> EnableConditions
		{
			get
			{
				return currentStep.EnableConditions;
			}
		}

		public bool Enabled
		{
			get
			{
				return currentStep.Enabled;
			}
			set
			{
				currentStep.Enabled = value;
			}
		}

		public IExpressionEvaluator ExpressionEvalutor
		{
			get
			{
				return currentStep.ExpressionEvalutor;
			}
		}

		public string Identyfier
		{
			get
			{
				return currentStep.Identyfier;
			}
			set
			{
				currentStep.Identyfier = value;
			}
		}

		public bool IsConnected
		{
			get
			{
				return currentStep.IsConnected;
			}
		}

		public bool IsControlCreated
		{
			get
			{
				return currentStep.IsControlCreated;
			}
		}

		public bool IsDataBound
		{
			get
			{
				return currentStep.IsDataBound;
			}
		}

		public bool IsDesignMode
		{
			get
			{
				return currentStep.IsDesignMode;
			}
			set
			{
				currentStep.IsDesignMode = value;
			}
		}

		public bool IsDisplayed
		{
			get
			{
				return currentStep.IsDisplayed;
			}
		}

		public bool IsDriveBound
		{
			get
			{
				return currentStep.IsDriveBound;
			}
		}

		/// <summary>
		/// Explicit implementation, so the member is reached only through an IWizardComponent
		/// reference. It returns the same currentStep.Config as the public IStepConfig property.
		/// </summary>
		IComponentConfig IWizardComponent.Config
		{
			get
			{
				return currentStep.Config;
			}
		}

		public ControlMode Mode
		{
			get
			{
				return currentStep.Mode;
			}
			set
			{
				currentStep.Mode = value;
			}
		}

		/// <summary>
		/// This and the other action-list properties hand back the step's lists directly. Actions
		/// added through the wrapper therefore belong to the step current at that moment.
		/// </summary>
		public List<IAction> OnApplyActions
		{
			get
			{
				return currentStep.OnApplyActions;
			}
		}

		public List<IAction> OnClickActions
		{
			get
			{
				return currentStep.OnClickActions;
			}
		}

		public List<IAction> OnDisplayActions
		{
			get
			{
				return currentStep.OnDisplayActions;
			}
		}

		public List<IAction> OnHideActions
		{
			get
			{
				return currentStep.OnHideActions;
			}
		}

		public List<IAction> OnInitializeActions
		{
			get
			{
				return currentStep.OnInitializeActions;
			}
		}

		public List<IAction> OnValueChangeActions
		{
			get
			{
				return currentStep.OnValueChangeActions;
			}
		}

		public IPackage Package
		{
			get
			{
				return currentStep.Package;
			}
			set
			{
				currentStep.Package = value;
			}
		}

		public IWizardComponent ParentComponent
		{
			get
			{
				return currentStep.ParentComponent;
			}
			set
			{
				currentStep.ParentComponent = value;
			}
		}

		public IWizardStep ParentStep
		{
			get
			{
				return currentStep.ParentStep;
			}
			set
			{
				currentStep.ParentStep = value;
			}
		}

		public int Row
		{
			get
			{
				return currentStep.Row;
			}
			set
			{
				currentStep.Row = value;
			}
		}

		public int RowSpan
		{
			get
			{
				return currentStep.RowSpan;
			}
			set
			{
				currentStep.RowSpan = value;
			}
		}

		public string TranslatedDefaultValue
		{
			get
			{
				return currentStep.TranslatedDefaultValue;
			}
			set
			{
				currentStep.TranslatedDefaultValue = value;
			}
		}

		public string TranslatedDescription
		{
			get
			{
				return currentStep.TranslatedDescription;
			}
			set
			{
				currentStep.TranslatedDescription = value;
			}
		}

		public string TranslatedDisplayName
		{
			get
			{
				return currentStep.TranslatedDisplayName;
			}
			set
			{
				currentStep.TranslatedDisplayName = value;
			}
		}

		/// <summary>
		/// The value is read from and written to the current step. After switching steps, Value
		/// reflects the new step, not what was last written here.
		/// </summary>
		public string Value
		{
			get
			{
				return currentStep.Value;
			}
			set
			{
				currentStep.Value = value;
			}
		}

		public string ValueMeaning
		{
			get
			{
				return currentStep.ValueMeaning;
			}
		}

		public bool ValueRequired
		{
			get
			{
				return currentStep.ValueRequired;
			}
			set
			{
				currentStep.ValueRequired = value;
			}
		}

		public ConfigurationItemValueType ValueType
		{
			get
			{
				return currentStep.ValueType;
			}
		}

		public bool Visible
		{
			get
			{
				return currentStep.Visible;
			}
			set
			{
				currentStep.Visible = value;
			}
		}

		public bool WriteDefault
		{
			get
			{
				return currentStep.WriteDefault;
			}
			set
			{
				currentStep.WriteDefault = value;
			}
		}

		public void AddControl(IWizardComponent component)
		{
			currentStep.AddControl(component);
		}

		public void ChildComponentAdded(IWizardComponent component)
		{
			currentStep.ChildComponentAdded(component);
		}

		/// <summary>
		/// Returns the step's own clone, not a new wrapper. The clone is neither recorded in
		/// wizardSteps nor made current.
		/// </summary>
		public IWizardComponent Clone()
		{
			return currentStep.Clone();
		}

		/// <summary>
		/// Connects only the current step. A step made current later is not connected by this
		/// wrapper.
		/// </summary>
		public void Connect(IWizardContext context)
		{
			currentStep.Connect(context);
		}

		public string ConvertValueToControlFormatValue(DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.FormattedValue value)
		{
			return currentStep.ConvertValueToControlFormatValue(value);
		}

		public System.Windows.Forms.Control CreateControl()
		{
			return currentStep.CreateControl();
		}

		public ConfigurationItemInfo CreateTranslatedConfigurationItemInfo()
		{
			return currentStep.CreateTranslatedConfigurationItemInfo();
		}

		public void Display()
		{
			currentStep.Display();
		}

		/// <summary>
		/// Runs the step's Python methods. The recursive variant below does the same through the
		/// step's own recursion, with no walk over wizardSteps here.
		/// </summary>
		public void ExecutePythonMethods()
		{
			currentStep.ExecutePythonMethods();
		}

		public void ExecutePythonMethodsRecursively()
		{
			currentStep.ExecutePythonMethodsRecursively();
		}

		public string FetchTranslatedDefaultValue()
		{
			return currentStep.FetchTranslatedDefaultValue();
		}

		public string FetchTranslatedDescription()
		{
			return currentStep.FetchTranslatedDescription();
		}

		public string FetchTranslatedDisplayName()
		{
			return currentStep.FetchTranslatedDisplayName();
		}

		public void FillDriveLanguageTranslations(DRAVEVIO.WizardEngine.Api.IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
		{
			currentStep.FillDriveLanguageTranslations(driveLanguageTranslationsProvider);
		}

		public void Hide()
		{
			currentStep.Hide();
		}

		public void HideOnTree()
		{
			currentStep.HideOnTree();
		}

		public void InitializeComponentForStepLoading()
		{
			currentStep.InitializeComponentForStepLoading();
		}

		public bool IsFilledIn()
		{
			return currentStep.IsFilledIn();
		}

		public bool IsWritingToProject()
		{
			return currentStep.IsWritingToProject();
		}

		public bool MustBeFilled()
		{
			return currentStep.MustBeFilled();
		}

		public void OnApplicationLanguageChanged()
		{
			currentStep.OnApplicationLanguageChanged();
		}

		/// <summary>
		/// Passes the language number through unchanged; no range check is made here.
		/// </summary>
		public void OnConfigpkgLanguageChanged(int languageEnum)
		{
			currentStep.OnConfigpkgLanguageChanged(languageEnum);
		}

		public void OnDriveLanguageChanged(int languageEnum)
		{
			currentStep.OnDriveLanguageChanged(languageEnum);
		}

		public void PrepareEvaluation(IExpressionEvaluator evaluator)
		{
			currentStep.PrepareEvaluation(evaluator);
		}

		public void Refresh()
		{
			currentStep.Refresh();
		}

		public void RefreshTranslatedTexts()
		{
			currentStep.RefreshTranslatedTexts();
		}

		public void RunDisplayConditions()
		{
			currentStep.RunDisplayConditions();
		}

		public void RunEnableConditions()
		{
			currentStep.RunEnableConditions();
		}

		public bool RunOnApplyActions()
		{
			return currentStep.RunOnApplyActions();
		}

		public void RunOnDisplayActions()
		{
			currentStep.RunOnDisplayActions();
		}

		public void RunOnInitializeActions()
		{
			currentStep.RunOnInitializeActions();
		}

		/// <summary>
		/// Hands the configuration item straight to the step; null handling is left to the step.
		/// </summary>
		public void SetValue(ConfigurationItem item)
		{
			currentStep.SetValue(item);
		}

		public string TranslatedValueMeaningBuilder(string val)
		{
			return currentStep.TranslatedValueMeaningBuilder(val);
		}

		public void UpdateDynamicProperties()
		{
			currentStep.UpdateDynamicProperties();
		}

		public void UpdateTranslatedDefaultValue(string translatedText)
		{
			currentStep.UpdateTranslatedDefaultValue(translatedText);
		}

		public void UpdateTranslatedDescription(string translatedText)
		{
			currentStep.UpdateTranslatedDescription(translatedText);
		}

		public void UpdateTranslatedDisplayName(string translatedText)
		{
			currentStep.UpdateTranslatedDisplayName(translatedText);
		}

		public string ValueMeaningBuilder(string val)
		{
			return currentStep.ValueMeaningBuilder(val);
		}

		#endregion step as component aggregate
	
		#region step as node in wizard tree

		/// <summary>
		/// Children, Order and Parent come from the current step, so the wrapper takes the step's
		/// position in the tree rather than keeping one of its own.
		/// </summary>
		public IEnumerable<IWizardStep> Children
		{
			get
			{
				return currentStep.Children;
			}
		}

		/// <summary>
		/// The only forwarding member that tolerates a null target: null counts as destroyed, and
		/// otherwise the step's own flag is returned.
		/// </summary>
		public bool IsDestroyed
		{
			get
			{
				return currentStep == null || currentStep.IsDestroyed;
			}
		}

		public int Order
		{
			get
			{
				return currentStep.Order;
			}
			set
			{
				currentStep.Order = value;
			}
		}

		public IWizardStep Parent
		{
			get
			{
				return currentStep.Parent;
			}
		}

		#endregion step as node in wizard tree
	}
}

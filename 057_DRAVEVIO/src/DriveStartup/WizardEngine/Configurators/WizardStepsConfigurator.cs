/*
 * Builds the wizard's step tree from an ordered set of packages and takes it down again. Configure
 * handles one package at a time. For each package it gets a fresh loader and loads the step
 * definitions. It creates a component scope, a configuration, and selection-list and
 * board-structure containers, all keyed by one identifier. It wires evaluation and step-applied
 * events, then merges the top-level steps into a StepsComposer and registers configpkg and
 * drive-language translations. Unconfigure invalidates the loaders, disposes the root steps,
 * destroys all scopes and clears translations. Dispose releases the event handler and UI service
 * and drops all references.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.Steps;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.WizardEngine.Configurators
{
    [ExecutionOrder(Order = int.MaxValue - 1)]
    public class WizardStepsConfigurator : IPackageConfigurable<PackageInformation>, IDisposable
    {
        protected IDriveLanguageTranslationsProviderFactory m_driveLanguageTranslationsProviderFactory;
        protected IConfigpkgLanguageService m_configpkgLanguageService;
        protected IConfigpkgTranslationService m_configpkgTranslationService;
        private Implementation.IApplicationPythonApiConfigurator _applicationPythonApiConfigurator;
        private ICommonBoardStructureContainersManager _commonBoardStructureContainersManager;
        private IConfigurationManager _configurationManager;
        private ServiceFactory<IWizardStepsLoader> _loaderFactory;
        /// <summary>
        /// Configure adds one loader per package, so Unconfigure can invalidate each of them later.
        /// </summary>
        private List<IWizardStepsLoader> _loaders = new List<IWizardStepsLoader>();
        private ISelectionListContainersManager _selectionListContainersManager;
        private IStepEventHandler<StepAppliedEventArgs> _stepAppliedEventHandler;
        private ComponentScopeManager<IWizardStep> _stepsScopeManager;
        /// <summary>
        /// Is null before the first Configure and after Dispose, and an empty list after
        /// Unconfigure.
        /// </summary>
        private IEnumerable<IWizardStep> _rootSteps;
        /// <summary>
        /// Optional. Configure shows a status message only when it is set, and Dispose disposes
        /// whatever instance was assigned here.
        /// </summary>
        private IUIService _uiService;
        /// <summary>
        /// Is set only when Dispose(bool) runs with disposing true.
        /// </summary>
        private bool m_isDisposed;

        // Konstruktor:
        public WizardStepsConfigurator(ServiceFactory<IWizardStepsLoader> loaderFactory, ComponentScopeManager<IWizardStep> stepsScopeManager, IConfigurationManager configurationManager, IStepEventHandler<StepAppliedEventArgs> stepAppliedEventHandler, IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService, IDriveLanguageTranslationsProviderFactory driveLanguageTranslationsProviderFactory, Implementation.IApplicationPythonApiConfigurator applicationPythonApiConfigurator, ISelectionListContainersManager selectionListContainersManager, ICommonBoardStructureContainersManager commonBoardStructureContainersManager)
        {
            _commonBoardStructureContainersManager = commonBoardStructureContainersManager;
            _selectionListContainersManager = selectionListContainersManager;
            _loaderFactory = loaderFactory;
            _stepsScopeManager = stepsScopeManager;
            _configurationManager = configurationManager;
            _stepAppliedEventHandler = stepAppliedEventHandler;
            m_configpkgLanguageService = configpkgLanguageService;
            m_configpkgTranslationService = configpkgTranslationService;
            m_driveLanguageTranslationsProviderFactory = driveLanguageTranslationsProviderFactory;
            _applicationPythonApiConfigurator = applicationPythonApiConfigurator;
        }

        public IEnumerable<IWizardStep> RootSteps
        {
            get { return _rootSteps; }
            private set { _rootSteps = value; }
        }

        public IUIService UIService
        {
            get { return _uiService; }
            set { _uiService = value; }
        }

        protected bool IsDisposed
        {
            get { return m_isDisposed; }
            private set { m_isDisposed = value; }
        }

        public void Configure(IEnumerable<PackageInformation> packageInformation)
        {
            if (UIService != null)
                UIService.ShowStatus(Translator.Translate("STR_WIZARDSTEPCONFIGURATOR_MSG_CONFIGURATION_LOADING"));
            // Materialised once so the loop can index it and can count earlier packages through
            // Take.
            var packageInfo = packageInformation.ToList();
            // The composer receives the number of packages whose IsCommonFieldReport flag is set.
            var steps = new StepsComposer(packageInfo.Count(item => item.Package.IsCommonFieldReport));
            // Translations are cleared once, so every package's configpkg translations stay registered.
            m_configpkgTranslationService.ClearAllTranslations();

            for (int packageIndex = 0; packageIndex < packageInfo.Count; packageIndex++)
            {
                var package = packageInfo[packageIndex].Package;
                IEnumerable<IWizardStep> substeps;
                // Counts earlier packages with the same version. For versions A, B, A the first
                // package gets 0 and the third gets 1, so two packages of the same version still
                // get distinct identifiers.
                var packageSameVersionsBeforeMe = packageInfo.Take(packageIndex).Count(x => x.Package.Version == package.Version);
                string configurationIdentifier = ConfigurationHelper.BuildIdentyfier(package.Version, packageSameVersionsBeforeMe);
                // The scope, configuration and both containers created below all share this
                // identifier.
                var stepsScope = _stepsScopeManager.CreateComponentScope(configurationIdentifier);

                var stepsLoader = _loaderFactory();
                _loaders.Add(stepsLoader);

                substeps = stepsLoader.LoadSteps(package.StepsDefinition.FullPath);

                // Flattens the loaded tree through SubSteps, so nested steps are also registered,
                // configured and wired, not just the top level.
                List<IWizardStep> allStepsRecursive = substeps.Descendants(x => x.SubSteps).ToList();

                // Ties every step in the tree, plus the identifier itself, to a single
                // configuration. The package version and source are then stored on it.
                var configuration = RegisterForSingleConfiguration(allStepsRecursive, configurationIdentifier);
                configuration.Set(ConfigurationConstants.PackageVersion, package.Version);
                configuration.Set("PackageSource", packageInfo[packageIndex].Identyfier);
                configuration.Identyfier = configurationIdentifier;

                _selectionListContainersManager.Create(configurationIdentifier);
                _commonBoardStructureContainersManager.Create(configurationIdentifier);

                // Every step is registered in the scope before the Python API configurator
                // receives that scope.
                allStepsRecursive.ForEach(step => RegisterComponent(stepsScope, step));
                _applicationPythonApiConfigurator.ConfigurePackageVariables(package.ExpressionEvaluator, stepsScope, configuration, package);
                // Each step gets an OnPrepareEvaluation handler that tells the evaluator which
                // step is being evaluated.
                allStepsRecursive.ForEach(CreatePrepareEvaluationHandler(stepsScope, configuration, package));
                allStepsRecursive.ForEach(RegisterStepApplied);
                allStepsRecursive.ForEach(step => step.Package = package);
                // Connect is called only after every step has been registered, configured,
                // subscribed and given its package.
                stepsLoader.Connect();

                // Only the top-level steps go to the composer; nested steps stay reachable through
                // SubSteps.
                steps.Aggregate(substeps);

                // Walks each top-level step recursively, adding the configpkg translations of
                // every substep and child component.
                foreach (var step in substeps)
                {
                    RegisterStepTranslations(step);
                }

                // Drive-language translations are fetched by package version, so packages of the
                // same version receive the same provider.
                IDriveLanguageTranslationsProvider driveTranslations = m_driveLanguageTranslationsProviderFactory.Get(package.Version);
                foreach (var step in substeps)
                {
                    FillDriveTranslations(step, driveTranslations);
                }
            }
            // Runs once, after all packages have been merged, on every item in the composer's
            // content.
            steps.Content.ForEach(x => x.HideIfGeneral());


            // ToList copies the composed steps before the composer is cleared, so RootSteps keeps
            // its entries.
            RootSteps = steps.AllSteps.ToList();
            steps.Clear();
        }

        public void Unconfigure()
        {
            // Invalidate is called on loaders only here. Dispose just drops the list.
            _loaders.ForEach(t => t.Invalidate());
            _loaders.Clear();

            if (RootSteps != null)
            {
                // Copied to a list before disposing each step, so the enumeration does not depend
                // on the original sequence.
                RootSteps.ToList().ForEach(t => t.Dispose());
            }

            _stepsScopeManager.DestroyAll();
            m_configpkgTranslationService.ClearAllTranslations();

            // Left as an empty list rather than null, so readers of RootSteps after Unconfigure
            // can enumerate it.
            RootSteps = new List<IWizardStep>();
        }

        private void FillDriveTranslations(IWizardComponent c, IDriveLanguageTranslationsProvider d)
        {
            c.FillDriveLanguageTranslations(d);
        }

        private Action<IWizardStep> CreatePrepareEvaluationHandler(IComponentScope<IWizardStep> stepsScope, Configuration.IConfiguration configuration, DRAVEVIO.WizardEngine.Api.Packaging.IPackage package)
        {
            // The lambda captures the step, so each subscription sets its own step as current when
            // evaluation is prepared.
            return step => { step.OnPrepareEvaluation += expressionEvaluator => expressionEvaluator.SetCurrentStep(step); };
        }


        private IConfiguration RegisterForSingleConfiguration(List<IWizardStep> allStepsRecursive, string configurationIdentifier)
        {
            // Union removes duplicates and appends the configuration identifier as one extra token
            // alongside the steps.
            IEnumerable<object> allTokens = allStepsRecursive.OfType<object>().Union(new[] { configurationIdentifier });

            return _configurationManager.RegisterForSingleConfiguration(allTokens);
        }

        private void RegisterComponent(IComponentScope<IWizardStep> stepsScope, IWizardStep step)
        {
            stepsScope.RegisterComponent(step);
        }

        /// <summary>
        /// Recurses through SubSteps. RegisterTranslations then recurses through each step's
        /// ChildComponents, so both hierarchies are covered.
        /// </summary>
        private void RegisterStepTranslations(IWizardStep step)
        {
            RegisterTranslations(step);
            foreach (var subStep in step.SubSteps)
            {
                RegisterStepTranslations(subStep);
            }
        }

        private void RegisterTranslations(IWizardComponent c)
        {
            m_configpkgTranslationService.AddTranslations(c.Config.ConfigpkgTranslations);
            foreach (var childComponent in c.ChildComponents)
            {
                RegisterTranslations(childComponent);
            }
        }

        #region IDisposable

        /// <summary>
        /// Does nothing when disposing is false or when already disposed, so repeated Dispose calls
        /// are harmless. IsDisposed is set only at the end of the disposing branch.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_loaders != null)
                    {
                        _loaders.Clear();
                        _loaders = null;
                    }

                    if (_stepAppliedEventHandler != null)
                    {
                        // The step-applied handler that RegisterStepApplied subscribed to every
                        // step is disposed here.
                        _stepAppliedEventHandler.Dispose();
                        _stepAppliedEventHandler = null;
                    }

                    if (UIService != null)
                    {
                        UIService.Dispose();
                        UIService = null;
                    }

                    RootSteps = null;
                    m_driveLanguageTranslationsProviderFactory = null;
                    m_configpkgLanguageService = null;
                    m_configpkgTranslationService = null;
                    _applicationPythonApiConfigurator = null;
                    _commonBoardStructureContainersManager = null;
                    _configurationManager = null;
                    _loaderFactory = null;
                    _selectionListContainersManager = null;
                    _stepsScopeManager = null;
                    IsDisposed = true;
                }
            }
        }


        /// <summary>
        /// Disposes of the resources.
        /// </summary>
        /// <remarks>
        /// Uses Disposable Pattern (more info: See http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx and http://msdn.microsoft.com/en-us/library/System.idisposable.aspx).
        /// No need to override this method since it will internally call Dispose(bool disposing).
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Every step of every package is subscribed to the same shared handler.
        /// </summary>
        private void RegisterStepApplied(IWizardStep step)
        {
            step.StepApplied += _stepAppliedEventHandler.Handle;
        }
    }
}

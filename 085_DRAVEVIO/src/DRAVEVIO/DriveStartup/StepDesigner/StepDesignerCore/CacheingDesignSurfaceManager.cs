using Autofac;

using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core.Api;

using Microsoft.Practices.Prism.PubSubEvents;

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore
{
    /// <summary>
    /// Stores stable references to created designer surfaces.
    /// </summary>
    public class CacheingDesignSurfaceManager : DesignSurfaceManager, ICacheingDesignSurfaceManager
    {
        private readonly ClipboardStore<IWizardComponent> clipboardStore;
        private readonly DesignerEngine designerEngine;
        private readonly Dictionary<IWizardStep, DesignSurface> cachedSurfaces;
        private readonly IEventAggregator eventAggregator;
        private readonly IDSLoggerManager logger;
        private readonly DesignerSelectionChangedEvent designerSelectionChangedEvent;
        private readonly IToolboxService toolboxService;
        private readonly Lazy<IUIService> uiService;
        private BasicHostLoader surfaceLoader;

        /// <summary>
        /// Initializes a new instance of the <see cref="CacheingDesignSurfaceManager"/> class.
        /// </summary>
        /// <param name="context">The <see cref="IComponentContext"/> instance used to locate types at runtime.</param>
        /// <param name="desginerEngine">The <see cref="DesignerEngine"/> instance used for communications between the viewmodel and designer view.</param>
        /// <param name="toolbox">The <see cref="IToolboxService"/> instance that provides tool information to the designer.</param>
        /// <param name="eventAggregator">The <see cref="IEventAggregator"/> instance used by the service providers to handle events.</param>
        /// <param name="configpkgLanguageChangedEvent">The <see cref="ConfigpkgWorkingLanguageChangedEvent"/> instance.</param>
        /// <param name="uiService">Instance of <see cref="IUIService"/>.</param>
        /// <param name="loggerManager">Instance of <see cref="IDSLoggerManager"/>.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CacheingDesignSurfaceManager(IComponentContext context, DesignerEngine desginerEngine, IToolboxService toolbox, IEventAggregator eventAggregator, DRAVEVIO.DriveStartup.Services.Api.ConfigpkgWorkingLanguageChangedEvent configpkgLanguageChangedEvent, Lazy<IUIService> uiService, IDSLoggerManager loggerManager)
        {
            clipboardStore = new ClipboardStore<IWizardComponent>();

            logger = loggerManager;

            this.uiService = uiService;
            
            this.designerEngine = desginerEngine;

            this.toolboxService = toolbox;

            this.eventAggregator = eventAggregator;

            cachedSurfaces = new Dictionary<IWizardStep, DesignSurface>();

            // Hooked before any surface exists; OnSelectionChanged relies on ActiveDesignSurface
            // being set first.
            SelectionChanged += OnSelectionChanged;

            // Delivered on the UI thread, since removing a surface disposes designer controls.
            eventAggregator.GetEvent<StepUnregisteredEvent>().Subscribe(StepChangedOnStepUnregistered, ThreadOption.UIThread);

            // Runs on the publisher's thread and keeps a strong reference, so this manager stays
            // subscribed for as long as the event lives.
            configpkgLanguageChangedEvent.Subscribe(configpkgLanguageChanged, ThreadOption.PublisherThread, true);

            this.designerSelectionChangedEvent = eventAggregator.GetEvent<DesignerSelectionChangedEvent>();
            // No thread option is given, so the handler runs on the thread of whoever publishes.
            designerSelectionChangedEvent.Subscribe(OnDesignerSelectionChanged);
        }

        /// <summary>
        /// Occurs whenever a change to one of the cached surfaces is detected.
        /// </summary>
        public event EventHandler OnChange = delegate { };

        /// <summary>
        /// Gets the current <see cref="IWizardStep"/> instance being managed by the <see cref="CacheingDesignSurfaceManager"/>.
        /// </summary>
        protected IWizardStep CurrentStep { get; private set; }

        /// <summary>
        /// Adds a service to the designer's service container.
        /// </summary>
        /// <param name="serviceType">The type of service being added.</param>
        /// <param name="serviceInstance">An instance of the service being added.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddService(Type serviceType, object serviceInstance)
        {
            // Services added here go into the manager's shared container, which every surface it
            // creates uses as its parent provider.
            ServiceContainer.AddService(serviceType, serviceInstance);
        }

        /// <summary>
        /// Gets the <see cref="DesignSurface"/> provided by the <see cref="CacheingDesignSurfaceManager"/> for the given <see cref="IWizardStep"/>.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> instance to provide a <see cref="DesignSurface"/> for.</param>
        /// <returns>Returns a <see cref="DesignSurface"/> instance for the given <see cref="IWizardStep"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DesignSurface GetDesignSurface(IWizardStep step)
        {
            DesignSurface surface;

            if (!cachedSurfaces.ContainsKey(step))
            {
                surface = CreateDesignSurfaceFor(step);
            }
            else
            {
                surface = GetCachedDesignSurfaceFor(step);
            }

            // Setting ActiveDesignSurface before AddChangeListeners matters, since that method
            // reads the designer host from the active surface rather than from its argument.
            ActiveDesignSurface = surface;
            CurrentStep = step;

            // Runs on every call, for cached surfaces too, so each later request for the same step
            // adds another set of handlers and OnChange is raised once per set for a single edit.
            AddChangeListeners(surface);

            return surface;
        }

        /// <summary>
        /// Releases all surfaces managed by the <see cref="CacheingDesignSurfaceManager"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseAllSurfaces()
        {
            // Only the cache is cleared; the surfaces are not disposed here, and the next request
            // for any step builds a new surface.
            cachedSurfaces.Clear();
        }

        /// <summary>
        /// Removes a <see cref="DesignSurface"/> from the collection of cached instances.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> containing the <see cref="DesignSurface"/> to remove.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDesignSurface(IWizardStep step)
        {
            // A step with no cached surface is ignored, so removing the same step twice is
            // harmless.
            if (ContainsDesignSurfaceFor(step))
            {
                // The surface is read before its entry is removed, because afterwards the lookup
                // would throw KeyNotFoundException.
                var surface = GetCachedDesignSurfaceFor(step);

                RemoveCachedDesignSurfaceFor(step);

                // Disposed only after leaving the cache, so GetDesignSurface can never return a
                // disposed surface for this step; a later request creates a new one.
                surface.Dispose();
            }
        }

        /// <summary>
        /// Creates a new <see cref="DesignSurface"/> instance for the given <see cref="IWizardStep"/>.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> to create the <see cref="DesignSurface"/> for.</param>
        /// <returns>Returns a <see cref="DesignSurface"/> instance for the given <see cref="IWizardStep"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DesignSurface CreateDesignSurfaceFor(IWizardStep step)
        {
            DesignSurface designSurface;

            try
            {
                ServiceContainer serviceContainer = new ServiceContainer();

                // The loader is passed through a field because CreateDesignSurfaceCore is called
                // by the base class and takes only the parent provider.
                surfaceLoader = new BasicHostLoader(typeof(UserControl), step);

                designSurface = CreateDesignSurface(serviceContainer);

                // Dictionary.Add throws on a duplicate step; GetDesignSurface only calls this
                // after ContainsKey returned false.
                cachedSurfaces.Add(step, designSurface);
            }
            finally
            {
                // Clearing the field in finally keeps one step's loader from being handed to a
                // later surface, even when creation throws.
                surfaceLoader = null;
            }

            return designSurface;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override DesignSurface CreateDesignSurfaceCore(IServiceProvider parentProvider)
        {
            // Called from inside CreateDesignSurface, so it reads the loader that
            // CreateDesignSurfaceFor stored just before; outside that call surfaceLoader is null
            // and the new surface would get no loader.
            return new StepDesignerDesignSurface(surfaceLoader, toolboxService, designerEngine, parentProvider, clipboardStore, uiService.Value, logger);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The base class raises SelectionChanged for the active surface, so
            // ActiveDesignSurface is expected to be set here.
            var selectionService = ActiveDesignSurface.GetService<ISelectionService>();

            if (selectionService != null)
            {
                var designerHost = ActiveDesignSurface.GetService<IDesignerHost>();

                if (designerHost != null)
                {
                    // When the root UserControl is selected, subscribers get the step's Config
                    // instead of the control, or null when no step is current.
                    if (ReferenceEquals(designerHost.RootComponent, selectionService.PrimarySelection))
                    {
                        designerSelectionChangedEvent.Publish(new DesignerSelectionChangedEventArgs(CurrentStep == null ? null : CurrentStep.Config, null));
                    }
                    else
                    {
                        designerSelectionChangedEvent.Publish(new DesignerSelectionChangedEventArgs(selectionService.PrimarySelection, null));
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDesignerSelectionChanged(object sender)
        {
            // A null sender clears the selection on the active surface; any other sender,
            // including this class's own publishes, is ignored, so the two handlers do not loop.
            if (sender == null && ActiveDesignSurface != null)
            {
                var selectionService = ActiveDesignSurface.GetService<ISelectionService>();

                // Passing null with Replace empties the current selection.
                selectionService.SetSelectedComponents(null, SelectionTypes.Replace);
            }
        }

        /// <summary>
        /// Gets a cached <see cref="DesignSurface"/> for the given <see cref="IWizardStep"/>.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> to find the <see cref="DesignSurface"/> instance for.</param>
        /// <returns>Returns the <see cref="DesignSurface"/> found in the cache.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DesignSurface GetCachedDesignSurfaceFor(IWizardStep step)
        {
            // The indexer throws KeyNotFoundException for an unknown step; callers check
            // ContainsKey first.
            return cachedSurfaces[step];
        }

        /// <summary>
        /// Determines whether <see cref="CacheingDesignSurfaceManager"/> contains a <see cref="DesignSurface"/> instance for the given <see cref="IWizardStep"/>.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> to find the <see cref="DesignSurface"/> instance for.</param>
        /// <returns>Returns <c>True</c> if a <see cref="DesignSurface"/> is found; otherwise, returns <c>False</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ContainsDesignSurfaceFor(IWizardStep step)
        {
            return cachedSurfaces.ContainsKey(step);
        }

        /// <summary>
        /// Handles changes of the configpkg working language.
        /// </summary>
        /// <param name="c">The language change information.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void configpkgLanguageChanged(DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLanguageChangedEventArgument c)
        {
            // Steps that are already destroyed are skipped, so a language change that arrives
            // after a step is torn down does not reach it.
            if (CurrentStep != null && !CurrentStep.IsDestroyed)
            {
                CurrentStep.OnConfigpkgLanguageChanged((int)c.ConfigpkgLangaugeSourceItem.ConfigpkgLanguageEnum);
            }
        }

        /// <summary>
        /// Handle the changes made by <see cref="StepUnregisteredEvent" /> when step got unregistered in the side bar.
        /// </summary>
        /// <param name="step">The unregistered step.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StepChangedOnStepUnregistered(IWizardStep step)
        {
            // Logged before removal, so the entry appears even when no surface was cached for the
            // step.
            logger.LogInformation(Resources.StepDesignerResourcesLibrary.Resources.CaheingDesignSurfaceRemover,
                new object[] { step.TranslatedDisplayName });

            RemoveDesignSurface(step);
        }

        /// <summary>
        /// Handles the remove of a cached <see cref="DesignSurface"/> for the given <see cref="IWizardStep"/>.
        /// </summary>
        /// <param name="step">The <see cref="IWizardStep"/> to find the <see cref="DesignSurface"/> instance for.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveCachedDesignSurfaceFor(IWizardStep step)
        {
            logger.LogInformation(Resources.StepDesignerResourcesLibrary.Resources.CaheingDesignSurfaceUnCacher,
                new object[] { step.TranslatedDisplayName });

            cachedSurfaces.Remove(step);
        }

        /// <summary>
        /// Add listeners for component changes.
        /// </summary>
        /// <param name="designSurface">The <see cref="DesignSurface"/> where the changes occur.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddChangeListeners(DesignSurface designSurface)
        {
            // The host comes from ActiveDesignSurface, which GetDesignSurface has already set to
            // the same surface passed in here.
            var designerHost = ActiveDesignSurface.GetService<IDesignerHost>();

            var changeService = (IComponentChangeService)designSurface.GetService(typeof(IComponentChangeService));
            changeService.ComponentAdded += (s, e) =>
            {
                // Only edits made inside a designer transaction count as user changes; components
                // added or changed while a surface loads outside a transaction do not raise
                // OnChange.
                if (designerHost.InTransaction)
                {
                    OnChange?.Invoke(this, EventArgs.Empty);
                }
            };
            changeService.ComponentChanged += (s, e) =>
            {
                if (designerHost.InTransaction)
                {
                    OnChange?.Invoke(this, EventArgs.Empty);
                }
            };
            changeService.ComponentRemoved += (s, e) =>
            {
                if (designerHost.InTransaction)
                {
                    OnChange?.Invoke(this, EventArgs.Empty);
                }
            };
        }
    }
}

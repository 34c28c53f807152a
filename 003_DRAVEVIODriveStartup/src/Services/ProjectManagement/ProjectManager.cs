/*
 * Project manager for the drive wizard that keeps a copy-dongle-id state object for the current
 * project and forwards device connect and disconnect notifications to it. Connection events from
 * the event aggregator are handled on the UI thread: the current state is told first, then every
 * created wizard step is refreshed. Loading picks the Online or Offline state from live
 * connectivity. That choice is replaced by the NewProject state when a single-package project has
 * no non-blank value for one configuration item. Creating a project always uses NewProject.
 * Unloading clears the state, and Dispose removes both event subscriptions.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using Core.Lib.Extensions;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Linq;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    public class ProjectManager : WizardEngine.ProjectManager
    {
        /// <summary>
        /// Null until OnNewProjectCreated or OnProjectLoading assigns it, and reset on unload and
        /// dispose. OnProjectLoaded and InternalOnProjectLoading use it without a null check, so
        /// they depend on one of those two having run first.
        /// </summary>
        protected CopyDongleIdStateBase m_copyDongleIdState;
        protected DeviceConnectedEvent m_deviceConnectedEvent;
        protected DeviceDisconnectedEvent m_deviceDisconnectedEvent;
        private IDriveConnectivityService m_driveConnectivityService;
        private ICopyDongleIdsStateFactory m_copyDongleIdsStateFactory;

        public ProjectManager(ICombinedConfiguration configuration, IComponentScopeManager<IWizardStep> componentScopeManager, IEventAggregator eventAggregator, IPackageLoader<IPackage, PackageInformation> packageLoader, IDriveConnectivityService driveConnectivityService, IConfigurationManager configurationManager, IPackageManagementService packageManager, ICopyDongleIdsStateFactory copyDongleIdsStatesFactory, IConfigpkgLanguageService configpkgLanguageService, IConfigpkgTranslationService configpkgTranslationService, IDriveLanguageTranslationsProviderFactory driveLanguageTranslationsProviderFactory, IUIService uiService, ISelectionListContainersManager selectionListContainersManager, ICommonBoardStructureContainersManager commonBoardStructureContainersManager, IDSLoggerManager loggerManager)
            : base((IConfiguration)configuration, componentScopeManager, eventAggregator, packageLoader, configurationManager, packageManager, configpkgLanguageService, configpkgTranslationService, driveLanguageTranslationsProviderFactory, uiService, selectionListContainersManager, commonBoardStructureContainersManager, loggerManager)
        {
            m_driveConnectivityService = driveConnectivityService;
            m_deviceDisconnectedEvent = m_eventAggregator.GetEvent<DeviceDisconnectedEvent>();
            m_deviceConnectedEvent = m_eventAggregator.GetEvent<DeviceConnectedEvent>();
            m_copyDongleIdsStateFactory = copyDongleIdsStatesFactory;
            // Both events share one handler, and the UIThread option means step refreshes run on
            // the UI thread. If the aggregator returns no event, the null-conditional call simply
            // skips that subscription.
            m_deviceDisconnectedEvent?.Subscribe(OnConnectionChanged, ThreadOption.UIThread);
            m_deviceConnectedEvent?.Subscribe(OnConnectionChanged, ThreadOption.UIThread);
        }

        public void OnConnectionChanged(ConnectionStatus connectionStatus)
        {
            // With no project loaded there is no state, so a connection change only refreshes the
            // steps.
            if (m_copyDongleIdState != null)
            {
                m_copyDongleIdState.OnConnectionChanged(connectionStatus.IsConnected);
            }
            // Flattens every created component scope into its steps and refreshes each one,
            // whether or not a project is loaded.
            ComponentScopeManager.GetAllCreated()
                .SelectMany<IComponentScope<IWizardStep>, IWizardStep>(s => s)
                .ForEach(s => s.Refresh());
        }

        protected override ProjectInfo CreateProjectInfo()
        {
            return new global::DRAVEVIO.DriveStartup.Services.ProjectManager.DriveStartupProjectInfo();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // On the finalizer path (disposing false), managed subscriptions and references are
            // left alone.
            if (!disposing)
            {
                return;
            }
            if (m_deviceDisconnectedEvent != null)
            {
                // Unsubscribing needs the same method group that was subscribed. Nulling the field
                // afterwards makes a second Dispose skip this block.
                m_deviceDisconnectedEvent.Unsubscribe(OnConnectionChanged);
                m_deviceDisconnectedEvent = null;
            }
            if (m_deviceConnectedEvent != null)
            {
                m_deviceConnectedEvent.Unsubscribe(OnConnectionChanged);
                m_deviceConnectedEvent = null;
            }
            m_copyDongleIdState = null;
            m_driveConnectivityService = null;
            m_copyDongleIdsStateFactory = null;
        }

        protected virtual void InternalOnNewProjectCreated()
        {
            base.OnNewProjectCreated();
        }

        protected virtual bool InternalOnProjectLoading(Project project)
        {
            // Throws NullReferenceException if no state has been assigned yet.
            return m_copyDongleIdState.OnProjectLoading(project);
        }

        protected override void OnNewProjectCreated()
        {
            // The state gets its back-reference before the base creation logic runs, and it hears
            // OnProjectCreated only after that logic finishes.
            m_copyDongleIdState = m_copyDongleIdsStateFactory.GetState(CopyDongleIdState.NewProject);
            m_copyDongleIdState.ProjectManagementService = this;
            InternalOnNewProjectCreated();
            m_copyDongleIdState.OnProjectCreated();
        }

        protected override void OnProjectLoaded()
        {
            // The state is notified before the base class finishes loaded handling.
            m_copyDongleIdState.OnProjectLoaded();
            base.OnProjectLoaded();
        }

        protected override bool OnProjectLoading(Project project)
        {
            // Online or Offline is fixed at load time. Later connection changes reach this same
            // state through OnConnectionChanged instead of swapping it.
            m_copyDongleIdState = m_copyDongleIdsStateFactory.GetState(m_driveConnectivityService.IsConnectedToDevice
                ? CopyDongleIdState.Online
                : CopyDongleIdState.Offline);
            m_copyDongleIdState.ProjectManagementService = this;

            // Only projects with exactly one package are checked. For example, if that package's
            // item value is "  ", then hasItem is false and NewProject is used. Projects with zero
            // or several packages keep the connectivity-based state.
            if (project.Packages.Count() == 1)
            {
                string itemName = (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(16872);
                // Null configuration entries are skipped. The name match uses string.Equals, which
                // is ordinal and case-sensitive.
                bool hasItem = project.Packages[0].Configuration.ToList()
                    .Where(q => q != null && string.Equals(q.Name, itemName))
                    .Any(q => !string.IsNullOrWhiteSpace(q.Value));
                if (!hasItem)
                {
                    // The replacement state needs its own back-reference set again.
                    m_copyDongleIdState = m_copyDongleIdsStateFactory.GetState(CopyDongleIdState.NewProject);
                    m_copyDongleIdState.ProjectManagementService = this;
                }
            }

            // Goes through the virtual hook so that derived classes can wrap it. The state's
            // answer becomes the loading result.
            return InternalOnProjectLoading(project);
        }

        protected override void OnProjectUnloaded()
        {
            // Cleared before the base unload, so connection events arriving afterwards no longer
            // reach the old state.
            m_copyDongleIdState = null;
            base.OnProjectUnloaded();
        }
    }
}

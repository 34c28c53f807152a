/*
 * Base class for wizard states that reconcile the dongle IDs stored in a project with the IDs
 * reported by connected drive channels. Derived classes implement the connection and project
 * lifecycle hooks and call the protected helpers. The two copy helpers ask the factory for an
 * assignment strategy that fits the current channels and let it assign the IDs. When assignment
 * fails, one runs a caller-supplied cancel callback and the other closes drive communication.
 * CompareProjectDongleId reads the project's ControlUnit.dongle items and reports whether a
 * mismatch remains after the user is warned. The project management service must be set through
 * its property before it is read, and RefreshStepsStates updates the wizard steps afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;

using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;

using Core.Lib.Extensions;

using Microsoft.Practices.Prism.PubSubEvents;


namespace DRAVEVIO.DriveStartup.Services.Api.ProjectManagement
{
    /// <summary>
    /// State class compares devices connected with DS project and copy Dongle ID from the devices if applicable.
    /// </summary>
    public abstract class CopyDongleIdStateBase
    {
        #region Fields

        protected readonly IConfigurationManager m_configurationManager;
        protected readonly DongleIdSetEvent m_dongleIdSetEvent;
        protected readonly IDriveConnectivityService m_driveConnectivityService;
        protected readonly IDSLoggerManager m_loggerManager;
        protected readonly IUIService m_uiService;

        /// <summary>
        /// Only the factory and the steps scope are used directly by these helpers. The project
        /// management service is supplied after construction through its property.
        /// </summary>
        private readonly IDongleIdAssignmentStrategyFactory m_dongleIdAssignmentFactory;
        private IProjectManagementService m_projectManagementService;
        private IComponentScope<IWizardStep> m_stepsScope;

        #endregion Fields

        #region Constructors

        protected CopyDongleIdStateBase(IDriveConnectivityService driveConnectivityService,
                                     IConfigurationManager configurationManager,
                                     IUIService uiService,
                                     IComponentScope<IWizardStep> stepsScope,
                                     IDongleIdAssignmentStrategyFactory dongleIdAssignmentFactory,
                                     DongleIdSetEvent dongleIdSetEvent,
                                     IEventAggregator eventAggregator,
                                     IDSLoggerManager loggerManager)
        {
            m_loggerManager = loggerManager;

            m_driveConnectivityService = driveConnectivityService;
            m_configurationManager = configurationManager;
            m_uiService = uiService;
            m_dongleIdAssignmentFactory = dongleIdAssignmentFactory;
            m_dongleIdSetEvent = dongleIdSetEvent;
            StepsScope = stepsScope;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Outside callers can only write this property, and setting null throws ArgumentException.
        /// The private getter throws InvalidOperationException while no service has been set, so
        /// CompareProjectDongleId fails until a caller assigns one.
        /// </summary>
        public IProjectManagementService ProjectManagementService
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentException();
                }

                m_projectManagementService = value;
            }
            private get
            {
                if (m_projectManagementService == null)
                {
                    throw new InvalidOperationException("Project mangement service is not valid");
                }

                return m_projectManagementService;
            }
        }

        protected IComponentScope<IWizardStep> StepsScope
        {
            get { return m_stepsScope; }
            private set { m_stepsScope = value; }
        }

        #endregion Properties

        #region Methods

        public abstract void OnConnectionChanged(bool isConnected);

        public abstract void OnProjectCreated();

        public abstract void OnProjectLoaded();

        /// <summary>
        /// Run on project loading. If there are any missing dongles in the information that we already have, compare them to boards connected
        /// and copy from devices if applicable.
        /// </summary>
        public abstract bool OnProjectLoading(Project project);

        /// <summary>
        /// Compares all the dongles stored in DS project and dongles connected in real devices.
        /// </summary>
        protected bool CompareDongleIdsAndCopyFromBoardIfApplicable(Func<bool> cancelAction)
        {
            // If there aren't any channels created, there is not point in checking dongleId, since driver is not yet initialized
            if (!m_driveConnectivityService.IsConnectedToDevice)
            {
                return false;
            }

            if (!m_driveConnectivityService.Channels.Any())
            {
                return false;
            }

            // The factory picks a strategy from the current channels and configuration. The
            // strategy is then given the same channels, the configuration and the project
            // management service to carry out the assignment.
            IDongleIdAssignmentStrategy strategy = m_dongleIdAssignmentFactory.GetStrategy(m_driveConnectivityService.Channels, m_configurationManager);
            var dongleIdAssigned = strategy.AssignDongles(m_driveConnectivityService.Channels, m_configurationManager, m_projectManagementService);

            // On a failed assignment the caller-supplied cancelAction runs before false is
            // returned, and its own return value is ignored.
            if (!dongleIdAssigned)
            {
                cancelAction();
            }

            return dongleIdAssigned;
        }

        /// <summary>
        /// Returns true only when a device is connected, the project holds at least one dongle ID,
        /// DonglesIdsComparer finds the project and hardware IDs different, the project is
        /// single-drive, and ConfirmWarning returns false. Every other path returns false.
        /// </summary>
        protected bool CompareProjectDongleId(Project project)
        {
            string[] hardwareDongleIds;
            List<string> projectDongleIds;
            bool isMultiDriveProject;

            if (m_driveConnectivityService.IsConnectedToDevice)
            {
                // Hardware IDs are read only while connected, and channels with no ID are left
                // out.
                hardwareDongleIds = GetChannelsDongleIds();
            }
            else
            {
                return false;
            }

            projectDongleIds = GetDongleIdsFromProjectConfigurationItems(project).ToList();

            // The multi-drive flag and the package count come from the service's CurrentProject,
            // not from the project argument.
            isMultiDriveProject = ProjectManagementService.CurrentProject.IsMultiDriveProject();

            if (projectDongleIds == null)
            {
                return false;
            }

            if (projectDongleIds.Count() <= 0)
            {
                return false;
            }

            if (DonglesIdsComparer.AreDongleIdsTheSame(projectDongleIds, hardwareDongleIds, isMultiDriveProject, ProjectManagementService.CurrentProject.PackagesInformations.Count, m_loggerManager))
            {
                return false;
            }

            // For multi-drive projects a mismatch returns false without showing the warning.
            if (isMultiDriveProject)
            {
                return false;
            }

            if (m_uiService.ConfirmWarning(Translator.Translate("MSG_COPY_DEVICE_INFORMATION_CAPTION"), Translator.Translate("MSG_COPY_DEVICE_INFO_MDP")))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies Dongle IDs from the board but only if drives are connected.
        /// </summary>
        protected bool CopyDongleIdsFromBoardIfConnected(bool resetSteps = false)
        {
            if (!m_driveConnectivityService.IsConnectedToDevice)
            {
                return false;
            }

            if (!m_driveConnectivityService.Channels.Any())
            {
                return false;
            }

            IDongleIdAssignmentStrategy strategy = m_dongleIdAssignmentFactory.GetStrategy(m_driveConnectivityService.Channels, m_configurationManager);
            var dongleIdAssigned = strategy.AssignDongles(m_driveConnectivityService.Channels, m_configurationManager, m_projectManagementService);

            // Unlike CompareDongleIdsAndCopyFromBoardIfApplicable, a failed assignment here always
            // closes communication through OperationCanceled.
            if (!dongleIdAssigned)
            {
                OperationCanceled();
            }

            return dongleIdAssigned;
        }

        /// <summary>
        /// Closes drive communication and returns false, so a caller can return this result
        /// directly to report the cancellation.
        /// </summary>
        protected bool OperationCanceled()
        {
            m_driveConnectivityService.CloseCommunication();

            return false;
        }

        /// <summary>
        /// Every step refreshes its state before any step's Refresh runs, so each Refresh sees the
        /// updated states of all steps.
        /// </summary>
        protected void RefreshStepsStates()
        {
            m_stepsScope.ForEach(s => s.RefreshState());
            m_stepsScope.ForEach(s => s.Refresh());
        }

        /// <summary>
        /// With a single item, its value is split on ';' and empty pieces are dropped, so "A;B;"
        /// gives A and B. With several items, each item's whole value becomes one entry. With no
        /// items, the result is an empty list.
        /// </summary>
        private static IEnumerable<string> GetArrayOfDongles(object[] items)
        {
            if (items.Length == 1)
            {
                return ((ConfigurationItemInfo)items[0]).Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            }

            if (items.Length > 1)
            {
                return items.Select(d => (string)((ConfigurationItemInfo)d).Value).ToArray();
            }

            return new List<string>();
        }

        /// <summary>
        /// Returns ChannelInfo.DongleId variable values.
        /// </summary>
        private string[] GetChannelsDongleIds()
        {
            // Skips channels whose DongleId is null or empty. For example, channels with IDs "X",
            // "" and null yield only "X".
            return m_driveConnectivityService.Channels.Where(channel => !string.IsNullOrEmpty(channel.DongleId)).Select(channel => channel.DongleId).ToArray();
        }

        private IEnumerable<string> GetDongleIdsFromProjectConfigurationItems(Project project)
        {
            // Find all configuration items which are ndicating  dongle
            var allDongleConfigurationItems = project.GetConfigurationItems("ControlUnit.dongle");

            // Null items are removed before GetArrayOfDongles casts each one to
            // ConfigurationItemInfo, so the count it branches on excludes them.
            var allDongleConfigurationValues = allDongleConfigurationItems.Where(value => value != null);
            IEnumerable<string> projectDongleIds = GetArrayOfDongles(allDongleConfigurationValues.ToArray());
            return projectDongleIds;
        }

        #endregion Methods
    }
}

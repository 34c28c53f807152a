/*
 * Reacts to drive connection changes by comparing dongle ids and copying one from the board when
 * applicable, then closing drive communication whenever that call returns true. A single
 * _isExecuting flag, checked outside and again inside _lock, makes connection events that arrive
 * during a comparison return without running it. Project creation throws, loading returns false
 * and the loaded notification does nothing.
 */
namespace DRAVEVIO.DriveStartup.Services.ProjectManagement
{
    using System;
    using System.Reactive.Linq;
    using DRAVEVIO.DriveStartup.Services.Api.Device;
    using DRAVEVIO.DriveStartup.Services.Api.Drive;
    using DRAVEVIO.DriveStartup.Services.Api.Events;
    using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
    using DRAVEVIO.DriveStartup.Utils;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.DS.DriveStartup.Core.Api;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class CopyDongleIdWhenFirstLoadsProjectState : CopyDongleIdStateBase
    {
        /// <summary>
        /// Guards the check-and-set of _isExecuting so only one thread runs the comparison.
        /// </summary>
        private readonly object _lock;
        private bool _isExecuting;

        public CopyDongleIdWhenFirstLoadsProjectState(IDriveConnectivityService driveConnectivityService, IConfigurationManager configurationManager,
            IUIService uiService, IComponentScope<IWizardStep> stepsScope, IDongleIdAssignmentStrategyFactory dongleIdAssignmentStrategyFactory,
            DongleIdSetEvent dongleIdSetEvent, IEventAggregator eventAggregator, IDSLoggerManager loggerManager)
            : base(driveConnectivityService, configurationManager, uiService, stepsScope, dongleIdAssignmentStrategyFactory, dongleIdSetEvent,
            eventAggregator, loggerManager)
        {
            _lock = new object();
        }

        public override void OnConnectionChanged(bool isConnected)
        {
            // Disconnections are ignored; only a new connection triggers the comparison.
            if (!isConnected)
            {
                return;
            }

            // Unlocked fast path that skips waiting on the lock; the flag is checked again inside
            // the lock because it can change in between.
            if (_isExecuting)
            {
                return;
            }

            lock (_lock)
            {
                if (_isExecuting)
                {
                    // the operation will perform while another thread take the lock, in this case we ignore this event since the operation will be complete before we release the lock
                    return;
                }

                try
                {
                    _isExecuting = true;
                    if (CompareDongleIdsAndCopyFromBoardIfApplicable(OperationCanceled))
                    {
                        // we need to reinitialize the drives with the dongle id set
                        m_driveConnectivityService.CloseCommunication();
                    }
                }
                finally
                {
                    // Runs even if the comparison throws, so the flag is cleared and later
                    // connection events are not ignored.
                    _isExecuting = false;
                }
            }
        }
        
        public override void OnProjectCreated()
        {
            // This state rejects project creation by throwing.
            throw new InvalidOperationException();
        }

        public override void OnProjectLoaded()
        {
        }

        public override bool OnProjectLoading(Project project)
        {
            // Returns false for every project without inspecting it.
            return false;
        }
    }
}

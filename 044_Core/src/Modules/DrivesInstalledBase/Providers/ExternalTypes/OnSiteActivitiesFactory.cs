/*
 * Assembles one OnSiteActivities object from a visit start date plus the results of three child
 * factories for commissioning, faults and attachments. Initialize passes the same provider and
 * arguments to every child before the base, and Create must come after it, since an uninitialized
 * factory returns null. Dispose releases the children, and the whole object is dropped when it
 * would carry no data.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Models;
using System;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    internal class OnSiteActivitiesFactory : BaseDibServiceDataFactory,
        IOnsiteActivitiesFactory
    {
        /// <summary>
        /// Not readonly because Dispose sets each child to null after disposing it.
        /// </summary>
        private IAttachmentFactory _attachmentFactory;
        private ICommissioningFactory _commissioningFactory;
        private IFaultFactory _faultFactory;

        public OnSiteActivitiesFactory(IAttachmentFactory attachmentFactory, ICommissioningFactory commissioningFactory, IFaultFactory faultFactory)
        {
            _attachmentFactory = attachmentFactory;
            _commissioningFactory = commissioningFactory;
            _faultFactory = faultFactory;
        }

        public OnSiteActivities Create()
        {
            if (!Initialized)
            {
                return null;
            }

            var activities = new OnSiteActivities
            {
                ServiceVisitStartDate = FirstOrDefaultDateTimeValue(nameof(OnSiteActivities) + "." + nameof(OnSiteActivities.ServiceVisitStartDate), string.Empty) ?? default,
                Commissioning = _commissioningFactory.Create(),
                Faults = _faultFactory.Create(),
                Attachments = _attachmentFactory.Create()
            };

            return IsValid(activities) ? activities : null;
        }

        public override void Initialize(IWizardComponentValueProvider provider, DibSenderInputArgs args)
        {
            _commissioningFactory.Initialize(provider, args);
            _faultFactory.Initialize(provider, args);
            _attachmentFactory.Initialize(provider, args);
            base.Initialize(provider, args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null-conditional calls let a second Dispose pass skip children that were
                // already released.
                _attachmentFactory?.Dispose();
                _attachmentFactory = null;
                _faultFactory?.Dispose();
                _faultFactory = null;
                _commissioningFactory?.Dispose();
                _commissioningFactory = null;
            }
            base.Dispose(disposing);
        }

        protected override string GetDataBinding(string propertyName)
        {
            // With the argument OnSiteActivities.ServiceVisitStartDate this yields
            // EventServiceReports.OnSiteActivities.ServiceVisitStartDate.
            return nameof(EventServiceReports) + "." + propertyName;
        }

        /// <summary>
        /// False only when all three child results are null and the start date is still
        /// default(DateTime), so any one populated part keeps the object.
        /// </summary>
        private static bool IsValid(object activities)
        {
            return !(((OnSiteActivities)activities).Commissioning == null && ((OnSiteActivities)activities).Faults == null &&
                     ((OnSiteActivities)activities).Attachments == null &&
                     Equals(((OnSiteActivities)activities).ServiceVisitStartDate, default(DateTime)));
        }
    }
}

/*
 * Builds a DriveComposerServiceEvent from values looked up through the base factory, with each key
 * prefixed by "DriveComposerServiceEvent/", and fills its nested sections by delegating to nine
 * injected sub-factories. Initialize must run before Create: it initializes the base and then
 * hands the same provider and args to every sub-factory. Create returns null while the base
 * reports it is not initialized, and also when the built event has no field or section set.
 * Dispose releases the sub-factories and clears their references.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Models;
using System;
using System.Globalization;

namespace Core.Modules.DrivesInstalledBase.Providers.ExternalTypes
{
    /// <summary>
    /// Holds the nine sub-factories given to the constructor: Initialize configures each of them,
    /// Create calls each once, and Dispose disposes each of them.
    /// </summary>
    internal class DriveComposerServiceEventFactory : BaseDibServiceDataFactory, IDriveComposerServiceEventFactory
    {
        /// <summary>
        /// GetDataBinding joins this prefix to each key constant below, so "SerialNumber" is looked
        /// up as "DriveComposerServiceEvent/SerialNumber".
        /// </summary>
        private const string DriveComposerServiceEventDataBinding = "DriveComposerServiceEvent/";
        /// <summary>
        /// Its value is the lookup key read into SerialNumber; like the constants after it, it is a
        /// relative key that Create uses once.
        /// </summary>
        private const string DrideByString = "SerialNumber";
        private const string TypeCodeString = "TypeCode";
        private const string EventTypeString = "EventType";
        private const string ApplicationString = "ApplicationType";
        private const string CommissionDateString = "CommissioningDate";
        private const string ReportingDateString = "ReportingDate";
        private const string POLRevisionString = "POLReference";
        private const string DescriptionString = "Description";

        #region Private member
        /// <summary>
        /// These are set once by the constructor and set to null by Dispose, so the instance must
        /// not be initialized or used to create events after it has been disposed.
        /// </summary>
        private IServiceEventEndCustomerFactory _serviceEventEndCustomerFactory;
        private IServiceEventFieldServiceEngineerFactory _serviceEventFieldServiceEngineerFactory;
        private IServiceEventSiteFactory _serviceEventSiteFactory;
        private IServiceEventWarrantyFactory _serviceEventWarrantyFactory;
        private IServiceEventFaultFactory _serviceEventFaultFactory;
        private IOnsiteActivitiesFactory _onsiteActivitiesFactory;
        private IServiceEventServiceProviderFactory _serviceEventServiceProviderFactory;
        private IMaterialCodeInstalledFactory _materialCodeInstalledFactory;
        private IServiceEventReplacedPartFactory _serviceEventReplacedPartFactory;
        #endregion

        /// <summary>
        /// Stores each sub-factory as given; nothing is read or built until Initialize has passed
        /// them the provider and args.
        /// </summary>
        public DriveComposerServiceEventFactory(IServiceEventEndCustomerFactory serviceEventEndCustomerFactory,
            IServiceEventFieldServiceEngineerFactory serviceEventFieldServiceEngineerFactory,
            IServiceEventSiteFactory serviceEventSiteFactory, IServiceEventWarrantyFactory serviceEventWarrantyFactory,
            IServiceEventFaultFactory serviceEventFaultFactory, IOnsiteActivitiesFactory onsiteActivitiesFactory,
            IServiceEventServiceProviderFactory serviceEventServiceProviderFactory,
            IMaterialCodeInstalledFactory materialCodeInstalledFactory,
            IServiceEventReplacedPartFactory serviceEventReplacedPartFactory)
        {
            _serviceEventEndCustomerFactory = serviceEventEndCustomerFactory;
            _serviceEventFieldServiceEngineerFactory = serviceEventFieldServiceEngineerFactory;
            _serviceEventSiteFactory = serviceEventSiteFactory;
            _serviceEventWarrantyFactory = serviceEventWarrantyFactory;
            _serviceEventFaultFactory = serviceEventFaultFactory;
            _onsiteActivitiesFactory = onsiteActivitiesFactory;
            _serviceEventServiceProviderFactory = serviceEventServiceProviderFactory;
            _materialCodeInstalledFactory = materialCodeInstalledFactory;
            _serviceEventReplacedPartFactory = serviceEventReplacedPartFactory;
        }

        /// <summary>
        /// This method is generating the DriveComposerServiceEvent object.
        /// </summary>
        /// <returns>DriveComposerServiceEvent Object</returns>
        public DriveComposerServiceEvent Create()
        {
            // No lookup is attempted before initialization, and the caller gets null instead of a
            // partly filled event.
            if (!Initialized)
            {
                return null;
            }

            var serviceEvent = new DriveComposerServiceEvent();
            // The string.Empty default means a missing value comes back as an empty string, which
            // IsValid treats as unset.
            serviceEvent.SerialNumber = FirstOrDefaultValue(DrideByString, string.Empty);
            serviceEvent.TypeCode = FirstOrDefaultValue(TypeCodeString, string.Empty);
            serviceEvent.EventType = FirstOrDefaultValue(EventTypeString, string.Empty);
            serviceEvent.ApplicationType = FirstOrDefaultValue(ApplicationString, string.Empty);
            // Created is not read from the provider but stamped with the local time at the moment
            // Create runs.
            serviceEvent.Created = GetCurrentValueOfSystemLanguage();
            // CommissioningDate keeps the nullable result, so a missing date stays null and
            // IsValid can detect it. ReportingDate is flattened with GetValueOrDefault to
            // default(DateTime) when missing, and IsValid does not look at it.
            serviceEvent.CommissioningDate = FirstOrDefaultDateTimeValue(CommissionDateString, string.Empty);
            serviceEvent.ReportingDate = FirstOrDefaultDateTimeValue(ReportingDateString, string.Empty).GetValueOrDefault();
            serviceEvent.POLReference = FirstOrDefaultValue(POLRevisionString, string.Empty);
            serviceEvent.Description = FirstOrDefaultValue(DescriptionString, string.Empty);
            // Each sub-factory received the same provider and args in Initialize; whatever it
            // returns, including null, is assigned unchanged.
            serviceEvent.FieldServiceEngineer = _serviceEventFieldServiceEngineerFactory.Create();
            serviceEvent.EndCustomer = _serviceEventEndCustomerFactory.Create();
            serviceEvent.Site = _serviceEventSiteFactory.Create();
            serviceEvent.Warranty = _serviceEventWarrantyFactory.Create();
            serviceEvent.Fault = _serviceEventFaultFactory.Create();
            serviceEvent.OnSiteActivities = _onsiteActivitiesFactory.Create();
            serviceEvent.ServiceProvider = _serviceEventServiceProviderFactory.Create();
            serviceEvent.ReplacedParts = _serviceEventReplacedPartFactory.Create();
            serviceEvent.MaterialCodeInstalled = _materialCodeInstalledFactory.Create();

            // For example, if every string field is empty, CommissioningDate is null and all nine
            // sections are null, Create returns null even though Created and ReportingDate always
            // hold values.
            if (IsValid(serviceEvent))
            {
                return serviceEvent;
            }

            return null;
        }

        /// <summary>
        /// This method initializes the properties of DriveComposerServiceEvent object.
        /// </summary>
        /// <param name="provider">IWizardComponentValueProvider object.</param>
        /// <param name="args">DibSenderInputArgs object.</param>
        public override void Initialize(IWizardComponentValueProvider provider, DibSenderInputArgs args)
        {
            // The base is initialized first so that this factory's own lookups are ready. The
            // sub-factories then receive identical arguments, so all sections read from the same
            // source.
            base.Initialize(provider, args);
            _serviceEventFieldServiceEngineerFactory.Initialize(provider, args);
            _serviceEventEndCustomerFactory.Initialize(provider, args);
            _serviceEventSiteFactory.Initialize(provider, args);
            _serviceEventWarrantyFactory.Initialize(provider, args);
            _serviceEventFaultFactory.Initialize(provider, args);
            _serviceEventServiceProviderFactory.Initialize(provider, args);
            _onsiteActivitiesFactory.Initialize(provider, args);
            _serviceEventReplacedPartFactory.Initialize(provider, args);
            _materialCodeInstalledFactory.Initialize(provider, args);
        }

        /// <summary>
        /// This method release all objects which are used to Generate DriveComposerServiceEvent object.
        /// </summary>
        /// <param name="disposing">bool object.</param>
        protected override void Dispose(bool disposing)
        {
            // Sub-factories are released only on the disposing path. The null check before each
            // Dispose and the reset afterwards mean that a repeated call skips factories already
            // released.
            if (disposing)
            {
                if (_materialCodeInstalledFactory != null)
                {
                    _materialCodeInstalledFactory.Dispose();
                    _materialCodeInstalledFactory = null;
                }

                if (_serviceEventReplacedPartFactory != null)
                {
                    _serviceEventReplacedPartFactory.Dispose();
                    _serviceEventReplacedPartFactory = null;
                }

                if (_onsiteActivitiesFactory != null)
                {
                    _onsiteActivitiesFactory.Dispose();
                    _onsiteActivitiesFactory = null;
                }

                if (_serviceEventServiceProviderFactory != null)
                {
                    _serviceEventServiceProviderFactory.Dispose();
                    _serviceEventServiceProviderFactory = null;
                }

                if (_serviceEventFaultFactory != null)
                {
                    _serviceEventFaultFactory.Dispose();
                    _serviceEventFaultFactory = null;
                }

                if (_serviceEventWarrantyFactory != null)
                {
                    _serviceEventWarrantyFactory.Dispose();
                    _serviceEventWarrantyFactory = null;
                }

                if (_serviceEventSiteFactory != null)
                {
                    _serviceEventSiteFactory.Dispose();
                    _serviceEventSiteFactory = null;
                }

                if (_serviceEventFieldServiceEngineerFactory != null)
                {
                    _serviceEventFieldServiceEngineerFactory.Dispose();
                    _serviceEventFieldServiceEngineerFactory = null;
                }

                if (_serviceEventEndCustomerFactory != null)
                {
                    _serviceEventEndCustomerFactory.Dispose();
                    _serviceEventEndCustomerFactory = null;
                }
            }

            // The base is disposed last, after every sub-factory owned here has been released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is creating the data binding for the property .
        /// </summary>
        /// <param name="propertyName">Property Name String</param>
        /// <returns>string</returns>
        protected override string GetDataBinding(string propertyName)
        {
            // For example, "TypeCode" becomes "DriveComposerServiceEvent/TypeCode".
            return DriveComposerServiceEventDataBinding + propertyName;
        }

        /// <summary>
        /// This method is to get current date and time of software language selected.
        /// </summary>
        /// <returns>String object of Current date and time</returns>
        private static string GetCurrentValueOfSystemLanguage()
        {
            // The "g" pattern gives a short date followed by a short time. The culture is fixed to
            // en-US, so the month/day/year order and the AM/PM designator do not depend on the
            // machine's culture settings.
            return DateTime.Now.ToString("g", CultureInfo.CreateSpecificCulture("en-US"));
        }

        /// <summary>
        /// This method is to check whether the DriveComposerServiceEvent object has at least one value set.
        /// </summary>
        /// <param name="event">DriveComposerServiceEvent object.</param>
        /// <returns>boolean value</returns>
        private static bool IsValid(object @event)
        {
            // Returns true at the first field that is set, so the order of the checks only decides
            // which one ends the search, not the result. Created and ReportingDate are never
            // checked because they are always filled. Each check casts the argument, and Create
            // only ever passes a DriveComposerServiceEvent.
            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).SerialNumber))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).EventType))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).ApplicationType))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).TypeCode))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).POLReference))
            {
                return true;
            }

            if (!string.IsNullOrEmpty(((DriveComposerServiceEvent)@event).Description))
            {
                return true;
            }

            // The nullable date compares equal to null only when it has no value, so any parsed
            // commissioning date, whatever it is, counts as set.
            if (!object.Equals(((DriveComposerServiceEvent)@event).CommissioningDate, null))
            {
                return true;
            }

            // From here on each section counts as set whenever its sub-factory returned a non-null
            // object, even if that object's own fields are empty.
            if (((DriveComposerServiceEvent)@event).FieldServiceEngineer != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).EndCustomer != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).Site != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).Warranty != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).Fault != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).OnSiteActivities != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).ServiceProvider != null)
            {
                return true;
            }

            if (((DriveComposerServiceEvent)@event).ReplacedParts != null)
            {
                return true;
            }

            // The last section decides the result directly: false here means no field or section
            // was set.
            return ((DriveComposerServiceEvent)@event).MaterialCodeInstalled != null;
        }
    }
}

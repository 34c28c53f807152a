/*
 * Declares one named interface per service-event record type, none adding members of its own. Each
 * interface only fixes the type argument of one of two generic bases: the single-object factory or
 * the multiple-objects factory. A record type can therefore be asked for by its own interface
 * name. Nine types use the single-object base, and Attachment, Fault, MaintainedComponent,
 * MaterialCodeInstalled and ServiceEventReplacedPart use the multiple-objects one.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;

namespace Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes
{
    // The factories that build the service event sent to the installed base from the wizard's
    // values, one per record type (implemented in Providers/ExternalTypes).

    public interface IAttachmentFactory : IDibServiceMultipleObjectsFactory<Attachment>
    {
    }

    /// <summary>
    /// Commissioning goes through the single-object base, while attachments above use the
    /// multiple-objects base. Moving an interface to the other base changes which contract its
    /// implementation has to meet.
    /// </summary>
    public interface ICommissioningFactory : IDibServiceSingleObjectFactory<Commissioning>
    {
    }

    public interface IDriveComposerServiceEventFactory : IDibServiceSingleObjectFactory<DriveComposerServiceEvent>
    {
    }

    /// <summary>
    /// Fault takes the multiple-objects base, but ServiceEventFault below takes the single-object
    /// one, so the two fault-related factories are not interchangeable.
    /// </summary>
    public interface IFaultFactory : IDibServiceMultipleObjectsFactory<Fault>
    {
    }

    public interface IMaintainedComponentFactory : IDibServiceMultipleObjectsFactory<MaintainedComponent>
    {
    }

    public interface IMaterialCodeInstalledFactory : IDibServiceMultipleObjectsFactory<MaterialCodeInstalled>
    {
    }

    public interface IOnsiteActivitiesFactory : IDibServiceSingleObjectFactory<OnSiteActivities>
    {
    }

    public interface IServiceEventEndCustomerFactory : IDibServiceSingleObjectFactory<ServiceEventEndCustomer>
    {
    }

    public interface IServiceEventFaultFactory : IDibServiceSingleObjectFactory<ServiceEventFault>
    {
    }

    public interface IServiceEventFieldServiceEngineerFactory : IDibServiceSingleObjectFactory<ServiceEventFieldServiceEngineer>
    {
    }

    public interface IServiceEventReplacedPartFactory : IDibServiceMultipleObjectsFactory<ServiceEventReplacedPart>
    {
    }

    public interface IServiceEventServiceProviderFactory : IDibServiceSingleObjectFactory<ServiceEventServiceProvider>
    {
    }

    public interface IServiceEventSiteFactory : IDibServiceSingleObjectFactory<ServiceEventSite>
    {
    }

    public interface IServiceEventWarrantyFactory : IDibServiceSingleObjectFactory<ServiceEventWarranty>
    {
    }
}

/*
 * Registers AutoMapper conversions in one Profile constructor, between the service's data contract
 * types and the storage, entity and processing types they are saved as. Most types get a map in
 * each direction, so an object read from storage can become a contract and then be turned back.
 * Some maps go one way only, such as the registration, warranty, firmware and service contract
 * maps. Members with the same name are copied by convention, and ForMember handles members that
 * are renamed or computed. Nested objects and collections depend on the other maps registered here
 * for their own types, so removing one map can break a larger one.
 */
using System;
using AutoMapper;
using DRAVEVIO.BELVIVAN.Data;
using DTO = DRAVEVIO.Drives.DriveBase.DataContracts;
using DS = DRAVEVIO.BELVIVAN.ServiceEventDB;
using DRAVEVIO.BELVIVAN.Entities;
using DRAVEVIO.BELVIVAN.Entities.MaterialCode;
using DRAVEVIO.Drives.DriveBase.Automap.Converters;
using DRAVEVIO.BELVIVAN.Entities.Reporting;
using DRAVEVIO.BELVIVAN.Entities.User;
using DataEntity = DRAVEVIO.BELVIVAN.Entities;
using DataContract = DRAVEVIO.Drives.DriveBase.DataContracts;
using DRAVEVIO.BELVIVAN.Entities.Attachment;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// The maps take effect only once this profile is added to a mapper configuration; creating the
    /// class alone converts nothing.
    /// </summary>
    public class DriveBaseProfile : Profile
    {

        #region Drive and company related mapping
        /// <summary>
        /// Every CreateMap call runs once, when AutoMapper builds the profile. Adding a new type
        /// pair means adding another call here.
        /// </summary>
        public DriveBaseProfile()
        {

            // Drivebasic and Drive
            CreateMap<Drive, BELVIVAN.Data.DriveBasic>();
            // Drive members with no same-named counterpart on DriveBasic keep their default values
            // when a new Drive is mapped from it.
            CreateMap<BELVIVAN.Data.DriveBasic, Drive>();

            // Drive-to-Drive
            CreateMap<Drive, BELVIVAN.Data.Drive>()
                .ForMember(dest => dest.RegStatusValue, opt => opt.MapFrom(src => src.RegStatus))
                .ForMember(dest => dest.NextPMKits, opt => opt.MapFrom(src => src.NextServicePMKits));
            // Storage names differ here: RegStatusValue fills RegStatus and NextPMKits fills
            // NextServicePMKits. The opposite map above mirrors these renames.
            CreateMap<BELVIVAN.Data.Drive, Drive>()
                .ForMember(dest => dest.RegStatus, opt => opt.MapFrom(src => src.RegStatusValue))
                .ForMember(dest => dest.NextServicePMKits, opt => opt.MapFrom(src => src.NextPMKits));

            // DriveExtended and Driveextended
            CreateMap<Drive, BELVIVAN.Data.DriveBasicExtended>();
            // The reverse of the map above, converting storage back to Drive by member name only.
            CreateMap<DRAVEVIO.BELVIVAN.Data.DriveBasicExtended, Drive>();

            // DriveOption
            CreateMap<BELVIVAN.Data.DriveOption, DriveOption>();
            CreateMap<DriveOption, BELVIVAN.Data.DriveOption>();

            // Serviceinfo related mapping
            CreateMap<BELVIVAN.Data.PMKit, PMKit>().ForMember(dest => dest.MaterialCode, opt => opt.MapFrom(src => src.Code));
            // Mirrors the map above: Code on the storage kit and MaterialCode on the contract kit
            // are the same value under different names.
            CreateMap<PMKit, BELVIVAN.Data.PMKit>().ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.MaterialCode));

            // One-way map: service contracts are only read from storage into the contract type.
            CreateMap<BELVIVAN.Data.ServiceContract, ServiceContract>();

            // One-way map: providers from the lists database are only read into ServiceProvider.
            CreateMap<BELVIVAN.ListsDB.Models.DIBserviceProvider, ServiceProvider>();

            CreateMap<BELVIVAN.UserRequestsDB.Models.NewUserRequest, UserAccessRequest>();
            CreateMap<DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile, DIBuserProfile>();
            CreateMap<DIBuserProfile, DRAVEVIO.BELVIVAN.ServiceLayer.UserProfile>();

            CreateMap<BELVIVAN.Data.Company, Company>();
            CreateMap<Company, BELVIVAN.Data.Company>();

            CreateMap<EndCustomer, BELVIVAN.Data.EndCustomer>();
            CreateMap<BELVIVAN.Data.EndCustomer, EndCustomer>();

            // A RegistrationCompany supplies both the Company here and the EndCustomer below. In
            // both maps its ID becomes CompanyId, and its other members are copied by name.
            CreateMap<RegistrationCompany, DRAVEVIO.BELVIVAN.Data.Company>()
                    .ForMember(dest => dest.CompanyId, opt => opt.MapFrom(src => src.ID));

            CreateMap<RegistrationCompany, DRAVEVIO.BELVIVAN.Data.EndCustomer>()
                .ForMember(dest => dest.CompanyId, opt => opt.MapFrom(src => src.ID));
            CreateMap<BELVIVAN.Data.Site, Site>();
            CreateMap<Site, BELVIVAN.Data.Site>();
            // One-way map: a RegistrationSite is written to a storage Site but never read back
            // into one.
            CreateMap<RegistrationSite, BELVIVAN.Data.Site>();
            CreateMap<BELVIVAN.Data.Building, Building>();
            CreateMap<Building, BELVIVAN.Data.Building>();
            CreateMap<BELVIVAN.Data.Room, Room>();
            CreateMap<Room, BELVIVAN.Data.Room>();
            // The RegistrationInfo value is stored under Drives and Channel under ChannelOEM.
            // AutoMapper converts RegistrationInfo to the type of Drives with a registered map
            // such as the CommissioningInfo map below.
            CreateMap<RegistrationData, DRAVEVIO.BELVIVAN.Data.RegistrationData>()
                .ForMember(dest => dest.Drives, opt => opt.MapFrom(src => src.RegistrationInfo))
                .ForMember(dest => dest.ChannelOEM, opt => opt.MapFrom(src => src.Channel));

            // SerialNumber is renamed to Serial; every other member is copied by name.
            CreateMap<RegistrationInfo, DRAVEVIO.BELVIVAN.Data.CommissioningInfo>()
                .ForMember(dest => dest.Serial, opt => opt.MapFrom(src => src.SerialNumber));

            CreateMap<Registerer, DRAVEVIO.BELVIVAN.Data.Registerer>();

            CreateMap<Attachment, DRAVEVIO.BELVIVAN.Data.Attachment>();

            // One-way map that fills WarrantyInfo from the storage Drive using only the member
            // names the two types share.
            CreateMap<BELVIVAN.Data.Drive, WarrantyInfo>();



            #region DB -> DC

            // DS is the service event database namespace. Each event part below gets a map in both
            // directions so that nested faults, parts, warranty, provider, engineer, customer and
            // site objects can be converted with the event.
            CreateMap<DS.ServiceEvent, ServiceEvent>();
            CreateMap<ServiceEvent, DS.ServiceEvent>();

            CreateMap<DS.Fault, ServiceEventFault>();
            CreateMap<ServiceEventFault, DS.Fault>();

            CreateMap<DS.ReplacedPart, ServiceEventReplacedPart>();
            CreateMap<ServiceEventReplacedPart, DS.ReplacedPart>();

            CreateMap<DS.Warranty, ServiceEventWarranty>();
            CreateMap<ServiceEventWarranty, DS.Warranty>();

            CreateMap<DS.ServiceProvider, ServiceEventServiceProvider>();
            CreateMap<ServiceEventServiceProvider, DS.ServiceProvider>();

            CreateMap<DS.FieldServiceEngineer, ServiceEventFieldServiceEngineer>();
            CreateMap<ServiceEventFieldServiceEngineer, DS.FieldServiceEngineer>();

            CreateMap<DS.EndCustomer, ServiceEventEndCustomer>();
            CreateMap<ServiceEventEndCustomer, DS.EndCustomer>();

            CreateMap<DS.Site, ServiceEventSite>();
            CreateMap<ServiceEventSite, DS.Site>();            

            // ServiceEventV2 can be built from either the contract event or the database event,
            // and can be saved back to the database. No map converts a V2 back to the older
            // contract event.
            CreateMap<ServiceEvent, DataContracts.ServiceEvent.ServiceEventV2>(); // DC->DC
            CreateMap<DS.ServiceEvent, DataContracts.ServiceEvent.ServiceEventV2>(); // DB->DC
            CreateMap<DataContracts.ServiceEvent.ServiceEventV2, DS.ServiceEvent>(); // DC->DB

            #endregion


            #region DB -> DC

            // LongLifeFan is true only when the description matches the phrase while ignoring
            // case. The static string.Equals returns false for a null description.
            CreateMap<DS.MaterialCodeInstalled, MaterialCodeInstalled>().ForMember(dest => dest.LongLifeFan, opt => opt.MapFrom(src => string.Equals(src.DurabilityExceptionDescription, "9 year long life fan", StringComparison.InvariantCultureIgnoreCase)));
            // Builds the description and years from the flag alone. For example, a stored "9 YEAR
            // LONG LIFE FAN" reads as true and is written back as the lowercase phrase with 9
            // years. Any other description, such as "standard", reads as false and is written back
            // as an empty string with null years.
            CreateMap<MaterialCodeInstalled, DS.MaterialCodeInstalled>()
                .ForMember(dest => dest.DurabilityExceptionDescription, opt => opt.MapFrom(src => src.LongLifeFan ? "9 year long life fan" : string.Empty))
                .ForMember(dest => dest.DurabilityExceptionInYears, opt => opt.MapFrom(src => src.LongLifeFan ? 9 : (int?)null));

            // The same flag rule as above, applied to the DMaterialCodeInstalled entity instead of
            // the service event database type.
            CreateMap<DMaterialCodeInstalled, MaterialCodeInstalled>().ForMember(dest => dest.LongLifeFan, opt => opt.MapFrom(src => src.DurabilityExceptionDescription.Equals("9 year long life fan", StringComparison.InvariantCultureIgnoreCase)));
            CreateMap<MaterialCodeInstalled, DMaterialCodeInstalled>()
                .ForMember(dest => dest.DurabilityExceptionDescription, opt => opt.MapFrom(src => src.LongLifeFan ? "9 year long life fan" : string.Empty))
                .ForMember(dest => dest.DurabilityExceptionInYears, opt => opt.MapFrom(src => src.LongLifeFan ? 9 : (int?)null));

            #endregion

            
            #region BL -> DL
            // Converts the composer's service event into the data-layer entity. The part maps that
            // follow let its nested provider, engineer, customer, part, fault, warranty and site
            // members convert along with it.
            CreateMap<DataContract.Reporting.DriveComposerServiceEvent, DataEntity.ServiceEvent.DServiceEvent>();
            CreateMap<ServiceEventServiceProvider, DataEntity.ServiceEvent.DServiceProvider>();
            CreateMap<ServiceEventFieldServiceEngineer, DataEntity.ServiceEvent.DFieldServiceEngineer>();
            CreateMap<ServiceEventEndCustomer, DataEntity.ServiceEvent.DEndCustomer>();
            CreateMap<ServiceEventReplacedPart, DataEntity.ServiceEvent.DReplacedPart>();
            CreateMap<ServiceEventFault, DataEntity.ServiceEvent.DFault>();
            CreateMap<ServiceEventWarranty, DataEntity.ServiceEvent.DWarranty>();
            CreateMap<ServiceEventSite, DataEntity.Location.DSite>();
            #endregion

            #region DL -> BL
            // These are the reverse maps, turning data-layer service event entities back into the
            // business contracts.
            CreateMap<DataEntity.ServiceEvent.DServiceEvent, DataContract.Reporting.DriveComposerServiceEvent>();
            CreateMap<DataEntity.ServiceEvent.DServiceProvider, ServiceEventServiceProvider>();
            CreateMap<DataEntity.ServiceEvent.DFieldServiceEngineer, ServiceEventFieldServiceEngineer>();
            CreateMap<DataEntity.ServiceEvent.DEndCustomer, ServiceEventEndCustomer>();
            CreateMap<DataEntity.Location.DSite, ServiceEventSite>();
            CreateMap<DataEntity.ServiceEvent.DReplacedPart, ServiceEventReplacedPart>();
            CreateMap<DataEntity.ServiceEvent.DFault, ServiceEventFault>();
            CreateMap<DataEntity.ServiceEvent.DWarranty, ServiceEventWarranty>();
            CreateMap<DataEntity.Location.DSite, ServiceEventSite>();

            #endregion

            
            // One-way map in which the type's Name is shown as DisplayValue.
            CreateMap<BELVIVAN.Data.ServiceEventType, ServiceEventType>()
                .ForMember(dest => dest.DisplayValue, opt => opt.MapFrom(src => src.Name));

            CreateMap<Contact, BELVIVAN.Data.Contact>();
            CreateMap<BELVIVAN.Data.Contact, Contact>();

            CreateMap<Result, BELVIVAN.Data.Result>();
            CreateMap<BELVIVAN.Data.Result, Result>();
            #endregion

            #region Component mapping
            CreateMap<DataEntity.Component.DComponent, DataContract.Component.Component>();
            CreateMap<DataContract.Component.Component, DataEntity.Component.DComponent>();
            // One-way map: a MaintainedComponent can be saved as a DComponent but is never read
            // back as one.
            CreateMap<DataContract.Component.MaintainedComponent, DataEntity.Component.DComponent>();
            #endregion

            #region Attachment mapping

            // The entity's Name and Bytes fill FileName and FileBytes on the contract attachment,
            // and the next map reverses this.
            CreateMap<DRAVEVIO.BELVIVAN.Entities.Attachment.DAttachment, DRAVEVIO.Drives.DriveBase.Attachment>()
                .ForMember(dest => dest.FileName, opt => opt.MapFrom(src => src.Name))
                .ForMember(dest => dest.FileBytes, opt => opt.MapFrom(src => src.Bytes));
            CreateMap<DRAVEVIO.Drives.DriveBase.Attachment, DRAVEVIO.BELVIVAN.Entities.Attachment.DAttachment>()
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.FileName))
                .ForMember(dest => dest.Bytes, opt => opt.MapFrom(src => src.FileBytes));

            #endregion

            #region OnsiteActivities Mapping
            CreateMap<DataContract.Reporting.OnSiteActivities, DataEntity.Reporting.DOnSiteActivities>();
            CreateMap<DataContract.Reporting.Commissioning, DataEntity.Reporting.DCommissioning>();
            CreateMap<DataContract.Reporting.Fault, DataEntity.Reporting.DFault>();
            CreateMap<DataEntity.Reporting.DOnSiteActivities, DataContract.Reporting.OnSiteActivities>();
            CreateMap<DataEntity.Reporting.DCommissioning, DataContract.Reporting.Commissioning>();
            CreateMap<DataEntity.Reporting.DFault, DataContract.Reporting.Fault>();

            #endregion

            #region DrivePackage Mapping
            // An enum's ToString gives its member name, so a package type is stored as that name.
            CreateMap<DataContract.Package.PackageType, string>().ConvertUsing(src => src.ToString());
            // Reading a string back into a PackageType is delegated to PackageTypeConverter.
            CreateMap<string, DataContract.Package.PackageType>().ConvertUsing<PackageTypeConverter>();

            // Package files share the DAttachment entity with ordinary attachments and are copied
            // by member name only.
            CreateMap<DataEntity.Attachment.DAttachment, DataContract.Package.PackageFile>();
            CreateMap<DataContract.Package.PackageFile, DataEntity.Attachment.DAttachment>();

            CreateMap<DataEntity.Package.DDrivePackages, DataContract.Package.PackageDetails>();
            CreateMap<DataContract.Package.PackageDetails, DataEntity.Package.DDrivePackages>();

            // The entity's package type is first turned into a string. AutoMapper then turns that
            // string into the contract's PackageType with the string map registered above.
            CreateMap<DataEntity.Package.DPackageDetails, DataContract.Package.PackageDetails>().ForMember(dest => dest.PackageType, opt => opt.MapFrom(src => src.PackageType.ToString()));
            // The contract's PackageType becomes its member name through ToString before it is
            // assigned to the entity.
            CreateMap<DataContract.Package.PackageDetails, DataEntity.Package.DPackageDetails>().ForMember(dest => dest.PackageType, opt => opt.MapFrom(src => src.PackageType.ToString()));
            #endregion

            #region Import Mapping
            // An imported QR code keeps its raw text in QRDataString. Its Faults and Parameters
            // are stored as FaultDatas and ParameterDatas, with each item converted by the QRFault
            // and ParameterItem maps below.
            CreateMap<BELVIVAN.Processing.QRCode, BELVIVAN.ConditionDataDB.Models.QRData>()
                .ForMember(dest => dest.CodeTypeVersion, opt => opt.MapFrom(src => src.CodeTypeAndversion))
                .ForMember(dest => dest.QRDataString, opt => opt.MapFrom(src => src.OriginalData))
                .ForMember(dest => dest.FaultDatas, opt => opt.MapFrom(src => src.Faults))
                .ForMember(dest => dest.ParameterDatas, opt => opt.MapFrom(src => src.Parameters));

            CreateMap<BELVIVAN.Processing.ParameterItem, BELVIVAN.ConditionDataDB.Models.ParameterData>();

            CreateMap<BELVIVAN.Processing.QRFault, BELVIVAN.ConditionDataDB.Models.FaultData>()
                .ForMember(dest => dest.FaultCode, opt => opt.MapFrom(src => src.Code))
                .ForMember(dest => dest.FaultDateTime, opt => opt.MapFrom(src => src.FaultDateAndTime));

            // The reverse of the import map. It restores the QR code's renamed members and
            // converts stored fault and parameter rows back into QRFault and ParameterItem items.
            CreateMap<BELVIVAN.ConditionDataDB.Models.QRData, BELVIVAN.Processing.QRCode>()
                .ForMember(dest => dest.CodeTypeAndversion, opt => opt.MapFrom(src => src.CodeTypeVersion))
                .ForMember(dest => dest.OriginalData, opt => opt.MapFrom(src => src.QRDataString))
                .ForMember(dest => dest.Faults, opt => opt.MapFrom(src => src.FaultDatas))
                .ForMember(dest => dest.Parameters, opt => opt.MapFrom(src => src.ParameterDatas));

            CreateMap<BELVIVAN.ConditionDataDB.Models.ParameterData, BELVIVAN.Processing.ParameterItem>();

            CreateMap<BELVIVAN.ConditionDataDB.Models.FaultData, BELVIVAN.Processing.QRFault>()
                .ForMember(dest => dest.Code, opt => opt.MapFrom(src => src.FaultCode))
                .ForMember(dest => dest.FaultDateAndTime, opt => opt.MapFrom(src => src.FaultDateTime));

            #endregion

            // One-way map: firmware updates are only converted from the contract into the data
            // entity.
            CreateMap<DataContract.Firmware.FirmwareUpdate, DataEntity.Firmware.DFirmwareUpdate>();
        }
    }
}

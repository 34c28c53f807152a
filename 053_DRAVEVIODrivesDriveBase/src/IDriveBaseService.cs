/*
 * Declares the WCF service contract, whose operations are named for drives, registration, service
 * events, companies, sites, user profiles, SAML tokens, fleet trees, components, attachments,
 * parameter backups and firmware updates. Every operation declares a fault of type Result, so a
 * failure can reach the client as a typed fault, and many operations also return a List<Result>.
 * The V-suffixed variants add identity arguments. Every operation from getProductTree onward takes
 * a DIBuserProfile and no SAML token.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Firmware;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using DRAVEVIO.BELVIVAN.FleetManagementDB.Models;
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Claims;
using System.ServiceModel.Web;
using System.IO;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent;

namespace DRAVEVIO.Drives.DriveBase
{
    /// <summary>
    /// This Namespace and Name, together with each method name, make up the action and message
    /// names clients send. Renaming any of them breaks existing clients.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.drivebase.example/2015/10/02/", Name = "DriveBaseService")]
    public interface IDriveBaseService
    {
        /// <summary>
        /// Returns one Drive for a serial number. GetDriveDetailsV2 takes the same serial number
        /// plus the identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Drive GetDriveDetails(string serialNumber);

        /// <summary>
        /// Returns a RegistrationResult instead of the List&lt;Result&gt; most operations use.
        /// RegisterDrivesV2 adds the identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        RegistrationResult RegisterDrives(RegistrationData regData);       

        [OperationContract]
        [FaultContract(typeof(Result))]
        List<ServiceEventType> GetServiceEventTypes();

        /// <summary>
        /// This operation has several variants. V2 adds identity arguments and a single
        /// customerEmail, V3 replaces that with a list of emails, and V4 also switches the payload
        /// to ServiceEventV2.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List <Result> CreateNewServiceEvent(ServiceEvent serviceEvent);

        /// <summary>
        /// Takes the QR content as a raw string together with a User. Its V2 variant appears
        /// further down.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateNewServiceEventWithQRCode(string QRCode, User user);

        /// <summary>
        /// Filters by country and name. GetCompanyListV2 keeps both filters and appends the
        /// identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Company> GetCompanyList(string country, string name);

        /// <summary>
        /// Both identifiers are passed as strings.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Company GetCompanyDetails(string companyId, string guid);

        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Site> GetSiteList(string country, string companyId);

        /// <summary>
        /// The returnDrives flag travels with the request. GetSiteDetailsV2 adds returnLocations
        /// before the identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Site GetSiteDetails(string siteId,
                                  bool returnDrives
                                  );

        [OperationContract]
        [FaultContract(typeof(Result))]
        List<ServiceProvider> GetServiceProviders(string companyType);

        /// <summary>
        /// Pairs an Attachment with a serial number. GetServiceEventAttachment returns the same
        /// Attachment type, but keyed by an int service event id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> AddRegistrationAttachment(Attachment attachment, 
                                                      string serialNumber
                                                      );                                                                                 
        /// <summary>
        /// Returns a ClaimsIdentity built from a token string and an application source.
        /// ClaimsIdentity also appears as a parameter in many operations below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        ClaimsIdentity ValidateSAMLtoken(string SAMLtoken, 
                                        string applicationSource
                                        );                     

        /// <summary>
        /// Returns a ClaimsIdentity, whereas GetUserDIBprofileV2 returns a DIBuserProfile from an
        /// email alone.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        ClaimsIdentity GetUserDIBprofile(string SAMLtoken,
                                        ClaimsIdentity userClaims,
                                        string applicationSource
                                        );                     

        [OperationContract]
        [FaultContract(typeof(Result))]
        DIBuserProfile GetUserDIBprofileV2(string email);

        /// <summary>
        /// Takes the token, claims and DIBuser in the same order as
        /// IUserUtils.getAndValidateUserProfile, followed by the request and the application
        /// source.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateUserAccessRequest(
                                                 string SAMLtoken,
                                                 ClaimsIdentity userClaims,
                                                 DIBuserProfile DIBuser,
                                                 UserAccessRequest userRequest,
                                                 string applicationSource
                                                 );

        /// <summary>
        /// Most V2 operations end with the same four arguments in this order: SAMLtoken,
        /// userClaims, DIBuser, applicationSource. Clients must pass them positionally in that
        /// order.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Site GetSiteDetailsV2(string siteId,
                                  bool returnDrives,
                                  bool returnLocations,
                                  string SAMLtoken,
                                  ClaimsIdentity userClaims,
                                  DIBuserProfile DIBuser,
                                  string applicationSource
                                        );

        /// <summary>
        /// Unlike the other V2 operations, this one places a User between userClaims and DIBuser
        /// and puts customerEmail last.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateNewServiceEventWithQRCodeV2(
                                                        string QRCode, 
                                                        string SAMLtoken,
                                                        ClaimsIdentity userClaims,
                                                        User user,
                                                        DIBuserProfile DIBuser,
                                                        string applicationSource,
                                                        string customerEmail
                                                        );     
       
        /// <summary>
        /// Same filters as GetCompanyList, followed by the four trailing identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Company> GetCompanyListV2(string country, string name, 
                                       string SAMLtoken, 
                                       ClaimsIdentity userClaims,
                                       DIBuserProfile DIBuser,
                                       string applicationSource
                                       );

        /// <summary>
        /// Same identifiers as GetCompanyDetails, followed by the four identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Company GetCompanyDetailsV2(string companyId, string guid,
                                    string SAMLtoken,
                                    ClaimsIdentity userClaims,
                                    DIBuserProfile DIBuser,
                                    string applicationSource
                                    );

        /// <summary>
        /// Same filters as GetSiteList, followed by the four identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Site> GetSiteListV2(string country, string companyId, 
                                 string SAMLtoken, 
                                 ClaimsIdentity userClaims,
                                 DIBuserProfile DIBuser,
                                 string applicationSource
                                 );

        /// <summary>
        /// Takes a single customerEmail after the identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateNewServiceEventV2(ServiceEvent serviceEvent, 
                                             string SAMLtoken,
                                             ClaimsIdentity userClaims,
                                             DIBuserProfile DIBuser,
                                             string applicationSource,
                                             string customerEmail
                                             );

        /// <summary>
        /// Same as V2 except that the single email is replaced by customerEmailsList.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateNewServiceEventV3(ServiceEvent serviceEvent,
                                             string SAMLtoken,
                                             ClaimsIdentity userClaims,
                                             DIBuserProfile DIBuser,
                                             string applicationSource,
                                             List<string> customerEmailsList
                                             );

        /// <summary>
        /// Same arguments as V3, but with ServiceEventV2 as the payload type.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
       List<Result> CreateNewServiceEventV4(ServiceEventV2 serviceEvent,
                                             string SAMLtoken,
                                             ClaimsIdentity userClaims,
                                             DIBuserProfile DIBuser,
                                             string applicationSource,
                                             List<string> customerEmailsList
                                             );

        /// <summary>
        /// Same RegistrationData and return type as RegisterDrives, followed by the four identity
        /// arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        RegistrationResult RegisterDrivesV2(RegistrationData regData, 
                                            string SAMLtoken,
                                            ClaimsIdentity userClaims,
                                            DIBuserProfile DIBuser,
                                            string applicationSource
                                            );

        /// <summary>
        /// Same serial number lookup as GetDriveDetails, followed by the four identity arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Drive GetDriveDetailsV2(string serialNumber, 
                                string SAMLtoken,
                                ClaimsIdentity userClaims,
                                DIBuserProfile DIBuser,
                                string applicationSource
                                );

        /// <summary>
        /// Lower-camel names such as getProductTree are the wire operation names, so their casing
        /// cannot be changed without breaking clients.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        ProductTree getProductTree(
                                   DIBuserProfile DIBuser, bool getDrives);

        /// <summary>
        /// Returns a CustomerTree driven by the getDrives flag. getCustomerTreeForDriveFamily takes
        /// the same arguments plus a driveFamily string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        CustomerTree getCustomerTree(
                                    DIBuserProfile DIBuser, bool getDrives);

        [OperationContract]
        [FaultContract(typeof(Result))]
        CustomerTree getCustomerTreeForDriveFamily(
                                    DIBuserProfile DIBuser, bool getDrives, string driveFamily);

        /// <summary>
        /// Selects drives by a driveType string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<FleetDrive> getTypeSpecificDrives(
                                        DIBuserProfile DIBuser, string driveType);

        /// <summary>
        /// getSiteDrives and getCustomerDrives both take an id string plus a searchString.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<FleetDrive> getSiteDrives(
                                        DIBuserProfile DIBuser, string siteID, string searchString);

        [OperationContract]
        [FaultContract(typeof(Result))]
        List<FleetDrive> getCustomerDrives(
                                        DIBuserProfile DIBuser, string endCustomerID, string searchString);

        /// <summary>
        /// Returns FleetEvent items for one serial number.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<FleetEvent> getDriveEvents(
                                        DIBuserProfile DIBuser, string serialNumber);

        /// <summary>
        /// Takes the serial number first and DIBuser last, the order used by most operations from
        /// here on.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<MaterialCodeInstalled> GetInstalledMaterialCodes(string serialNumber, 
                                                              DIBuserProfile DIBuser);
   
        /// <summary>
        /// Accepts a list of serial numbers and returns a list of Drive, with DIBuser in place of
        /// the token arguments.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Drive> GetDriveDetailsList(List<string> serialNumbersList, 
                                        DIBuserProfile DIBuser);
        
        /// <summary>
        /// The element type is written fully qualified so that it names
        /// DataContracts.Component.Component explicitly.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<DRAVEVIO.Drives.DriveBase.DataContracts.Component.Component> GetDriveComponentsList(string serialNumber,
                                                                                            DIBuserProfile DIBuser);

        /// <summary>
        /// Takes the same MaintainedComponent and serial number pair that
        /// IComponentValidation.ValidateMaintainedComponent accepts.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> ReportMaintainedComponent(MaintainedComponent component, string serialNumber, 
                                               DIBuserProfile DIBuser);

        /// <summary>
        /// Keyed by an int, unlike the string identifiers used elsewhere in this contract.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Attachment GetServiceEventAttachment(int serviceEventId, DIBuserProfile DIBuser);

        /// <summary>
        /// Create and read counterparts share the DriveComposerServiceEvent type. The read side is
        /// keyed by serial number.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> CreateDriveComposerServiceEvent(DriveComposerServiceEvent serviceEvent, DIBuserProfile DIBuser);

        [OperationContract]
        [FaultContract(typeof(Result))]
        List<DriveComposerServiceEvent> GetDriveComposerServiceEvents(string serialNumber, DIBuserProfile DIBuser);        

        /// <summary>
        /// Returns the template as a Stream, which the receiving side must read and dispose.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        Stream GetTemplateFile(DIBuserProfile DIBuser);

        /// <summary>
        /// Takes the same PackageDetails and serial number pair that
        /// IPackageValidation.ValidatePackageDetails accepts, plus a country.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> SendParameterBackup(PackageDetails packageDetails,
                                         string serialNumber,
                                         string country,
                                         DIBuserProfile DIBuser);

        /// <summary>
        /// Selects one PackageDetails by an int version for a serial number and country.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        PackageDetails GetParameterBackupVersion(string serialNumber,
                                                         int version,
                                                         string country,
                                                         DIBuserProfile DIBuser);                      

        /// <summary>
        /// Returns every PackageDetails for a serial number, with a returnFiles flag passed
        /// alongside.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<PackageDetails> GetParameterBackupVersions(string serialNumber, bool returnFiles, string country,
                                               DIBuserProfile DIBuser);

        /// <summary>
        /// FirmwareUpdate comes from the Firmware data contracts, the same namespace where Reason
        /// and UpdateStatus are declared.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(Result))]
        List<Result> ReportFirmwareUpdate(string serialNumber,
                                          FirmwareUpdate firmwareUpdate,
                                          DIBuserProfile DIBuser);
    }
}

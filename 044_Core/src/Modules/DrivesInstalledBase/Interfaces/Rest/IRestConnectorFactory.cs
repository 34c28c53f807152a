/*
 * Two contracts for the DIB REST service. The connector sets up authorization, checks the browser
 * and shows the pre-sending wizard. It sends service events, parameter backups and component
 * updates, and reads drive data or a template file. The request factory builds RestSharp requests
 * and typed DibRestParameters bundles from an authorization code, a resource path and a user
 * profile. The send methods return List<Result>, which BuildErrorMessage turns into text. The
 * connector is IDisposable, so whoever owns it must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using RestSharp;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using Core.Modules.DrivesInstalledBase.Models;
using System.IO;
using Core.Modules.DrivesInstalledBase.Providers.Rest;
using Component = DRAVEVIO.Drives.DriveBase.DataContracts.Component.Component;
using Drive = DRAVEVIO.Drives.DriveBase.Drive;

namespace Core.Modules.DrivesInstalledBase.Interfaces.Rest
{
    public interface IDibRestConnector : IDisposable
    {
        bool InitializeAuthenticationCode();
        bool IsBrowserAcceptable();
        /// <summary>
        /// showGdpr must always be given; fileRemovalWarningShown defaults to false.
        /// </summary>
        bool ShowPreSendingWizard(bool showGdpr, bool fileRemovalWarningShown = false); 
        /// <summary>
        /// Each send is asynchronous and can be cancelled through its token; its results come back
        /// as a list of Result.
        /// </summary>
        Task<List<Result>> SendServiceEventAsync(DriveComposerServiceEvent serviceEvent, CancellationToken token);
        Task<List<Result>> SendParameterBackupAsync(PackageDetails package, string serialNumber, CancellationToken token);
        Task<List<Result>> SendComponentUpdateAsync(MaintainedComponent component, string serialNumber, CancellationToken token);
        /// <summary>
        /// Drive data is looked up by serial number alone, without a package or component.
        /// </summary>
        Task<DIBDriveStructure> ReadDriveParametersAsync(string driveSerialNumber, CancellationToken token);
        Task<Stream> ReadTemplateFileAsync(CancellationToken token);
        /// <summary>
        /// Takes a result list from one of the send methods and turns it into one message.
        /// </summary>
        string BuildErrorMessage(List<Result> results);
    }

    public interface IDibRestRequestFactory
    {
        /// <summary>
        /// The three overloads differ only in what follows the root: nothing, a request body
        /// object, or a user profile.
        /// </summary>
        RestRequest CreateRequest(Method method, string resource, string root, string authentication);
        RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, object data);
        RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, DIBuserProfile userProfile);
        /// <summary>
        /// Each DibRestParameters builder fixes its response type through the generic argument, for
        /// example Drive for the drive record and List&lt;Result&gt; for posts.
        /// </summary>
        DibRestParameters<Drive> CreateDriveRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile);
        DibRestParameters<List<Component>> CreateDriveComponentListRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile);
        DibRestParameters<List<DriveComposerServiceEvent>> CreateDriveComposerServiceEventsRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile);
        DibRestParameters<List<PackageDetails>> CreateParameterBackupVersionsRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile);
        /// <summary>
        /// The template file builder needs no serial number, and its response type is a raw Stream.
        /// </summary>
        DibRestParameters<Stream> CreateTemplateFileRestParameters(string authorizationCode, DIBuserProfile userProfile);
        /// <summary>
        /// The user profile builder needs only the authorization code, since every other builder
        /// takes the profile as input.
        /// </summary>
        DibRestParameters<DIBuserProfile> CreateUserProfileRestParameters(string authorizationCode);
        /// <summary>
        /// The generic post builder takes the resource path directly, unlike the specialised
        /// builders.
        /// </summary>
        DibRestParameters<List<Result>> CreatePostRestParameters(string authorizationCode, object data, string resource);
        DibRestParameters<List<Result>> CreateUpdateComponentsRestParameters(string authorizationCode, MaintainedComponent component, string serialNumber, DIBuserProfile userProfile);
        DibRestParameters<List<Result>> CreateServiceEventRestParameters(string authorizationCode, DriveComposerServiceEvent serviceEvent, DIBuserProfile userProfile);
    }
}

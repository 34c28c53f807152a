/*
 * Builds the RestSharp requests for the installed-base service. The base CreateRequest sets the
 * method, resource, root element and a Basic Authorization header. One overload adds a JSON body,
 * and another adds the user profile's properties as parameters. The public factory methods wrap
 * these requests in DibRestParameters<T>, typed by each call's result. GET calls go through the
 * private Get<T>, and POST calls go through CreatePostRestParameters with an anonymous object as
 * the body.
 */
using System.Collections.Generic;
using System.IO;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using JetBrains.Annotations;
using Newtonsoft.Json;
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    internal class DibRestRequestFactory : IDibRestRequestFactory
    {
        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode)
        {
            var request = new RestRequest
            {
                Method = method,
                Resource = resource,
                RootElement = root
            };

            // authorizationCode is appended after "Basic " as is, so callers must pass it already
            // in the form the Basic scheme expects; it is not checked for null or empty.
            request.AddHeader("Authorization", "Basic " + authorizationCode);

            return request;
        }

        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, object data)
        {
            var request = CreateRequest(method, resource, root, authorizationCode);
            // Serialized with Json.NET's default settings, so a null data object becomes the body
            // "null".
            var jsonData = JsonConvert.SerializeObject(data);
            // The JSON string becomes the request body rather than a named parameter.
            request.AddParameter(string.Empty, jsonData, ParameterType.RequestBody);
            request.AddHeader("Accept", "*/*");
            return request;
        }

        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, DIBuserProfile userProfile)
        {
            var request = CreateRequest(method, resource, root, authorizationCode);
            // AddObject turns the profile's public properties into request parameters, which a GET
            // sends in the query string.
            request.AddObject(userProfile);
            return request;
        }

        // The requests DibRestConnector sends: the operations of the installed-base service, the
        // drive's serial number as a query parameter, the payloads as JSON bodies.
        internal const string SendParameterBackup = "SendParameterBackup";

        public DibRestParameters<Drive> CreateDriveRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile)
            => Get<Drive>("GetDriveDetails", authorizationCode, serialNumber, userProfile);

        public DibRestParameters<List<Component>> CreateDriveComponentListRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile)
            => Get<List<Component>>("GetDriveComponentsList", authorizationCode, serialNumber, userProfile);

        public DibRestParameters<List<DriveComposerServiceEvent>> CreateDriveComposerServiceEventsRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile)
            => Get<List<DriveComposerServiceEvent>>("GetDriveComposerServiceEvents", authorizationCode, serialNumber, userProfile);

        public DibRestParameters<List<PackageDetails>> CreateParameterBackupVersionsRestParameters(string authorizationCode, string serialNumber, DIBuserProfile userProfile)
            => Get<List<PackageDetails>>("GetParameterBackupVersions", authorizationCode, serialNumber, userProfile);

        /// <summary>
        /// The null serial number makes Get&lt;T&gt; leave out the serialNumber query parameter.
        /// </summary>
        public DibRestParameters<Stream> CreateTemplateFileRestParameters(string authorizationCode, DIBuserProfile userProfile)
            => Get<Stream>("GetTemplateFile", authorizationCode, null, userProfile);

        /// <summary>
        /// Unlike the other GETs, this one calls CreateRequest directly, so it sends no profile
        /// parameters and no serial number.
        /// </summary>
        public DibRestParameters<DIBuserProfile> CreateUserProfileRestParameters(string authorizationCode)
            => new DibRestParameters<DIBuserProfile>(CreateRequest(Method.Get, "GetUserProfile", string.Empty, authorizationCode));

        /// <summary>
        /// resource is the POST operation name, and root stays empty.
        /// </summary>
        public DibRestParameters<List<Result>> CreatePostRestParameters(string authorizationCode, object data, string resource)
            => new DibRestParameters<List<Result>>(CreateRequest(Method.Post, resource, string.Empty, authorizationCode, data));

        /// <summary>
        /// The anonymous object's property names (component, serialNumber, userProfile) become the
        /// JSON field names, so renaming these locals changes the body that is sent.
        /// </summary>
        public DibRestParameters<List<Result>> CreateUpdateComponentsRestParameters(string authorizationCode, MaintainedComponent component, string serialNumber, DIBuserProfile userProfile)
            => CreatePostRestParameters(authorizationCode, new { component, serialNumber, userProfile }, "ReportMaintainedComponent");

        public DibRestParameters<List<Result>> CreateServiceEventRestParameters(string authorizationCode, DriveComposerServiceEvent serviceEvent, DIBuserProfile userProfile)
            => CreatePostRestParameters(authorizationCode, new { serviceEvent, userProfile }, "CreateDriveComposerServiceEvent");

        private DibRestParameters<T> Get<T>(string resource, string authorizationCode, string serialNumber, DIBuserProfile userProfile)
        {
            // Every GET built here carries the profile's properties as parameters.
            var request = CreateRequest(Method.Get, resource, string.Empty, authorizationCode, userProfile);
            // Only null skips the parameter, while an empty string is still sent as serialNumber=.
            // For example, serial "123" adds serialNumber=123 next to the profile fields.
            if (serialNumber != null)
            {
                request.AddQueryParameter("serialNumber", serialNumber);
            }

            return new DibRestParameters<T>(request);
        }
    }
}

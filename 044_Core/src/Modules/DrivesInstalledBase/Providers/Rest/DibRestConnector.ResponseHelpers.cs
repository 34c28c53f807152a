/*
 * Builds and sends REST traffic for the DibRestConnector partial class: one path turns a fixed
 * JSON report into UTF-8 bytes and hands it to SubmitReportAsync, and the other executes a
 * RestRequest and wraps the reply in an EncodedRestResponse. The generic GetRestResponseAsync
 * relies on the non-generic overload for transport, then on r1KaCaIAQo.GetRestData to convert the
 * response using ProductCode. Each request gets a fresh client from DHJaL7ZKkj, built around
 * noca7pSesX, with the configured timeout and a cookie container handler. The request paths depend
 * on fields that Dispose(true) sets to null, so they must not run after disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Core.Lib.Interface;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Modules.DrivesInstalledBase.PreSendingWizard;
using Core.Utils;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Newtonsoft.Json;
using RestSharp;
using Result = DRAVEVIO.Drives.DriveBase.Result;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    ///  Class to submit rest requests to DIB
    /// </summary>
    /// <seealso cref="IDibRestConnector" />
    /// <seealso cref="IDisposable" />
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        #region Protected Methods

        /// <summary>
        ///  Send Parameter Backup asynchronously
        /// </summary>
        /// <param name="package"></param>
        /// <param name="serialNumber"></param>
        /// <param name="userProfile"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        protected internal async Task<EncodedRestResponse<List<Result>>> SendParameterBackupAsync(PackageDetails package, string serialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            // approch for new package

            var serializedData = "{\"hexpName\":\"Y250_scan_file_for_DIB_team.hexp\",\"intpName\":\"Y250_scan_file_for_DIB_team.intp\",\"packageDetails\":{\"type\":\"com.dravevio.hpp.receiptPackageDetails.v2\",\"actor\":{\"contacts\":[{\"email\":{\"value\":\"jane.doe@mail.example\"},\"website\":{\"id\":160}}],\"displayName\":\"Jane Doe\",\"name\":{\"displayName\":\"Jane Doe\",\"firstName\":\"Jane\",\"lastName\":\"Doe\"}},\"remark\":\"Do not Upload DCu data,Submitted from Composer\",\"serialNo\":\"316116\",\"packageData\":\"eJztlMtOG1EMhj0hKoJSlcC6Hf45SWocX0iSyVDohFvaoVyksoqUiorFsOEleoIuuggP0EfotqKr1HSypZsquEA3c5Is7M9/bA/NWNGpJ1EU8SHdqPZ6wIik4xlY9YxJziV4j45pIqCT6tq85l09eft754HkCixgam0Hjg4P00tpz97evjQMa4jZ+G6z2WqAYeKk5cmg9bWXwNattttp9mRs7ywXL57DwYNFY3Z2FrVWVpBnOfLM6ATVR+XRPpxgNNIkM3AQBAgoBsAqqLX7iamYmIyMZ3idIoo+qjMuzTkNmUkG68YYo5hJZqZYWGD5aNZgeU1fxODM/FtjGD/7ZQzjJ02Ro8Wf4A+tGMb6xEJgXU3CsFiU/tCkEDLrpI+0e5dCJ0qk0ra5taEKSib9Xsg+5lQHFRg+v2N87zjRQWWG+XohwLZRjjIJN+X7SKkNKndkFvMC4I+a4NOc0pCZZbBezM/4INCOMgo38Ajuvz3Ggc6sorAKi9vvdZoWlYfIrIa1911mmAiqUPpnWgni8X/WVXSjER3TUJsJY0F7uhjPqBok0SShtxuJzNpJOHbOSFJ0HxWS27CY3IYzEwetzhd8SnD46Zypckphi9AyMw1hUieQ2MLHG7hU4YCSxMPAK1SiUCFJcnrCDfglUFpFwFnUo7A1r7wGMoIJ5LE46ChWcBvOTCy0GFHky7iG1zGDayDAmyAemrDlkkApCZCQAAnlkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBgigklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQAgklkFACCSWQUAIJJZBQ5hgdEANmlMtu\",\"workEnvironment\":{\"description\":\"Environment\",\"softwareName\":\"Asset Hub\",\"tag\":\"Asset Hub\",\"toolName\":\"Hardware Backup\",\"toolVersion\":\"2.18.0.95\"},\"interMediateStorage\":true,\"isAclPassphraseDecrypted\":false,\"singleFileUpload\":false,\"isTPDataList\":true,\"importedPackageDeviceVersion\":null,\"supportedImportedPackageDevVersions\":null,\"isPackageOpenRequired\":false,\"securitySupportSiteMetaData\":null,\"slTPPackage\":{\"deviceType\":\"HW_PACKAGE\",\"deviceRestTypes\":[\"DTC_PACKAGE\"],\"displayName\":\"QUICKFIX_316116\",\"generationType\":\"MANUAL\",\"generationTime\":null,\"labels\":[],\"internalLabels\":[],\"additionalContent\":null,\"imageVersion\":null,\"biosupgrade\":null,\"components\":null,\"biosupgradeHotFix\":false},\"expirePackageDate\":null,\"isFreeUploadDate\":1,\"successMessage\":\"Backup successful! Retrieving results...\",\"errorMessage\":\"You might get better results if you clean up the left overs from the broken parameter backup and try again. The issue might also be caused by a reset cause situation. Clean the backup folder only if the backup process is certain to be finished. Hovering this button opens the backup folder for your convenience.\",\"performanceReport\":null,\"unit\":\"PACKAGE_COMPONENTS_ENTITIES\",\"count\":1,\"operationType\":\"PARAMETER_BACKUP\",\"externalKeyResolutionReason\":null}}";
            // The bytes come from the fixed JSON literal above; of the package argument only
            // OperationType is used, passed to SubmitReportAsync below. GetBytes writes no byte
            // order mark, so the array begins directly with the JSON's opening brace.
            var fileBytes = new UTF8Encoding().GetBytes(serializedData);
            // The report is tagged as MachineType.SL and FileFormat.json, while serialNumber,
            // userProfile and token pass through unchanged; awaiting here lets any exception or
            // cancellation from SubmitReportAsync surface from this method.
            return await this.SubmitReportAsync(MachineType.SL, serialNumber, userProfile, fileBytes, FileFormat.json, token, package.OperationType);
        }

        /// <summary>
        ///  Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"> <c> true</c> to release both managed and unmanaged resources; <c> false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // CbYafbRTeG works as the disposed flag: once it is set, later calls skip all the
            // work, so repeated Dispose calls do nothing.
            if (!this.CbYafbRTeG)
            {
                // When disposing is false, no field is touched and only the flag below is set,
                // following the standard dispose pattern where managed objects are left alone.
                if (disposing)
                {
                    // The null-conditional call tolerates a field that was never assigned, and
                    // nulling it drops the reference so the disposed instance cannot be reached
                    // again through this field.
                    this.w1GaVuK4ST?.Dispose();
                    this.w1GaVuK4ST = null;

                    // noca7pSesX is the object passed to GenerateRestClient for every request, so
                    // no new client can be built after this point.
                    this.noca7pSesX?.Dispose();
                    this.noca7pSesX = null;

                    // These remaining fields are only dropped, not disposed; DHJaL7ZKkj and
                    // r1KaCaIAQo are dereferenced by the request methods, so a request after
                    // Dispose(true) would hit a null reference.
                    this.DHJaL7ZKkj = null;

                    this.BiRax3iNPZ = null;

                    this.plHaGmBrgb = null;

                    this.r1KaCaIAQo = null;

                    this.JxNavrFvN2 = null;
                    this.PbsaAN5xiW = null;
                    this.PXUahEkv4h = null;
                }

                // Set outside the disposing branch so that a Dispose(false) call also marks the
                // instance as disposed.
                this.CbYafbRTeG = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///  Execute the rest request and get the results.
        /// </summary>
        /// <typeparam name="T"> Expected rest response type. </typeparam>
        /// <param name="request"> Rest request that needs to be sent. </param>
        /// <param name="token"> The cancellation token to stop the process. </param>
        /// <returns> Rest response object. </returns>
        private async Task<EncodedRestResponse<T>> GetRestResponseAsync<T>(RestRequest request, CancellationToken token)
        {
            // Transport is delegated to the non-generic overload, so timeout, client creation and
            // cookie handling are the same for typed and untyped calls.
            var restResponse = await this.GetRestResponseAsync(request, token);

            // Turning the raw response into T happens entirely in r1KaCaIAQo.GetRestData, with the
            // connector's ProductCode passed along.
            var responseObject = this.r1KaCaIAQo.GetRestData<T>(restResponse, this.ProductCode);

            // No status check happens at this level; the caller receives whatever GetRestData
            // returned, wrapped in EncodedRestResponse<T>.
            return new EncodedRestResponse<T>(responseObject);
        }

        /// <summary>
        ///  Execute the rest request and get the results.
        /// </summary>
        /// <param name="request"> Rest request that needs to be sent. </param>
        /// <param name="token"> The cancellation token to stop the process. </param>
        /// <returns> Rest response object. </returns>
        private async Task<RestResponse> GetRestResponseAsync(RestRequest request, CancellationToken token)
        {
            // The configured TimeSpan is converted to milliseconds for RestSharp; for example, a
            // RestTimeout of 30 seconds gives 30000. It is set on the request itself, so it
            // applies to this call only.
            request.Timeout = Globals.Configuration.RestTimeout.TotalMilliseconds.ToInteger();
            // A new client is generated for each request from noca7pSesX, so the option changes
            // below affect only this request's client.
            var client = this.DHJaL7ZKkj.GenerateRestClient(this.noca7pSesX);

            // The handler is built over the new client's own CookieContainer, tying it to that
            // client's cookie state.
            var handler = new RestResponseCookieContainerHandler(client.Options.CookieContainer);

            // The delegate ignores the handler RestSharp passes in and returns the one created
            // above; it is assigned before ExecuteAsync so the request goes through it.
            client.Options.ConfigureMessageHandler = _ => handler;

            // The cancellation token is handed to RestSharp so cancelling stops the HTTP call; the
            // raw RestResponse goes back to the caller, such as the generic overload, for
            // conversion.
            return await client.ExecuteAsync(request, token);
        }

        #endregion
    }
}

/*
 * Sends one drive's extracted DIB values to a remote endpoint as a JSON POST keyed by the drive's
 * serial number. The method builds the request headers, path parameter and body, then hands them
 * all to the shared API client from Configuration. The Accept and Content-Type headers are both
 * JSON, and the API key and bearer token headers are added only when configured. Any missing or
 * unsuccessful response is raised as an exception, so a normal return means the call succeeded.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Core.CyvoFen.Client;
using Core.Modules.DrivesInstalledBase.Models;


namespace Core.CyvoFen.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DefaultApi : IDefaultApi, IApiAccessor
    {
    /// <summary>
    ///  
    /// </summary>
    /// <param name="serialNo">Unique drive serial number.</param>
    /// <param name="body">DIB{newAPI} extracted values.</param>
    /// <returns></returns>
    public void SendDataToDIBNewAPI (string serialNo, DIBNewAPIStructure body ) 
    {
        // The {serialNo} token matches the name under which the serial number is added to
        // pathParams below.
        var path_ = "/newapi/DIB/SendDatatoDIB_{serialNo}/";

        var pathParams = new Dictionary<String, String>();
        var queryParams = new List<KeyValuePair<String, String>>();
        // Copies the configured default headers, so the headers added here leave
        // Configuration.DefaultHeader unchanged.
        var headerParams = new Dictionary<String, String>(Configuration.DefaultHeader);
        Dictionary<String, String> formParams = new Dictionary<String, String>();
        Dictionary<String, FileParameter> fileParams = new Dictionary<String, FileParameter>();
        Object postBody = null;

        
        String[] accepts = new String[] { "application/json" };
        String accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
        if (accept != null)
            headerParams.Add("Accept", accept);
                
        
        
        String[] contentTypes = new String[] {
            "application/json"
        };
        String contentType = Configuration.ApiClient.SelectHeaderContentType(contentTypes);

        // When serialNo is null, no path parameter is added.
        if (serialNo != null)
            pathParams.Add("serialNo", Configuration.ApiClient.ParameterToString(serialNo)); // path parameter

        // A non-null model is serialized. A null body takes the else branch and is sent as null.
        if (body != null && body.GetType() != typeof(byte[]))
        {
          postBody = Configuration.ApiClient.Serialize(body); // http body (model) parameter
        }
        else
        {
          postBody = body; // byte array
        }

        // Each auth header is set only when its value is non-empty. Assigning through the indexer
        // replaces any default header of the same name.
        if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix("KeyCloak-Auth"))) // Api Key
        {
            headerParams["KeyCloak-Auth"] = Configuration.GetApiKeyWithPrefix("KeyCloak-Auth");
        }
        if (!string.IsNullOrEmpty(Configuration.AccessToken)) // OAuth token
        {
            headerParams["Authorization"] = "Bearer " + Configuration.AccessToken;
        }

        // make the HTTP request
        RestResponse response = (RestResponse) Configuration.ApiClient.CallApi(path_, 
            Method.Post, queryParams, postBody, headerParams, formParams, fileParams, pathParams, contentType);

        // Both a null response and a non-success status throw. The message carries the numeric
        // status and the error message, or the response content when there is no error message.
        if (response == null || !response.IsSuccessful)
            throw new InvalidOperationException("Error calling SendDataToDIBNewAPI: "
                + (response == null ? "no response" : (int) response.StatusCode + " " + (response.ErrorMessage ?? response.Content)));
    }
    }
}

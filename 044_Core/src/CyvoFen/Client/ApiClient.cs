/*
 * Turns the parts of one API call into a RestSharp request and sends it, synchronously or
 * asynchronously, through a client built from the configuration for each call. Helpers pick the
 * Content-Type and Accept headers, render parameter values as text and convert bodies to and from
 * JSON with Newtonsoft.Json. Callers render parameters first, then call CallApi or CallApiAsync
 * and read the response with Deserialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RestSharp;

namespace Core.CyvoFen.Client
{
    /// <summary>
    /// Builds and sends the requests of the generated API classes against the configured base
    /// path, and turns bodies to and from JSON.
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// Read on every call, so a changed BasePath, UserAgent or date format takes effect on the
        /// next request.
        /// </summary>
        private readonly ClientConfiguration configuration;

        public ApiClient(ClientConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Returns the RestResponse typed as object, so callers cast it before passing it to
        /// Deserialize.
        /// </summary>
        public object CallApi(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams,
            Dictionary<string, FileParameter> fileParams, Dictionary<string, string> pathParams, string contentType)
        {
            using (var client = CreateClient())
            {
                return client.Execute(PrepareRequest(path, method, queryParams, postBody, headerParams, formParams, fileParams, pathParams, contentType));
            }
        }

        public async Task<object> CallApiAsync(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams,
            Dictionary<string, FileParameter> fileParams, Dictionary<string, string> pathParams, string contentType)
        {
            using (var client = CreateClient())
            {
                // ConfigureAwait(false) resumes without the caller's synchronization context; the
                // per-call client is disposed only after the await completes.
                return await client.ExecuteAsync(PrepareRequest(path, method, queryParams, postBody, headerParams, formParams, fileParams, pathParams, contentType)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// JSON when the service offers it, else the first type; null for an empty list.
        /// </summary>
        public string SelectHeaderContentType(string[] contentTypes)
        {
            if (contentTypes.Length == 0)
            {
                return null;
            }

            // Matching ignores case: for {"text/plain", "Application/JSON"} the result is
            // "application/json"; for {"text/plain"} it is "text/plain".
            return contentTypes.Contains("application/json", StringComparer.OrdinalIgnoreCase) ? "application/json" : contentTypes[0];
        }

        /// <summary>
        /// JSON when accepted, else all types joined; null for an empty list.
        /// </summary>
        public string SelectHeaderAccept(string[] accepts)
        {
            if (accepts.Length == 0)
            {
                return null;
            }

            // For {"text/plain", "application/octet-stream"} no JSON is offered, so the header
            // becomes "text/plain,application/octet-stream".
            return accepts.Contains("application/json", StringComparer.OrdinalIgnoreCase) ? "application/json" : string.Join(",", accepts);
        }

        /// <summary>
        /// Dates in the configured format, collections as comma separated values.
        /// </summary>
        public string ParameterToString(object obj)
        {
            if (obj is DateTime dateTime)
            {
                return dateTime.ToString(configuration.DateTimeFormat);
            }

            if (obj is bool flag)
            {
                // Lower case, because Convert.ToString would give "True" or "False".
                return flag ? "true" : "false";
            }

            // A string is itself an IEnumerable of chars, so it is excluded to keep it from being
            // split into characters.
            if (obj is IEnumerable items && !(obj is string))
            {
                // Each item goes through this method again, so {1, true} becomes "1,true" and
                // nested collections are flattened into one list.
                return string.Join(",", items.Cast<object>().Select(ParameterToString));
            }

            // Numbers use the invariant culture, so 1.5 stays "1.5" on any system; null gives an
            // empty string.
            return Convert.ToString(obj, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One pair per item for the "multi" format, else one pair holding the value as text.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ParameterToKeyValuePairs(string collectionFormat, string name, object value)
        {
            if (collectionFormat == "multi" && value is IEnumerable items && !(value is string))
            {
                // For name "x" and items {"a", "b"} this yields (x, a) and (x, b); any other
                // format gives the single pair (x, "a,b").
                return items.Cast<object>().Select(item => new KeyValuePair<string, string>(name, ParameterToString(item))).ToList();
            }

            return new[] { new KeyValuePair<string, string>(name, ParameterToString(value)) };
        }

        public string Serialize(object obj)
        {
            return obj == null ? null : JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// Raw bytes for byte[], the text for string, else the JSON body read into the type.
        /// </summary>
        public object Deserialize(RestResponse response, Type type)
        {
            if (type == typeof(byte[]))
            {
                return response.RawBytes;
            }

            if (type == typeof(string))
            {
                return response.Content;
            }

            // An empty or missing body gives null for any other type instead of a JSON error.
            return string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject(response.Content, type);
        }

        private RestClient CreateClient()
        {
            var options = new RestClientOptions(configuration.BasePath);
            if (!string.IsNullOrEmpty(configuration.UserAgent))
            {
                options.UserAgent = configuration.UserAgent;
            }

            return new RestClient(options);
        }

        private static RestRequest PrepareRequest(string path, Method method, List<KeyValuePair<string, string>> queryParams, object postBody,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams,
            Dictionary<string, FileParameter> fileParams, Dictionary<string, string> pathParams, string contentType)
        {
            // Every dictionary and list is enumerated, so each must be passed, empty when unused.
            var request = new RestRequest(path, method);
            foreach (var param in pathParams)
            {
                // Fills the matching {name} placeholder of the path, such as {id} in
                // "/firmwares/{id}".
                request.AddUrlSegment(param.Key, param.Value);
            }

            foreach (var param in headerParams)
            {
                request.AddHeader(param.Key, param.Value);
            }

            foreach (var param in queryParams)
            {
                request.AddQueryParameter(param.Key, param.Value);
            }

            foreach (var param in formParams)
            {
                request.AddParameter(param.Key, param.Value);
            }

            // Only the values are used; each FileParameter carries its own form name.
            foreach (var param in fileParams.Values)
            {
                request.AddFile(param.Name, param.GetFile, param.FileName, param.ContentType);
            }

            // Only a string or byte array is sent as body; any other object adds none, so objects
            // are turned into JSON with Serialize first.
            if (postBody is string text)
            {
                request.AddStringBody(text, contentType ?? "application/json");
            }
            else if (postBody is byte[] bytes)
            {
                // Raw bytes default to application/octet-stream when no content type is given.
                request.AddParameter(new BodyParameter(string.Empty, bytes, contentType ?? "application/octet-stream"));
            }

            return request;
        }
    }
}

/*
 * Turns RestSharp responses into EncodedRestResponse values. GetCode and GetDataAndCode map the
 * outcome to Ok, Unauthorized or Error, and GetMessage builds a readable message that is empty on
 * success. The typed Create takes the data from the response, while the other overload takes it
 * from the caller. A null response gives Error with default data; Create then uses an empty
 * message, but GetMessage on its own returns "Error".
 */
using System;
using System.Net;
using System.Text;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    internal class RestResponseFactory : IRestResponseFactory
    {
        public EncodedRestResponse<T> Create<T>(RestResponse<T> response)
        {
            if (response == null)
            {
                return CreateEmpty<T>();
            }

            var message = GetMessage(response);
            // The message and the code are derived separately. A 200 response not marked
            // successful can get Ok here while its message is the status description.
            var (code, data) = GetDataAndCode(response);

            return new EncodedRestResponse<T>(code, message, data);
        }

        public EncodedRestResponse<T> Create<T>(RestResponse response, T data)
        {
            if (response == null)
            {
                return CreateEmpty<T>();
            }

            var message = GetMessage(response);

            return new EncodedRestResponse<T>(GetCode(response), message, data);
        }

        public EncodedRestResponse<T> CreateEmpty<T>()
        {
            // Both Create overloads return this for a null response.
            return new EncodedRestResponse<T>(RestResponseCode.Error, string.Empty, default(T));
        }

        protected internal static string DecodeJsonMessage(string responseContent)
        {
            try
            {
                JObject jsonObject = JObject.Parse(responseContent);
                // The lookups ignore case, so "payload" or "MESSAGE" match too.
                var payload = jsonObject.GetValue("Payload", StringComparison.OrdinalIgnoreCase)?.ToString();
                var message = jsonObject.GetValue("Message", StringComparison.OrdinalIgnoreCase);

                var contentMessage = message?.ToString();
                StringBuilder sb = new StringBuilder();

                // Payload comes first and Message second, each on its own line. For example,
                // {"Message":"Not found"} gives "Not found" plus a newline, and neither key
                // present gives an empty string.
                if (!string.IsNullOrEmpty(payload))
                {
                    sb.AppendLine(payload);
                }

                if (!string.IsNullOrEmpty(contentMessage))
                {
                    sb.AppendLine(contentMessage);
                }

                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        protected internal static RestResponseCode GetCode([CanBeNull] RestResponse response)
        {
            if (response == null)
            {
                return RestResponseCode.Error;
            }

            // Success is checked before the status, and only 401 gets its own code.
            if (response.IsSuccessful)
            {
                return RestResponseCode.Ok;
            }

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                return RestResponseCode.Unauthorized;
            }

            return RestResponseCode.Error;
        }

        protected internal static (RestResponseCode, T) GetDataAndCode<T>(RestResponse<T> response)
        {
            if (response == null)
            {
                return (RestResponseCode.Error, default);
            }

            if (response.IsSuccessful)
            {
                return (RestResponseCode.Ok, response.Data);
            }

            // Reached when the status is 200 but the response was not marked successful. The
            // content is then deserialized again with Json.NET.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    // An exact, case-sensitive match on the body "null" gives Ok with default
                    // data.
                    if (string.Equals(response.Content, "null", StringComparison.Ordinal))
                    {
                        return (RestResponseCode.Ok, default(T));
                    }

                    return (RestResponseCode.Ok, JsonConvert.DeserializeObject<T>(response.Content));
                }
                catch
                {
                    return (RestResponseCode.Error, default);
                }
            }

            return response.StatusCode == HttpStatusCode.Unauthorized
                ? (RestResponseCode.Unauthorized, default(T))
                : (RestResponseCode.Error, default);
        }

        protected internal static string GetMessage([CanBeNull] RestResponse response)
        {
            if (response == null)
            {
                return "Error";
            }

            if (response.IsSuccessful)
            {
                return string.Empty;
            }

            // A client-side error message takes precedence. For example, StatusDescription "Not
            // Found" with ErrorMessage "timeout" gives "Not Found : timeout".
            if (!string.IsNullOrEmpty(response.ErrorMessage))
            {
                if (string.IsNullOrEmpty(response.StatusDescription))
                {
                    return response.ErrorMessage;
                }

                return response.StatusDescription + " : " + response.ErrorMessage;
            }

            // Other non-200 failures take their message from the JSON body, which can come back
            // empty.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                return DecodeJsonMessage(response.Content);
            }

            // A 200 response that is not successful and has no error message gives its status
            // description, or "Error" when that is null.
            return response.StatusDescription ?? "Error";
        }
    }
}

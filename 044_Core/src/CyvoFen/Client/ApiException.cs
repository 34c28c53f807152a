using System;
using System.Net;

namespace Core.CyvoFen.Client
{
    /// <summary>
    /// API Exception
    /// </summary>
    public class ApiException : Exception
    {
        /// <summary>
        /// Gets or sets the error code (HTTP status code)
        /// </summary>
        /// <value>The error code (HTTP status code).</value>
        public HttpStatusCode ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error content (body json object)
        /// </summary>
        /// <value>The error content (Http response body).</value>
        public dynamic ErrorContent { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiException"/> class.
        /// </summary>
        public ApiException() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiException"/> class.
        /// </summary>
        /// <param name="errorCode">HTTP status code.</param>
        /// <param name="message">Error message.</param>
        public ApiException(HttpStatusCode errorCode, string message): base(message)
        {
            // ErrorContent stays null here; a two-argument call binds to this overload rather than
            // the one with the optional parameter. ErrorCode has a public setter and can change
            // later, unlike ErrorContent.
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiException"/> class.
        /// </summary>
        /// <param name="errorCode">HTTP status code.</param>
        /// <param name="message">Error message.</param>
        /// <param name="errorContent">Error content.</param>
        public ApiException(HttpStatusCode errorCode, string message, dynamic errorContent = null) : base (message)
        {
            // The parameterless constructor leaves ErrorCode at 0, which no HttpStatusCode member
            // names, so callers should not assume a real status.
            this.ErrorCode = errorCode;
            // This is the only place ErrorContent is set, and it may be null.
            this.ErrorContent = errorContent;
        }
    }
}

using System;
using System.Collections.Generic;

namespace Core.CyvoFen.Client
{
    /// <summary>
    /// API Response
    /// </summary>
    public class ApiResponse<T>
    {
        /// <summary>
        /// Gets or sets the status code (HTTP status code)
        /// </summary>
        /// <value>The status code.</value>
        public int StatusCode { get; private set; }

        /// <summary>
        /// Gets or sets the HTTP headers
        /// </summary>
        /// <value>HTTP headers</value>
        public IDictionary<String, String> Headers { get; private set; }

        /// <summary>
        /// Gets or sets the data (parsed HTTP body)
        /// </summary>
        /// <value>The data.</value>
        public T Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiResponse{T}"/> class.
        /// </summary>
        /// <param name="statusCode">HTTP status code.</param>
        /// <param name="headers">HTTP headers.</param>
        /// <param name="data">Data (parsed HTTP body)</param>
        public ApiResponse(int statusCode, IDictionary<String, String> headers, T data)
        {
            // The status is a plain int with no range check, so a value such as 0 or 999 is kept
            // as given.
            this.StatusCode = statusCode;
            // The caller's dictionary reference is stored as is, so later changes to it show
            // through Headers. A null is accepted.
            this.Headers = headers;
            this.Data = data;
        }
    }
}

/*
 * Wraps a typed value with an error flag, a message and optional raw response text; setters are
 * private and set only in the constructors, so instances stay fixed.
 */
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport
{
    public class CFRResponse<T>
    {
        /// <summary>
        /// Leaves RawResponse null, whereas Empty holds an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CFRResponse(T value, bool isError, string message) : this(value, isError, message, null)
        {
        }

        public CFRResponse(T value, bool isError, string message, string rawResponse)
        {
            this.Value = value;
            this.IsError = isError;
            this.Message = message;
            this.RawResponse = rawResponse;
        }

        public bool IsError { get; private set; }

        public string Message { get; private set; }

        public string RawResponse { get; private set; }

        public T Value { get; private set; }

        public static readonly CFRResponse<T> Empty;

        /// <summary>
        /// Runs once per closed T, giving each its own Empty with default(T), such as null or 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static CFRResponse()
        {
            T empty = default(T);
            Empty = new CFRResponse<T>(empty, false, string.Empty, string.Empty);
        }
    }
}

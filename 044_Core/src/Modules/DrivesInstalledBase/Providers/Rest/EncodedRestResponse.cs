/*
 * Holds a response code, message and data as an immutable value. Equality compares the type,
 * message, code and data, and GetHashCode mixes the same values, so equal responses hash alike.
 */
using System;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// Encoded rest response. Where the payload is always message and data object(s).
    /// </summary>
    public class EncodedRestResponse<T> : IEquatable<EncodedRestResponse<T>>
    {
        private readonly RestResponseCode code;
        private readonly T data;
        private readonly string message;

        public EncodedRestResponse(RestResponseCode code, string message, T data)
        {
            this.message = message;
            this.code = code;
            this.data = data;
        }

        public RestResponseCode Code => code;
        public T Data => data;
        public string Message => message;

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as EncodedRestResponse<T>);
        }

        /// <inheritdoc/>
        public bool Equals(EncodedRestResponse<T> other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The exact type check keeps a derived instance from equalling a base instance that
            // has the same fields.
            if (GetType() != other.GetType())
            {
                return false;
            }

            if (!Equals(Message, other.Message))
            {
                return false;
            }

            if (!Equals(Code, other.Code))
            {
                return false;
            }

            // The static object.Equals treats two nulls as equal and otherwise uses Data's own
            // Equals, so a List<T> payload compares by reference.
            return Equals(Data, other.Data);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // unchecked lets the multiply-add wrap on overflow instead of throwing.
            unchecked
            {
                var hash = 17;

                // A null Message or Data is skipped. For example, with both null the hash is 17*23
                // plus Code's hash.
                if (Message != null)
                {
                    hash = hash * 23 + Message.GetHashCode();
                }

                if (Data != null)
                {
                    hash = hash * 23 + Data.GetHashCode();
                }

                // Code always contributes, so responses that differ only in code normally hash
                // differently.
                hash = hash * 23 + Code.GetHashCode();

                return hash;
            }
        }
    }
}

/*
 * Wraps a uint feature version with named constants, where 65535 marks a not-yet-known value and 0
 * an unimplemented feature; the two flags are derived from the stored value on each read.
 */
namespace Core.Lib.Interface
{
    public class AuthenticationFeatureVersion
    {
        public const uint Unimplemented = 0u;
        public const uint Unknown = 65535u;
        public const uint Version1 = 1u;
        public const uint Version2 = 2u;
        private uint version;
        public AuthenticationFeatureVersion(uint version)
        {
            Version = version;
        }
        public bool IsImplemented
        {
            get
            {
                // Unknown counts as not implemented, so only a known nonzero value such as 2 gives
                // true.
                if (this.IsInitialized)
                    return Version != Unimplemented;
                return false;
            }
        }
        public bool IsInitialized
        {
            get
            {
                return Unknown != Version;
            }
        }
        public uint Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
        public static AuthenticationFeatureVersion CreateUnknown()
        {
            return new AuthenticationFeatureVersion(Unknown);
        }
        /// <summary>
        /// MemberwiseClone gives an independent copy because the only field is a uint.
        /// </summary>
        public AuthenticationFeatureVersion Clone()
        {
            return (AuthenticationFeatureVersion)this.MemberwiseClone();
        }
    }
}

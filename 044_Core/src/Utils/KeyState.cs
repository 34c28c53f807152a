namespace Core.Utils
{
    /// <summary>
    ///     Validation state of a license key.
    /// </summary>
    public enum KeyState
    {
        /// <summary>
        /// Only OK means the key was accepted; the other values give the reason for rejection.
        /// </summary>
        OK = 0,
        InvalidKey = 1,
        WrongKey = 2,
        WrongProductKey = 3,
        Unknown = 4,
    }
}

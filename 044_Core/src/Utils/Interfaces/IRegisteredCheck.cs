namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Class that checks License Key's validation state.
    /// </summary>
    public interface IRegisteredCheck
    {
        /// <summary>
        /// Returns the validation state of the given key against the version bytes.
        /// </summary>
        KeyState Check(string test, byte[] ver);
    }
}

namespace Core.Lib.Interface {
    using Microsoft.Win32;

    /// <summary>
    /// An API that mediates reads to the registry.
    /// </summary>
    public interface IRegistryReader {
        /// <summary>
        /// Gets a registry value.
        /// </summary>
        /// <param name="hive">The registry hive.</param>
        /// <param name="registryPath">The registry path.</param>
        /// <param name="name">The name ot he registry value.</param>
        /// <returns>The value, null if not found.</returns>
        object GetValue(RegistryHive hive, string registryPath, string name);
    }
}

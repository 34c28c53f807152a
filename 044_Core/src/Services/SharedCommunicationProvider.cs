/*
 * Decides whether communication is shared, using a settings flag that is saved to storage and
 * cached for each instance. On a first run, a registry value on the local machine can switch the
 * flag on before it is read. The setter saves the setting and refreshes the cache, and it logs
 * failures instead of throwing them.
 */
namespace Core.Services
{
    using Core.Lib.Interface;
    using Core.Lib.Utils;
    using Core.Properties;
    using Microsoft.Win32;
    using System.Runtime.CompilerServices;
    using System;

    internal class SharedCommunicationProvider(ICoreSettings coreSettings, IRegistryReader registryReader, ICustomLogger logger) : ISharedCommunicationProvider
    {
        /// <summary>
        /// Null until the getter or setter first succeeds; after that the getter returns it without
        /// reading settings or the registry.
        /// </summary>
        private bool? isSharedCache;
        private readonly ICoreSettings coreSettings = coreSettings;
        private readonly IRegistryReader registryReader = registryReader;
        private readonly ICustomLogger logger = logger;

        public bool IsShared
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (isSharedCache.HasValue)
                {
                    return isSharedCache.Value;
                }

                // Sharing is forced on, and saved through the setter, only when this is a first
                // run and the registry flag is set.
                if (coreSettings.FirstTime && DoHardwareInterfacesExist())
                {
                    IsShared = true;
                }

                // Reads back from settings instead of trusting the setter, so the cache matches
                // what settings hold even if the save above failed and was only logged.
                isSharedCache = coreSettings.ShareCommunication;

                return isSharedCache.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                try
                {
                    coreSettings.ShareCommunication = value;
                    coreSettings.Save();

                    isSharedCache = value;
                }
                catch (Exception ex)
                {
                    logger.Error(ex.ToString());
                }
            }
        }

        /// <summary>
        /// It reads a value from the registry 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DoHardwareInterfacesExist()
        {
            var key = StringTable.GetString(46564);
            var subKey = StringTable.GetString(46630);

            var value = registryReader.GetValue(RegistryHive.LocalMachine, key, subKey) as string;

            // A missing value, or one stored as a non-string type, arrives here as null because of
            // the as cast. Parsing follows int rules, so "1" and "01" give true while "2" or "yes"
            // give false.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            if (int.TryParse(value, out var parsedValue))
            {
                return parsedValue == 1;
            }

            return false;
        }
    }
}

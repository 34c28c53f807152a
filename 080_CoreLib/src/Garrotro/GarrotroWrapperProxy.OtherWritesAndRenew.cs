/*
 * Passes each write call (data-logger trigger setup, device info, files, binary references)
 * straight to the wrapper held in garrotroWrapper and returns that wrapper's int result unchanged.
 * The field is read on every call, so whatever instance it holds at that moment receives the call.
 * The event and Renew both go through the provider cast to IGarrotroWrapperProvider; that cast
 * throws if the provider does not implement the interface.
 */
namespace Core.Lib.Garrotro
{
    using System;
    using GarrotroCommWrapper;

    internal partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
    {
        /// <summary>
        /// The arrays go through as given; nothing here checks them against numberOfTriggers.
        /// </summary>
        public int WriteDataLoggerTriggerConfiguration(int serialNo, int triggerType, ushort numberOfTriggers, uint triggerTime, ushort preTrigPeriod, uint timeBetween, GarrotroCommWrapper.DLOG_TRIGGER_SIGNAL[] triggerSignalArray, ushort[] triggerCommPortArray, ushort[] triggerAnalogueInputArray)
        {
            return this.garrotroWrapper.WriteDataLoggerTriggerConfiguration(serialNo, triggerType, numberOfTriggers, triggerTime, preTrigPeriod, timeBetween, triggerSignalArray, triggerCommPortArray, triggerAnalogueInputArray);
        }

        public int WriteDeviceInfo(int serialNo, int btNo, ushort indexNo, string data)
        {
            return this.garrotroWrapper.WriteDeviceInfo(serialNo, btNo, indexNo, data);
        }

        /// <summary>
        /// Same call as the string overload, but the data goes as raw bytes.
        /// </summary>
        public int WriteDeviceInfo(int serialNo, int btNo, ushort indexNo, byte[] data)
        {
            return this.garrotroWrapper.WriteDeviceInfo(serialNo, btNo, indexNo, data);
        }

        public int WriteFile(int serialNo, int type, string Title, int Index, string Description, string fileName, bool ProgLoad)
        {
            return this.garrotroWrapper.WriteFile(serialNo, type, Title, Index, Description, fileName, ProgLoad);
        }

        /// <summary>
        /// Sends file content already in memory and carries a Version, where the path overload
        /// above takes an Index and a file name.
        /// </summary>
        public int WriteFile(int serialNo, int type, int Version, string Title, string Description, byte[] file, bool ProgLoad)
        {
            return this.garrotroWrapper.WriteFile(serialNo, type, Version, Title, Description, file, ProgLoad);
        }

        /// <summary>
        /// Same parameter shapes as WriteFile, routed to the wrapper's WriteFile2 instead.
        /// </summary>
        public int WriteFile2(int serialNo, int type, string Title, int Index, string Description, string fileName, bool ProgLoad)
        {
            return this.garrotroWrapper.WriteFile2(serialNo, type, Title, Index, Description, fileName, ProgLoad);
        }

        public int WriteFile2(int serialNo, int type, int Version, string Title, string Description, byte[] file, bool ProgLoad)
        {
            return this.garrotroWrapper.WriteFile2(serialNo, type, Version, Title, Description, file, ProgLoad);
        }

        public int WriteReference(int serialNo, int type, uint BinReference)
        {
            return this.garrotroWrapper.WriteReference(serialNo, type, BinReference);
        }

        /// <summary>
        /// Subscriptions are stored on the provider's event, not on this proxy, so handlers stay
        /// registered as long as the provider holds them.
        /// </summary>
        internal event EventHandler NewGarrotroWrapperHasBeenCreated
        {
            add
            {
                ((IGarrotroWrapperProvider)this.provider).NewGarrotroWrapperHasBeenCreatedEvent += value;
            }

            remove
            {
                ((IGarrotroWrapperProvider)this.provider).NewGarrotroWrapperHasBeenCreatedEvent -= value;
            }
        }

        /// <summary>
        /// The provider's CreateNewWrapper result is not used here.
        /// </summary>
        private void Renew()
        {
            ((IGarrotroWrapperProvider)this.provider).CreateNewWrapper();
        }
    }
}

/*
 * Resolves drive parameters from two providers: the online provider is asked first when
 * DriveConnector reports a device connection, and the offline provider answers otherwise or when
 * the online lookup returns null. Bulk lookup by addresses goes to the offline provider alone, and
 * listing picks one provider outright with no fallback. DriveConnector is set after construction;
 * while it is null, every lookup is served offline. The ReadValue overloads throw
 * NotSupportedException.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.Media;

namespace DRAVEVIO.DriveStartup.Implementation
{
    public class ParametersProvider: IParametersProvider
    {
        private readonly IParametersProvider offlineProvider;
        private readonly IParametersProvider onlineProvider;

        /// <summary>
        /// Assigned from outside after construction; a null value keeps every lookup offline.
        /// </summary>
        public IDriveConnectivityService DriveConnector { get; set; }

        public ParametersProvider(
            IParametersProvider onlineProvider, IParametersProvider offlineProvider)
        {
            this.offlineProvider = offlineProvider;
            this.onlineProvider = onlineProvider;
        }

        /// <summary>
        /// The language is not passed on; lookup goes through the address-only overload.
        /// </summary>
        public IParameter GetParameter(ParameterAddress addr, DriveLanguageEnum driveLanguage)
        {
            return GetParameter(addr);
        }

        public IParameter GetParameter(ParameterAddress addr)
        {
            IParameter param = null;
            // The online provider is consulted only when a connector is present and reports a live
            // device connection.
            if (DriveConnector != null && DriveConnector.IsConnectedToDevice)
            {
                param = (IParameter)onlineProvider.GetParameter(addr);
            }
            // Covers both the disconnected case and an online lookup that found nothing, so the
            // offline description acts as the fallback.
            if (param == null)
            {
                param =  (IParameter)offlineProvider.GetParameter(addr);
            }
            return param;
        }
        public Dictionary<string, IParameter> GetParameters(IEnumerable<ParameterAddress> addresses)
        {
            // Always answered by the offline provider, whatever the connection state.
            return offlineProvider.GetParameters(addresses);
        }

        public IEnumerable<IParameter> ListParameters()
        {
            // The no-argument listing is fixed to English, reading the language back from a source
            // item built for it.
            IDriveLanguageSourceItem driveLanguageItem = new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English, true));
            return ListParameters(driveLanguageItem.DriveLanguageEnum);
        }

        /// <summary>
        /// Unlike single-parameter lookup, an empty or partial online listing is returned as is,
        /// with no offline fill-in.
        /// </summary>
        public IEnumerable<IParameter> ListParameters(DriveLanguageEnum driveLanguage)
        {
            if (DriveConnector != null && DriveConnector.IsConnectedToDevice)
            {
                return onlineProvider.ListParameters(driveLanguage);
            }
            else
            {
                return offlineProvider.ListParameters(driveLanguage);
            }
        }

        public void ReadValue(IParameter parameter)
        {
            throw new NotSupportedException();
        }

        public void ReadValue(IParameter parameter, DriveLanguageEnum driveLanguage)
        {
            throw new NotSupportedException();
        }

        private string AddressToDefaultValue(ParameterAddress a)
        {
            var p = (IParameter)offlineProvider.GetParameter(a);
            if (null == p)
            {
                return string.Empty;
            }
            return p.DefaultValue;
        }

        /// <summary>
        /// Same online-then-offline fallback as the address overload, keyed by the address string.
        /// </summary>
        public IParameter GetParameter(string address, DriveLanguageEnum driveLanguage)
        {
            IParameter param = null;
            if (DriveConnector != null && DriveConnector.IsConnectedToDevice)
            {
                param = (IParameter)onlineProvider.GetParameter(address);
            }
            if (param == null)
            {
                param = (IParameter)offlineProvider.GetParameter(address);
            }
            return param;
        }

        /// <summary>
        /// Delegates with English as the language.
        /// </summary>
        public IParameter GetParameter(string address)
        {
            return GetParameter(address, DriveLanguageEnum.English);
        }
    }
}

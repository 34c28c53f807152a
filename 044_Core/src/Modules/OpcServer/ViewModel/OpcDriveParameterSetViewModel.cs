/*
 * Gives the OPC drive parameter set view model a guarded disposal step and two nested browser
 * adapters. The disposal step logs, only once, whether Source equals Drive. One adapter copies
 * address, type, group and index from a ParameterData into a browser parameter item. The
 * drive-source adapter takes its address and name from a CustomParameterDTO instead.
 */
using DRAVEVIO.Drives.DriveBase;
using Core.Bluetooth;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Modules.ParameterBrowser.Views;
using Newtonsoft.Json;
using System;
using System.Windows;

namespace Core.Modules.OpcServer.ViewModel
{
    public partial class OpcDriveParameterSetViewModel : IParameterBrowserDataSource
    {
        #region Fields

        private bool _disposedValue;

        #endregion

        #region Private methods

        private void Dispose(bool disposing)
        {
            // Once the flag is set, later calls skip the log line.
            if (!_disposedValue)
            {
                // The static object.Equals compares Source and Drive without throwing when either
                // is null.
                Logger.Debug($"{nameof(OpcDriveParameterSetViewModel)}:{Equals(Source, Drive)}");

                _disposedValue = true;
            }
        }

        #endregion

        #region Child Classes

        private class VirtualParameterAdapter : BrowserParameterItem
        {
            /// <summary>
            /// The item is built from a ParameterData rather than a DTO, copying the same four
            /// values.
            /// </summary>
            public VirtualParameterAdapter(ParameterData data)
            {
                DriveAddress = data.DriveAddress;
                ParameterType = data.ParameterType;
                Group = data.Group;
                Index = data.Index;
            }

            //Custom Added Properties
            public string DriveAddress { get; set; }

            public string ParameterType { get; set; }
        }

        public class VirtualParameterSourceAdapter : DriveParameterSource
        {
            public VirtualParameterSourceAdapter(CustomParameterDTO dto)
            {
                // Relies on the base constructor having created DriveProperties before these two
                // assignments.
                DriveProperties.Address = dto.DriveAddress;
                DriveProperties.Name = dto.DriveName;
            }
        }

        #endregion


    }

}

/*
 * Gives the custom parameter set view model a disposal step and two nested adapters for the
 * parameter browser. The disposal step logs, once, whether Source equals Drive. One adapter copies
 * a CustomParameterDTO's drive address, parameter type, group and index into a browser parameter
 * item. The other builds a drive source carrying the DTO's drive address and name.
 */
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

namespace Core.Modules.CustomParameterBrowser
{
    public partial class CustomParameterSetViewModel : IParameterBrowserDataSource, IDisposable
    {
        #region Fields

        private bool _disposedValue;

        #endregion

        #region Private methods

        private void Dispose(bool disposing)
        {
            // The flag makes repeated calls log only once.
            if (!_disposedValue)
            {
                // The two-argument Equals here is the static object.Equals, so a null on either
                // side is compared without throwing.
                Logger.Debug($"{nameof(CustomParameterSetViewModel)}:{Equals(Source, Drive)}");

                _disposedValue = true;
            }
        }

        #endregion

        #region Child Classes

        private class VirtualParameterAdapter : BrowserParameterItem
        {
            public VirtualParameterAdapter(CustomParameterDTO dto)
            {
                // Group and Index are base-class members, set here alongside the two string
                // properties declared below.
                DriveAddress = dto.DriveAddress;
                ParameterType = dto.ParameterType;
                Group = dto.Group;
                Index = dto.Index;
            }

            //Custom Added Properties
            public string DriveAddress { get; set; }

            public string ParameterType { get; set; }
        }

        public class VirtualParameterSourceAdapter : DriveParameterSource
        {
            public VirtualParameterSourceAdapter(CustomParameterDTO dto)
            {
                // Writes into the base's DriveProperties object, so that object must exist once
                // the base constructor has run.
                DriveProperties.Address = dto.DriveAddress;
                DriveProperties.Name = dto.DriveName;
            }
        }

        #endregion
    }

}

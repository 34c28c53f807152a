/*
 * Adapts a core-library server to the external IServer interface by forwarding every call to one
 * wrapped core server. Most members pass arguments, out parameters and results through unchanged.
 * Where the external and core types differ, parameter sources and view models are wrapped in
 * external proxies, and item-type enums are converted value by value. The class holds no state
 * besides the wrapped reference, so any required call order comes from the core server.
 */
using System.Collections.Generic;
using System.Linq;
using ExternalApi.Interfaces;
using Core.Lib.BaseClass;
using ItemType = Core.Lib.Interface.ItemType;

namespace ExternalApi.Proxies.External
{
    internal class ExternalServerProxy : IServer
    {
        #region Private Fields
        /// <summary>
        /// Set once in the constructor and never reassigned; each member delegates to it.
        /// </summary>
        private readonly Core.Lib.Interface.IServer _server;
        #endregion Private Fields

        #region Constructors
        public ExternalServerProxy(Core.Lib.Interface.IServer server)
        {
            // No null check here, so a null server only shows up as a NullReferenceException on
            // the first member call.
            _server = server;
        }
        #endregion Constructors

        #region Public Properties

        public bool LimitedNumberOfDrives => _server.LimitedNumberOfDrives;

        public string ServerType => _server.ServerType;

        #endregion Public Properties

        #region Public Methods

        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            return _server.DirList(channel, drivenode, filepath, out folderItems);
        }

        public void Disconnect()
        {
            _server.Disconnect();
        }

        public bool DriveConnected(int channel, int drivenode)
        {
            return _server.DriveConnected(channel, drivenode);
        }

        public List<string> GetBitNames(int channel, int drivenode, int group, int parameter)
        {
            return _server.GetBitNames(channel, drivenode, group, parameter);
        }

        public IDriveParameterSource GetParameterSource(int channel, int drivenode)
        {
            // A new proxy is created on every call, so two calls for the same drive return
            // different wrapper objects even if the core returns the same source.
            return new ExternalDriveParameterSourceProxy(_server.GetParameterSource(channel, drivenode));
        }

        public IParameterViewModel GetParameterViewModel(string driveAddress, int group, int index)
        {
            // The core result must be a ParameterViewModel, or the first cast throws
            // InvalidCastException. It is then converted to the external proxy, which is exposed
            // through the external interface.
            return (IParameterViewModel)(ExternalParameterViewModelProxy)(ParameterViewModel)_server.GetParameterViewModel(driveAddress, group, index);
        }

        public IParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return (IParameterViewModel)(ExternalParameterViewModelProxy)(ParameterViewModel)_server.GetParameterViewModelSingle(driveAddress, group, index);
        }

        public string GetText(int channel, int node, uint key)
        {
            return (string)_server.GetText(channel, node, key);
        }

        public string GetText(int channel, int node, ulong key)
        {
            return (string)_server.GetText(channel, node, key);
        }

        public bool IsConnected(int channel, int node)
        {
            return _server.IsConnected(channel, node);
        }

        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            return _server.ReadFile(channel, drivenode, drive, filepath, out buffer);
        }

        public object ReadValue(string opcAddress)
        {
            return (object)_server.ReadValue(opcAddress);
        }

        public object[] ReadValues(string[] opcAddresses, bool cache = false)
        {
            return (object[])_server.ReadValues(opcAddresses, cache);
        }

        public object[] ReadValues(string[] opcAddresses, ExternalApi.Enums.ItemType[] itemTypes)
        {
            // Enums are mapped by numeric value, so an external value of 2 becomes the core
            // ItemType numbered 2. A null array stays null through the null-conditional and is
            // passed on as null.
            var coreTypes = itemTypes?.Select(x => (ItemType)x).ToArray();
            return (object[])_server.ReadValues(opcAddresses, coreTypes);
        }

        public void ReconnectDrives(bool userFired = false)
        {
            _server.ReconnectDrives(userFired);
        }

        public void ResumePollingItems(int channel, int drivenode)
        {
            _server.ResumePollingItems(channel, drivenode);
        }

        public void ResumePollingItems()
        {
            _server.ResumePollingItems();
        }

        public void ResumeUpdatingDriveItems(int channel, int node)
        {
            // Forwards to the same per-drive core call as ResumePollingItems(channel, drivenode),
            // so the two public methods behave identically.
            _server.ResumePollingItems(channel, node);
        }

        public void ShutDown()
        {
            _server.ShutDown();
        }

        public void StopPollingItems(int channel, int drivenode)
        {
            _server.StopPollingItems(channel, drivenode);
        }

        public void StopPollingItems()
        {
            _server.StopPollingItems();
        }

        public void StopUpdatingDriveItems(int channel, int node)
        {
            // Forwards to the same per-drive core call as StopPollingItems(channel, drivenode),
            // mirroring ResumeUpdatingDriveItems.
            _server.StopPollingItems(channel, node);
        }
        #endregion Public Methods
    }
}

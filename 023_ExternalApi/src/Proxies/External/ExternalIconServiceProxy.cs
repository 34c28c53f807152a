/*
 * Exposes the core icon service through the external icon-service interface, forwarding each call
 * unchanged apart from drive arguments. Those are unwrapped by ToInternalDrive to the core drive
 * that an ExternalDriveProxy carries. The two drive-icon lookups pass null as their second core
 * argument.
 */
using ExternalApi.Interfaces;
using System;
using System.Runtime.CompilerServices;

namespace ExternalApi.Proxies.External
{
    internal class ExternalIconServiceProxy : IIconService
    {
        /// <summary>
        /// Core service that receives every forwarded call; it is stored as given, without a null
        /// check.
        /// </summary>
        private readonly Core.Lib.Interface.IIconService m_iconService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExternalIconServiceProxy(Core.Lib.Interface.IIconService iconService)
        {
            m_iconService = iconService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetDriveItemIconByName(string name)
        {
            return m_iconService.GetDriveItemIconByName(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetIconToActiveDrive(IDrive drive)
        {
            return m_iconService.GetIconToActiveDrive(ToInternalDrive(drive), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetIconToDrive(IDrive drive)
        {
            return m_iconService.GetIconToDrive(ToInternalDrive(drive), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetModulePosition(string name)
        {
            return m_iconService.GetModulePosition(name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsModuleVisible(IDrive drive, string name)
        {
            return m_iconService.IsModuleVisible(ToInternalDrive(drive), name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterIcon(string identifier, Type iconType)
        {
            m_iconService.RegisterIcon(identifier, iconType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Core.Lib.Interface.IUiDrive ToInternalDrive(object e)
        {
            // The pattern test fails for null as well as for any drive not created as an
            // ExternalDriveProxy, so such drives reach the core service as null instead of raising
            // an exception here.
            if (!(e is ExternalDriveProxy proxyDrive))
            {
                return null;
            }
            return proxyDrive.InternalDrive;
        }
    }
}

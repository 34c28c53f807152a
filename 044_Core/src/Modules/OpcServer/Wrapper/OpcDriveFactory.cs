/*
 * Builds OPC drive wrappers for a named OPC group, choosing the concrete drive type from values
 * read through the OPC server. Initialize must be called with a server before Create; until then
 * Create logs an error and returns null. Create parses channel and drive node from the group name
 * and reads the product family. It then returns either an OpcDriveACS800 or, after reading URL
 * items for the channel, an OpcDriveACSX80 built with services resolved from the Unity container.
 * Validation failures log an error and return null instead of throwing.
 */
using System;
using Core.Lib.Converters;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.UserAuthentication;
using Unity;


namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// Factory class that creates the specific implementation of IOpcDrive
    /// </summary>
    internal class OpcDriveFactory : IOpcDriveFactory
    {
        /// <summary>
        /// Passed into each created drive and also used here to resolve that drive's dependencies
        /// at creation time.
        /// </summary>
        private readonly IUnityContainer container;
        private readonly IDriveAdapterContainer driveAdapter;
        private readonly ICustomLogger logger;
        /// <summary>
        /// Null until Initialize runs; IsInitialized reports whether it is set.
        /// </summary>
        private IOpcServer server;

        public OpcDriveFactory(ICustomLogger logger, IDriveAdapterContainer driveAdapter, IUnityContainer container)
        {
            this.logger = logger;
            this.container = container;
            this.driveAdapter = driveAdapter;
        }

        public bool IsInitialized
        {
            get { return server != null; }
        }

        public IOpcDrive Create(IOpcGroup opcGroup)
        {
            if (!IsInitialized)
            {
                logger.Error("Factory is not initialized. Call Initialize before Create");
                return null;
            }

            // A group that exists but has a blank name still has that name included in the log
            // message.
            if (opcGroup == null || string.IsNullOrWhiteSpace((string)opcGroup.Name))
            {
                logger.Error(
                    string.Concat("Can not create OpcDrive with a null reference group. Nothing created (",
                        opcGroup != null ? (string)opcGroup.Name : null, ")"));
                return null;
            }

            if (!OpcAddressParser.TryParse((string)opcGroup.Name, out var channel, out var driveNode))
            {
                logger.Error(string.Concat("Cannot get channel and drive node for device (", (string)opcGroup.Name, ")"));
                return null;
            }

            // With channel 2 and drive node 5 this gives "Channel2.Node5.ProductFamily".
            var productFamilyOPCItemPath = string.Format("Channel{0}.Node{1}.ProductFamily", channel, driveNode);

            string productFamily;
            var read = server.ReadValue(productFamilyOPCItemPath);
            // A missing value becomes a null family, which the check below rejects.
            productFamily = read != null ? read.ToString() : null;

            if (string.IsNullOrWhiteSpace(productFamily))
            {
                logger.Error(string.Concat("Could not read product family. Nothing created in ", (string)opcGroup.Name));
                return null;
            }

            // An OpcDriveACS800 is built only when FindItem returns exactly the text passed as its
            // last argument and the family contains NGW1 or ACS800; any other case falls through
            // to the ACSX80 path.
            if (driveAdapter.FindItem(productFamily, null, null, null, "URL not reachable") == "URL not reachable")
            {
                if (productFamily.Contains("NGW1") || productFamily.Contains("ACS800"))
                {
                    OpcDriveACS800 driveACS800 = new OpcDriveACS800(container, server,
                        (string)opcGroup.Name,
                        container.Resolve<ILogOnOffPrivilegeResolver>(),
                        logger)
                    {
                        Channel = channel,
                        DriveNode = driveNode,
                    };

                    return driveACS800;
                }
            }

            var url_not_reachable_opcitempath = string.Format("Channel{0}.UrlError", channel);
            var url_error_opcitempath = string.Format("Channel{0}.UrlNotReachable", channel);

            // Channel{c}.UrlError is tried first, and Channel{c}.UrlNotReachable only when that
            // read returns null.
            var urlNotReachable = server.ReadValue(url_not_reachable_opcitempath);
            if (urlNotReachable == null)
            {
                urlNotReachable = server.ReadValue(url_error_opcitempath);
            }

            // Stays 0 when the item is absent or when reading or converting throws; the exception
            // is logged and creation continues.
            var urlError = 0;
            try
            {
                // For channel 2 the item path is "ref!idx!2".
                var istart = string.Format("ref!idx!{0}", channel);
                var OpcRead = server.ReadValue(istart);
                if (OpcRead != null)
                {
                    urlError = Convert.ToInt32(OpcRead);
                }
                logger.Info("Read value OK channel: " + (OpcRead == null ? null : OpcRead.ToString()));
            }
            catch (Exception e)
            {
                logger.Error(e.Message + ". " + e.ToString());
            }

            // Checked after the urlError read, so that read and its log entry happen even when
            // creation is then abandoned.
            if (urlNotReachable == null)
            {
                logger.Error(string.Concat("URL error path not found for drive group", (string)opcGroup.Name));
                return null;
            }

            OpcDriveACSX80 driveACSX80 = new OpcDriveACSX80(container, server,
                (string)opcGroup.Name,
                container.Resolve<ILogOnOffPrivilegeResolver>(),
                logger,
                container.Resolve<IDrivePropertiesCreatorACSX80>(),
                container.Resolve<IGroupManager>(),
                container.Resolve<IOpcAccessor>(),
                container.Resolve<IDriveAdapterContainer>(),
                container.Resolve<IDataloggerPropertiesConverter>())
            {
                ProductFamily = productFamily,
                Channel = channel,
                DriveNode = driveNode,
                URLError = urlError,
            };

            return driveACSX80;
        }

        /// <summary>
        /// Replaces any earlier server; passing null leaves the factory uninitialized again.
        /// </summary>
        public void Initialize(IOpcServer server)
        {
            this.server = server;
        }
    }
}

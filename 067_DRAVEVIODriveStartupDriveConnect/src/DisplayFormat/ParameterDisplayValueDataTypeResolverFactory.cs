/*
 * Picks one of two shared resolver instances from a static array, based on a channel's board
 * platform. GetDisplayDataTypeResolver maps Unknown to the default resolver and UnicosFpga to the
 * Unicos one, and throws for any other platform. GetDisplayFormatResolver returns the first array
 * entry that also implements the format-by-type interface.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.DisplayFormat
{
    /// <summary>
    /// Provides the factory for get display type resolvers.
    /// </summary>
    public static class ParameterDisplayValueDataTypeResolverFactory
    {
        //all display type resolves that shipping
        private static readonly IEnumerable<IParameterDisplayValueDataTypeResolver> _render =
            new IParameterDisplayValueDataTypeResolver[]
            {
                new DefaultParameterDisplayValueDataTypeResolver(), 
                new UnicosParameterDisplayValueDataTypeResolver()
            };

        /// <summary>
        /// Gets the parameter display data type resolver for specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns>The instance of <see cref="IParameterDisplayValueDataTypeResolver" />.</returns>
        public static IParameterDisplayValueDataTypeResolver GetDisplayDataTypeResolver(IChannelInfo channel)
        {
            IParameterDisplayValueDataTypeResolver render;

            // A null channel fails here with NullReferenceException, since nothing guards against
            // it.
            switch (channel.BoardPlatform)
            {
                case BoardPlatformType.Unknown:
                    // Single() throws unless exactly one array entry is of this type, subclasses
                    // included, so adding another resolver of a matching type would break this
                    // lookup.
                    render = _render.OfType<DefaultParameterDisplayValueDataTypeResolver>().Single();
                    break;
                case BoardPlatformType.UnicosFpga:
                    render = _render.OfType<UnicosParameterDisplayValueDataTypeResolver>().Single();
                    break;
                default:
                    // Any enum value not listed above ends up here, with the value formatted into
                    // the resource message.
                    throw new InvalidEnumArgumentException(string.Format(Resources.Resources.GetDisplayDataTypeResolver_NotSupportedAttributeType, channel.BoardPlatform));
            }

            return render;
        }

        public static IParameterDisplayFormatByTypeResolver GetDisplayFormatResolver() 
        {
            // Scans in array order, so the default resolver wins if both implement the interface,
            // and the result is null when neither does.
            return _render.OfType<IParameterDisplayFormatByTypeResolver>().FirstOrDefault();
        }
    }
}

/*
 * Picks a plot decoder for a board, given either a bare board identifier or a drive address
 * string. The identifier comes from a regex match at the start of the input or, failing that, from
 * a parsed DriveAddress. It is then compared against the connected channels to find that channel's
 * board platform. The platform is cached under both the identifier and the original input, so
 * repeated calls skip parsing and the channel search.
 */
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class ValueToPlotDecoderFactory : IValueToPlotDecoderFactory
    {
        /// <summary>
        /// Channel number directly followed by node number with no separator, e.g. channel 1 and
        /// node 23 give "123".
        /// </summary>
        private const string ChannelIdentifierFormat = "{0}{1}";

        private readonly IEnumerable<IValueToPlotDecoder> _decoders;
        private readonly IDriveConnectivityService _driveConnectivity;

        /// <summary>
        /// Keys are bare identifiers or whole input strings, and values are platforms rather than
        /// decoders, so GetDecoder(BoardPlatformType) still runs on every call.
        /// </summary>
        private ConcurrentDictionary<string, BoardPlatformType> _decoderCache =
            new ConcurrentDictionary<string, BoardPlatformType>();

        /// <summary>
        /// Anchored with ^, so only an identifier at the very start of the input counts; any
        /// trailing address text is ignored.
        /// </summary>
        private readonly Regex _boardIdentifierRegex =
            new Regex(@"(?<identifier>^\d{4}[a-fA-f0-9]{4}\d{8})", RegexOptions.Compiled);

        public ValueToPlotDecoderFactory(IEnumerable<IValueToPlotDecoder> decoders,
            IDriveConnectivityService driveConnectivity)
        {
            _decoders = decoders;
            _driveConnectivity = driveConnectivity;
        }

        public virtual IValueToPlotDecoder GetDecoder(string boardIdentifierOrAddress)
        {
            if (_decoderCache.ContainsKey(boardIdentifierOrAddress))
            {
                return GetDecoder(_decoderCache[boardIdentifierOrAddress]);
            }

            string boardIdentifier = null;
            var match = _boardIdentifierRegex.Match(boardIdentifierOrAddress);

            if (match.Success && match.Groups["identifier"] != null)
            {
                boardIdentifier = match.Groups["identifier"].Value;
            }

            // Reached when the input does not start with an identifier, so it is treated as a
            // drive address instead.
            if (string.IsNullOrEmpty(boardIdentifier))
            {
                if (DriveAddress.TryParse(boardIdentifierOrAddress, out var address))
                {
                    boardIdentifier = address.BoardIdentyfier;
                }
                else
                {
                    return GetDecoder(BoardPlatformType.Unknown);
                }
            }

            // A different address for an already-known board lands here; storing the full input
            // too lets the next identical call return at the first check.
            if (_decoderCache.ContainsKey(boardIdentifier))
            {
                if (!_decoderCache.ContainsKey(boardIdentifierOrAddress))
                {
                    _decoderCache.TryAdd(boardIdentifierOrAddress, _decoderCache[boardIdentifier]);
                }

                return GetDecoder(_decoderCache[boardIdentifier]);
            }

            var channel = _driveConnectivity.Channels.FirstOrDefault(ch =>
                string.Format(ChannelIdentifierFormat, ch.ChannelNumber, ch.NodeNumber) == boardIdentifier);

            // Unknown results are never cached, so an unmatched identifier repeats the channel
            // search on each call.
            if (channel == null)
            {
                return GetDecoder(BoardPlatformType.Unknown);
            }

            _decoderCache.TryAdd(boardIdentifier, channel.BoardPlatform);

            // Avoids a second TryAdd when the input was already the bare identifier.
            if (string.Compare(boardIdentifier, boardIdentifierOrAddress) != 0)
            {
                _decoderCache.TryAdd(boardIdentifierOrAddress, channel.BoardPlatform);
            }

            return GetDecoder(channel.BoardPlatform);
        }

        public virtual IValueToPlotDecoder GetDecoder(BoardPlatformType board)
        {
            // Only Unicos gets its own decoder; every other platform, Unknown included, falls to
            // the common decoder, and either lookup yields null if no decoder of that type was
            // injected.
            if (board == BoardPlatformType.Unicos)
            {
                return _decoders.OfType<UnicosValueToPlotDecoder>().FirstOrDefault();
            }

            return _decoders.OfType<CommonValueToPlotDecoder>().FirstOrDefault();
        }
    }
}

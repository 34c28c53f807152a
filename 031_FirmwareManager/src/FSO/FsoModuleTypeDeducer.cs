using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Allows to deduce the FSO type based on the encoded MRP (module release package) data type.
    /// </summary>
    public class FsoModuleTypeDeducer : IFsoModuleTypeDeducer
    {
        #region Private Fields

        private readonly int bytesToExtract;

        /// <summary>
        /// Byte-array keys compare by reference, so a lookup with a new array never hits. Deduce
        /// therefore walks the entries and compares contents.
        /// </summary>
        private readonly Dictionary<byte[], FsoModuleType> mrpTypeMapping;

        #endregion

        /// <summary>
        /// Deduces the type out of the FSO version information object.
        /// </summary>
        /// <param name="versionInfo">The version information coming from a FSO.</param>
        /// <returns>The type of the FSO module as defined by the <see cref="FsoModuleType"/> enumeration.</returns>
        /// <seealso cref="FirmwareManager.FSO.FsoModuleType"/>
        public FsoModuleType Deduce(FsoVersInfoData versionInfo)
        {
            // A null info, null blob or too-short blob all map to UnknownOrNotSupported instead of
            // throwing.
            if (versionInfo == null)
            {
                return FsoModuleType.UnknownOrNotSupported;
            }

            var mrpData = versionInfo.MrpData;
            if (mrpData == null)
            {
                return FsoModuleType.UnknownOrNotSupported;
            }

            // After this check, Take always yields exactly bytesToExtract bytes.
            if (mrpData.Length < bytesToExtract)
            {
                return FsoModuleType.UnknownOrNotSupported;
            }

            // Returns the first entry whose bytes equal the blob prefix. SequenceEqual also
            // requires equal lengths, so a key of a different length never matches.
            foreach (var mrpToType in mrpTypeMapping)
            {
                var isSearchedEntryPresent
                    = mrpToType.Key.SequenceEqual(mrpData.Take(bytesToExtract));
                if (isSearchedEntryPresent)
                {
                    return mrpToType.Value;
                }
            }

            return FsoModuleType.UnknownOrNotSupported;
        }

        public FsoModuleTypeDeducer()
        {
            // Keys are the ASCII bytes of the release tags, one byte per character.
            mrpTypeMapping
                = new Dictionary<byte[], FsoModuleType>
                  {
                      { Encoding.ASCII.GetBytes("MRP-PSA-VW-MLB"), FsoModuleType.Fso12 },
                      { Encoding.ASCII.GetBytes("MRP-PSA-VWTEST"), FsoModuleType.Fso21 }
                  };

            bytesToExtract = mrpTypeMapping.Keys.Max(key => key.Length);
        }
    }
}

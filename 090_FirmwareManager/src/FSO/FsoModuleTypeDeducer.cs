/*
 * Works out the FSO module type from the first 15 bytes of the module's MRP data, matched against
 * two fixed ASCII byte strings, and returns UnknownOrNotSupported when the data is missing, too
 * short or matches neither string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FirmwareManager.FSO
{
    public class FsoModuleTypeDeducer : IFsoModuleTypeDeducer
    {
        /// <summary>
        /// Byte-array keys are compared by reference in a Dictionary, so a lookup would never match
        /// new data; Deduce walks the entries and compares contents instead.
        /// </summary>
        private readonly Dictionary<byte[], FsoModuleType> mrpToTypeMap = new Dictionary<byte[], FsoModuleType> {
            {
                Encoding.ASCII.GetBytes("3AXD50000012090"), FsoModuleType.Fso12
            },
            {
                Encoding.ASCII.GetBytes("3AXD50000013190"), FsoModuleType.Fso21
            }
        };
        private readonly int fsoRevisionCharacterCount = 15;

        public FsoModuleType Deduce(FsoVersInfoData versionInfo)
        {
            // Data shorter than 15 bytes cannot match; longer data is compared on its first 15
            // bytes only, so trailing bytes are ignored.
            if (versionInfo?.MrpData == null || versionInfo.MrpData.Length < fsoRevisionCharacterCount)
            {
                return FsoModuleType.UnknownOrNotSupported;
            }

            foreach (var keyValuePair in mrpToTypeMap)
            {
                if (Enumerable.SequenceEqual(keyValuePair.Key,
                    Enumerable.Take(versionInfo.MrpData, fsoRevisionCharacterCount)))
                {
                    return keyValuePair.Value;
                }
            }

            return FsoModuleType.UnknownOrNotSupported;
        }
    }
}

/*
 * Plain settings holder for one CFR endpoint: a name, an address, an XSD string and a map of
 * method entries, all given non-null defaults except the Uri.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Configuration
{
    public class CfrEndpointConfiguration : ICfrEndpointConfiguration
    {
        public string EndpointName { get; set; }
        public Uri Uri { get; set; }
        public string Xsd { get; set; }
        public Dictionary<string, string> Methods { get; set; }

        public CfrEndpointConfiguration()
        {
            EndpointName = string.Empty;
            Uri          = null;
            Xsd          = string.Empty;
            Methods      = new Dictionary<string, string>();
        }
    }
}

// Stands in for the protector's string lookups that the start-up wizard assemblies call
// (DRAVEVIO.DriveStartup.Utils, DriveConnectivity.Api, DRAVEVIO.Model). The encrypted string
// tables are not in the tree; nothing is decoded here: a lookup gives no text.
namespace nce74YA5O3B5wAJALN
{
    public static class flF472PMxNnlIlZQF7
    {
        public static string lUWMg8C8cx(int id) => string.Empty;
    }
}

namespace pRs5crxoe8rOMb5xe5
{
    public static class M3P1ND8RRYDgLEtUQs
    {
        public static string gK9m1S31Gi(int id) => string.Empty;
    }
}

public static class NMKockuN24n6TO2MKEu
{
    public static string DSJXw0rxQq(int id) => string.Empty;
}

// The string lookup of DRAVEVIO.DriveStartup.Forms.
namespace oC5qpQUJEP6TDFdin2
{
    public static class h85OQPrtbSFeEwibJ3
    {
        public static object k04PeKrLlt(int id) => string.Empty;
    }
}

// The protector's string lookups that DRAVEVIO.DriveStartup.Services (003) calls: no text.
namespace nameddecrypt
{
    public static class Splitter
    {
        public static class XFxtGhbQ
        {
            public static string mSlOxTxY(int id) => string.Empty;
        }
    }

    public static class StringUtils
    {
        public static string Get(int id) => string.Empty;
    }
}

// The string lookup of DRAVEVIO.DriveStartup.StepDesigner.Editors (control names).
namespace oLuSYDhhXVXlkiJAZQ
{
    public static class sr8L6e2oqB3NQ2Ja1c
    {
        public static object Hl2AqWJ562(int id) => string.Empty;
    }
}

// The protector's string lookup of the start-up wizard's launcher module (029): no text.
namespace xk1WctK3HMhsbjcVhZ
{
    public static class xhXDFQlu3sju6LyqWN
    {
        public static string A5FPnPbaF(int id) => string.Empty;
    }
}

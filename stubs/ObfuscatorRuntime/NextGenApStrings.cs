// Stands in for the protector's string lookup that the adaptive-programming editor (087) calls
// (p8DoCutOahDnMg1k4w.lciB806pbWnNx7Qt6J.dWePnPkJSF). The encrypted string table is not in the
// tree; nothing is decoded here: a lookup gives no text.
namespace p8DoCutOahDnMg1k4w
{
    public static class lciB806pbWnNx7Qt6J
    {
        public static string dWePnPkJSF(int id) => string.Empty;
    }
}

// The lookup the editor's shell module (Dravevio) calls.
namespace ResourceStrings
{
    public static class BGY1Lys3XZ2gYwFK3G
    {
        public static string if3Vv9WSgt(int id) => string.Empty;
    }
}

// The lookup the editor app's group adorner calls.
namespace lsVsQpMSa58m6dllly
{
    public static class LGo4XvshrODqH6IZHW
    {
        public static string ztgN9wNI2Y(int id) => string.Empty;
    }
}

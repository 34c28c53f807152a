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

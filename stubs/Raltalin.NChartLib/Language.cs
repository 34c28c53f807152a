// Stands in for Raltalin.NChartLib's Language (text lookup by numeric id), which is not served.
// Its text tables are not in the tree either, so the stand-in answers the id itself.
namespace Raltalin.NChartLib
{
    public static class Language
    {
        public static string Get(int id) => id.ToString();
    }
}

// Stands in for the protector's runtime that the obfuscated assemblies call: its string lookup
// (kgbOBx7BanbFa22Hp9.ol99ukmDA) and its start-up hooks. Neither that code nor the encrypted
// string table is in the tree; nothing is decoded here: a lookup gives no text.
namespace btFy13pd5uf4WC4h18
{
    public static class kgbOBx7BanbFa22Hp9
    {
        public static string ol99ukmDA(int id) => string.Empty;
    }
}

namespace cJxwT5Abi5ieaPFhYb
{
    public static class VGBw0HDkD6ecRxNgrT
    {
        public static void wBUDLmjzt4sG2()
        {
        }

        public static void RbFBEmJz3gicO()
        {
        }

        public static void d3Dx1PSzTwx51()
        {
        }
    }
}

// The protector's lookup of strings kept encrypted in the code (the offline drive's macro writer
// calls it): nothing is decoded here, a lookup gives no text.
public static class UiT4jqutQ7c1Incx00
{
    public static string VUO6KNutQ7cd8UH4sgT(string encrypted) => string.Empty;
}

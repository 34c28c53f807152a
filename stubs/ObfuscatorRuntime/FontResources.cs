// Stands in for the protector's string lookup that the energy logger (EnergyLogger) calls by number. The encrypted
// table is not in the tree; nothing is decoded here: a lookup gives no text.
namespace FontResources
{
    public static class FontCache
    {
        public static string fewsQD4pPJ(int id) => string.Empty;
    }
}

using Core.Utils;

namespace Core.Common
{
    /// <summary>
    /// Texts looked up by their key in the loaded language file; empty while none is loaded.
    /// </summary>
    internal static class Tag
    {
        public static string Localize(string key)
        {
            return InstanceContainer.Localization?.GetTranslation(key) ?? string.Empty;
        }
    }
}

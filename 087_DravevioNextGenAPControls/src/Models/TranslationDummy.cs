namespace Dravevio.NextGenAP.Controls
{
    /// <summary>
    /// Gives the text written beside a translation id; the id only marks the text for translation.
    /// </summary>
    internal static class TranslationDummy
    {
        public static string Handle(int id, string text) => text;
    }
}

/*
 * Fixed English texts for the analog output settings, kept as literals and not looked up by key.
 */
namespace DCS880_Assistant.Properties
{
    /// <summary>
    /// The analog output settings' texts.
    /// </summary>
    internal static class Language
    {
        internal const string strAOSetupError = "The analog output settings are not defined";
        /// <summary>
        /// Takes two format arguments, which are shown joined by a dot.
        /// </summary>
        internal const string strCannotLoadParameter = "Cannot load parameter {0}.{1}";
        internal const string strNotSelected = "Not selected";
        internal const string strMissing = "Missing";
        internal const string strInfo = "Info";
    }
}

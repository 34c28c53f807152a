using System.Collections.Generic;

namespace DRAVEVIO.ParameterComparer.Controls.Resources
{
    /// <summary>
    /// Texts of the comparer's controls, looked up by key.
    /// </summary>
    public class Strings
    {
        public static readonly Strings Instance = new Strings();

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["MarkerBar_StartIndexIsGreaterThanEndIndex"] = "The start index is greater than the end index.",
        };

        public string GetString(string key) => texts.TryGetValue(key, out var text) ? text : key;
    }
}

namespace DRAVEVIO.ParameterComparer.Controls.Resources.ParameterComparer
{
    /// <summary>
    /// Texts of the new comparison dialog.
    /// </summary>
    public static class Strings
    {
        public const string UnableToLoadInputFile = "Unable to load input file";
    }
}

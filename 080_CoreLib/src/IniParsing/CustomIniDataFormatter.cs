using IniParser.Model.Configuration;
using IniParser.Model.Formatting;

namespace Core.Lib.IniParsing
{
    /// <summary>
    /// Writes INI data in the layout of the parser configuration it is given (with the handler's
    /// configuration: no spaces around the assignment).
    /// </summary>
    internal class CustomIniDataFormatter : DefaultIniDataFormatter
    {
        public CustomIniDataFormatter(IniParserConfiguration configuration)
            : base(configuration)
        {
        }
    }
}

/*
 * Extends the version parser with a method that takes the kind part from a version string.
 */
using Core.Lib.SwCompatibility.Interfaces;

namespace Core.Lib.SwCompatibility
{
    public interface ISwVersionWithKindParser : ISwVersionParser
    {
        string ParseKind(string swVersion);
    }
}

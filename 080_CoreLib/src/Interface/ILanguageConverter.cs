/*
 * Turns a language into a two-letter code, or gives the default code.
 */
namespace Core.Lib.Interface {
    public interface ILanguageConverter {
        string GetDefaultTwoLettersLanguageCode();

        string GetTwoLettersLanguageCode(string language);
    }
}

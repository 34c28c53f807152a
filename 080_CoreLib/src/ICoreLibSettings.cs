/*
 * Holds the library's Language setting, and Save persists the settings.
 */
namespace Core.Lib
{
    public interface ICoreLibSettings
    {
        string Language { get; set; }
        void Save();
    }
}

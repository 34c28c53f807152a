/*
 * Holds two settable strings, Id and Name, with no validation or logic.
 */
namespace Core.Modules.HelpAbout.ViewModel
{
    public class LanguageDTO
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

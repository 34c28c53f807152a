/*
 * Pairs an Identyfier string with a value of generic type T, both set once in the constructor and
 * read-only from outside the class.
 */
namespace DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader
{
    public class ConfigurationOptionElement<T>
    {
        public string Identyfier { get; private set; }
        public T Type { get; private set; }

        public ConfigurationOptionElement(string identyfier, T type)
        {
            this.Identyfier = identyfier;
            this.Type = type;
        }
    }
}

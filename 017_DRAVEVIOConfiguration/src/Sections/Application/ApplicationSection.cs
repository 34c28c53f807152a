/*
 * Maps the application configuration section; because Parameters is the default collection, its
 * "param" elements sit directly inside the section element.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.Application
{
    public class ApplicationSection : ConfigurationSection
    {
        [ConfigurationProperty("Parameters", IsDefaultCollection = true)]
        public ApplicationParametersCollection Parameters
        {
            get
            {
                return this["Parameters"] as ApplicationParametersCollection;
            }
        }
    }
}

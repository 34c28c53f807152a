/*
 * Security section whose name-keyed param items sit directly inside the section element, because
 * their collection is the default one.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.Security
{
    public class SecuritySection : ConfigurationSection
    {
        [ConfigurationProperty("Parameters", IsDefaultCollection = true)]
        public SecurityParametersCollection Parameters
        {
            get
            {
                return this["Parameters"] as SecurityParametersCollection;
            }
        }
    }
}

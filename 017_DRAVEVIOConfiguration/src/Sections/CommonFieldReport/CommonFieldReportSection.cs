/*
 * Configuration section exposing its parameter collection; IsDefaultCollection lets the items sit
 * directly inside the section element with no wrapper.
 */
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections.CommonFieldReport
{
    public class CommonFieldReportSection : ConfigurationSection
    {
        [ConfigurationProperty("Parameters", IsDefaultCollection = true)]
        public CommonFieldReportParametersCollection Parameters
        {
            get
            {
                return this["Parameters"] as CommonFieldReportParametersCollection;
            }
        }
    }
}

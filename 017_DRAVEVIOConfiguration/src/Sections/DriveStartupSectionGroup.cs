/*
 * Section group giving typed access to three child sections, each looked up by its name from
 * SectionNames.
 */
using DRAVEVIO.Configuration.Sections.Application;
using DRAVEVIO.Configuration.Sections.BoardParams;
using DRAVEVIO.Configuration.Sections.CommonFieldReport;
using System.Configuration;

namespace DRAVEVIO.Configuration.Sections
{
    public class DriveStartupSectionGroup : ConfigurationSectionGroup
    {
        public BoardConnectionParametersSection BoardParametersSection
        {
            get
            {
                // The as cast yields null instead of throwing when the entry is not a
                // BoardConnectionParametersSection, so callers must check; the other two getters
                // behave alike.
                return Sections[SectionNames.BoardConnectivity] as BoardConnectionParametersSection;
            }
        }

        public CommonFieldReportSection CommonFieldReportSection
        {
            get
            {
                return Sections[SectionNames.CommonFieldReport] as CommonFieldReportSection;
            }
        }

        public ApplicationSection ApplicationSection
        {
            get
            {
                return Sections[SectionNames.Application] as ApplicationSection;
            }
        }
    }
}

/*
 * Contract merging a main report template with further templates into one string result.
 */
using System.Collections.Generic;

namespace DRAVEVIO.WizardEngine.Api.Reporting
{
    public interface IReportTemplateMerger
    {
        string MergeFiles(ReportMergerModel mainTemplatePath, IEnumerable<ReportMergerModel> additionalTemplatesPaths);
    }
}

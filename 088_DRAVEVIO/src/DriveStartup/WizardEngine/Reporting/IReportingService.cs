/*
 * Declares report creation for a project from a template file to a report file name, with one
 * overload that also takes a ReportFormat.
 */
using DRAVEVIO.WizardEngine.Api.Reporting;

namespace DRAVEVIO.DriveStartup.WizardEngine.Reporting
{
    public interface IReportingService
    {
        void CreateReport(ProjectInfo currentProject, string reportFileName, string templateFile);

        void CreateReport(ProjectInfo currentProject, string reportFileName, string templateFile,
            ReportFormat format);
    }
}

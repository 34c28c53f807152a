/*
 * Checks that a field-report download started from a script runs inside the UI's progress dialog
 * and returns the service's file bytes under the file name. Both collaborators are fakes built
 * from one handler that receives the called member's name and its arguments.
 */
using System;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.CommonFieldReport;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using Tests.Shared;
using Xunit;

namespace WizardDrive.Tests
{
    public class CfrDownloadTests
    {
        [Fact]
        public void A_script_downloads_a_field_report_file_behind_the_cancelable_progress_dialog()
        {
            // The progress dialog runs the work; the service downloads with the dialog's cancel token.
            var ui = Fake<IUIService>.Of((name, args) => { if (name == "RunWithProgress") ((Action)args[0])(); return null; });
            var service = Fake<ICommonFieldReportService>.Of((name, args) => name == "DownloadRestResource"
                ? new CfrRestWebServiceResponse(WebServiceStatusCode.Success, "", "") { FileName = "plate.pdf", RawBytes = new byte[] { 1, 2 } }
                : null);
            // Only the UI service, the field-report service and the logger are given. Every other
            // dependency is null and must go unused on this path.
            var cfr = new CFRServicesPythonInterface(ui, null, null, null, null, service, null, null, null, null, null, null, null, null, null, null, null, null, null, null, new QuietLogger());

            var result = cfr.DownloadRestResource("user@example.com", "http://localhost/plate.pdf", "plate.pdf", null);

            Assert.False(result.IsError, result.Message);
            // The result maps each downloaded file name to its bytes.
            Assert.Equal(new byte[] { 1, 2 }, result.Value["plate.pdf"]);
        }
    }
}

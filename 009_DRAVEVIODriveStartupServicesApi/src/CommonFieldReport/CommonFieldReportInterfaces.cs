using System.Collections.Generic;
using System.Threading;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport
{
    /// <summary>
    /// Builds the requests sent to the common field report services.
    /// </summary>
    public interface ICFRRequestFactory
    {
        string CreateCbsRequestByProductNameRunningNo(string productName, string serialRunningNumber);

        string CreateCbsRequestBySerialNo(string serialNo);

        string CreateCFRRequestWithTemplate(IConfiguration configuration, string methodName, ref List<string> messages);

        string CreateCheckAuthenticationRequest();

        string CreateInstalledBaseRequest(string productName, string serialRunningNumber);

        string CreateInstalledBaseRequestBySerialNo(string serialNo);

        string CreateParameterlessRequestByMethodName(string methodName);
    }

    /// <summary>
    /// The common field report services as the wizard's scripts call them.
    /// </summary>
    public interface ICommonFieldReportService
    {
        CfrWebserviceResponse Authenticate(string email, string password, IExpressionEvaluator evaluator);

        CfrRestWebServiceResponse DownloadRestResource(string email, string restUrl, IExpressionEvaluator evaluator, CancellationToken token);

        CfrWebserviceResponse RetrieveCbsDataByProductNameRunningNo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

        CfrWebserviceResponse RetrieveCbsDataBySerialNo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

        CfrWebserviceResponse RetrieveIbInfo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

        CfrWebserviceResponse RetrieveIbInfo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

        CfrWebserviceResponse SaveFieldReport(string email, bool logRequest, IExpressionEvaluator evaluator);
    }
}

using System.Collections.Generic;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;

namespace DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport
{
    /// <summary>
    /// Builds the request bodies that the field-report and installed-base web services are sent.
    /// </summary>
    public interface ICFRRequestFactory
    {
        string CreateCbsRequestByProductNameRunningNo(string productName, string serialRunningNumber);

        string CreateCbsRequestBySerialNo(string serialNo);

        string CreateCFRRequestWithTemplate(IConfiguration configuration, string methodName, ref List<string> messages);

        string CreateInstalledBaseRequest(string productName, string serialRunningNumber);

        string CreateInstalledBaseRequestBySerialNo(string serialNo);

        string CreateParameterlessRequestByMethodName(string methodName);
    }
}

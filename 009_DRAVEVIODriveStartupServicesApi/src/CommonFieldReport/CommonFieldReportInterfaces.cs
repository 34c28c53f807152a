/*
 * Declares the contracts around the common field report services. ICFRRequestFactory builds the
 * request strings. ICommonFieldReportService makes the calls, each with a user's email and an
 * expression evaluator. A third factory writes the intermediate XML from a configuration and its
 * selection lists, and a binder puts a response string into a step's parameters.
 * ICFRServicesPythonInterface gathers what a Python script calls and returns results as
 * CFRResponse of a string, a bool or a string-keyed dictionary of byte arrays.
 */
using System.Collections.Generic;
using System.Threading;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

namespace DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport
{
    /// <summary>
    /// Builds the requests sent to the common field report services.
    /// </summary>
    public interface ICFRRequestFactory
    {
        /// <summary>
        /// A drive is named either by product name plus serial running number or by one serial
        /// number; the CBS and installed base requests have a method for each.
        /// </summary>
        string CreateCbsRequestByProductNameRunningNo(string productName, string serialRunningNumber);

        string CreateCbsRequestBySerialNo(string serialNo);

        /// <summary>
        /// Since messages is passed by ref, the factory may replace the caller's list variable, not
        /// only add to it, while returning the request string.
        /// </summary>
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
        /// <summary>
        /// Every member takes an email and an IExpressionEvaluator. Only DownloadRestResource also
        /// takes a CancellationToken, and it returns the REST response type.
        /// </summary>
        CfrWebserviceResponse Authenticate(string email, string password, IExpressionEvaluator evaluator);

        CfrRestWebServiceResponse DownloadRestResource(string email, string restUrl, IExpressionEvaluator evaluator, CancellationToken token);

        CfrWebserviceResponse RetrieveCbsDataByProductNameRunningNo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

        CfrWebserviceResponse RetrieveCbsDataBySerialNo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

        CfrWebserviceResponse RetrieveIbInfo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

        /// <summary>
        /// Overloaded on the same two ways of naming a drive as the request factory.
        /// </summary>
        CfrWebserviceResponse RetrieveIbInfo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

        CfrWebserviceResponse SaveFieldReport(string email, bool logRequest, IExpressionEvaluator evaluator);
    }
    /// <summary>
    /// Writes a configuration and its selection lists as the intermediate XML the report requests start from.
    /// </summary>
    public interface ICFRIntermediateConfigurationFactory
    {
        string Create(IConfiguration configuration, SelectionList[] selectionLists);
    }

    /// <summary>
    /// Binds the values of a service response to the parameters of a step.
    /// </summary>
    public interface ICfrParametersBinder
    {
        /// <summary>
        /// The response is passed as raw text, the same string form that BindComponents takes in
        /// the Python interface.
        /// </summary>
        void BindParameters(IWizardStep currentStep, string serviceResponse);
    }

    /// <summary>
    /// The common field report services as the wizard's Python scripts call them.
    /// </summary>
    public interface ICFRServicesPythonInterface
    {
        bool AddAttachement(string attachementsDataBinding, string attachmentType, string boardType, string relativePath, IConfiguration configuration);

        void BindComponents(string responseContent);

        string CreateAndOpenCFRIntermediateFile();

        string CreateCFRRequest(string methodName);

        /// <summary>
        /// Unlike the service's download, this method and GetParameterReports take a file name and
        /// no CancellationToken, and they return byte arrays keyed by string.
        /// </summary>
        CFRResponse<IDictionary<string, byte[]>> DownloadRestResource(string email, string restUrl, string fileName, IExpressionEvaluator evaluator);

        /// <summary>
        /// Board settings and version lists can be fetched all at once, by id or by name; both ids
        /// and names are strings.
        /// </summary>
        List<CbsBoardSettingItem> GetAllBoardsSettings();

        List<CbsVersionList> GetAllVersionLists();

        string GetAttachementsFolder();

        List<CbsBoardSettingItem> GetBoardSettingsById(string id);

        List<CbsBoardSettingItem> GetBoardSettingsByName(string name);

        CFRResponse<IDictionary<string, byte[]>> GetParameterReports(string email, string restUrl, string fileName, IExpressionEvaluator evaluator);

        List<CbsVersionList> GetVersionListByBoardId(string id);

        List<CbsVersionList> GetVersionListByBoardName(string name);

        CbsConverterBoardSettings ProcessConverterBoardSettings(string cbsResponse);

        /// <summary>
        /// Unlike the service interface, with one method per way of naming the drive, this takes
        /// both sets of values at once, with useFullSerialNumber passed as a string.
        /// </summary>
        CFRResponse<string> RetrieveCbsData(string email, string useFullSerialNumber, string serialNumber, string productName, string runningNumber, IExpressionEvaluator evaluator);

        CFRResponse<string> RetrieveIbInfo(string email, string useFullSerialNumber, string serialNumber, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

        /// <summary>
        /// Takes separate flags for logging the request and the response, where the service-level
        /// SaveFieldReport takes only logRequest.
        /// </summary>
        CFRResponse<string> SaveFieldReport(string email, bool logRequest, bool logResponse, IExpressionEvaluator evaluator);

        void UpdateCFRUserAuthenticatedInSimilarSteps(string parentStepId);

        CFRResponse<bool> VerifyMorAccess(string email, string password, IExpressionEvaluator evaluator);
    }
}

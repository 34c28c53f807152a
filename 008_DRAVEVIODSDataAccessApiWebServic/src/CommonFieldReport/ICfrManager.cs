/*
 * Declares the contract for field-report web-service calls. Every member takes the caller's email
 * and an IExpressionEvaluator, and all but DownloadRestResource return a CfrWebserviceResponse.
 */
using System.Threading;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

public interface ICfrManager
{
	CfrWebserviceResponse HasAccess(string email, string password, IExpressionEvaluator evaluator);

	CfrWebserviceResponse RetrieveCbsDataByProductNameRunningNo(string email, string productName, string runningNumber, IExpressionEvaluator evaluator);

	CfrWebserviceResponse RetrieveCbsDataBySerialNo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

	CfrWebserviceResponse RetrieveIbInfo(string email, string driveSerialNo, IExpressionEvaluator evaluator);

	/// <summary>
	/// Overload of the serial-number form above that identifies the item by product name plus
	/// running number.
	/// </summary>
	CfrWebserviceResponse RetrieveIbInfo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator);

	CfrWebserviceResponse SaveFieldReport(string email, bool logRequest, IExpressionEvaluator evaluator);

	/// <summary>
	/// Only this member takes a CancellationToken, so callers can cancel it, and it returns
	/// CfrRestWebServiceResponse rather than CfrWebserviceResponse.
	/// </summary>
	CfrRestWebServiceResponse DownloadRestResource(string email, string restUrl, IExpressionEvaluator evaluator, CancellationToken token);
}

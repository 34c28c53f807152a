/*
 * Declares fetches for selection lists. Each takes the caller's email and an IExpressionEvaluator
 * and returns a CfrWebserviceResponse, and only the generic lookup takes a further argument.
 */
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

public interface ISelectionListsManager
{
	/// <summary>
	/// Generic form that picks the list by a method-name string; the named members below each cover
	/// one specific list with a fixed signature.
	/// </summary>
	CfrWebserviceResponse GetSelectionListByMethodName(string email, string methodName, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetConverterIndustryList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetConverterStatusList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetConverterTerminatedUpdateStatusList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetMachineApplicationList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetMachineConnectionList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetMachineMotorTypeList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetMachineRetrofitList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetProductList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetTransformerManufacturingCountryList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetTransformerPulseNumberList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetTransformerTypeList(string email, IExpressionEvaluator evaluator);
}

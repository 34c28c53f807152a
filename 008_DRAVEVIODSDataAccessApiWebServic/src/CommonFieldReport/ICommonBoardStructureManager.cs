/*
 * Declares four lookups for board settings, version lists and cabinet lists, each taking only the
 * caller's email and an IExpressionEvaluator and each returning a CfrWebserviceResponse.
 */
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

public interface ICommonBoardStructureManager
{
	CfrWebserviceResponse GetBoardSettings(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetVersionLists(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetProductCabinetList(string email, IExpressionEvaluator evaluator);

	CfrWebserviceResponse GetBoardCabinetConfigList(string email, IExpressionEvaluator evaluator);
}

/*
 * Declares methods that map a caught exception to a CfrWebserviceResponse; ReadWebException
 * narrows the input to WebException, and HandleException also takes a caller-supplied message.
 */
using System;
using System.Net;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;

public interface ICfrWebServiceExceptionHandler
{
	CfrWebserviceResponse HandleAccessException(Exception ex);

	CfrWebserviceResponse HandleDataRetrieveException(Exception ex);

	CfrWebserviceResponse HandleDataSendingException(Exception ex);

	CfrWebserviceResponse ReadWebException(WebException exception);

	CfrWebserviceResponse HandleException(Exception ex, string message);
}

/*
 * Checks the caller's arguments and then passes each request to the injected manager, returning
 * the manager's response unchanged. Each method checks its string arguments for null in parameter
 * order, so the first null one names the exception. It then makes one call to the manager with the
 * same arguments. Only Authenticate also rejects empty strings. The only state is the manager
 * reference set in the constructor, so the methods can be called in any order.
 */
using System;
using System.Threading;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DriveStartup.WizardEngine;

namespace DRAVEVIO.DriveStartup.Services.CommonFieldReport
{
    public class CommonFieldReportService : ICommonFieldReportService
    {
        /// <summary>
        /// Assigned once in the constructor and used by every method.
        /// </summary>
        private readonly ICfrManager _cfrManager;

        /// <summary>
        /// The manager is stored without a null check, so every method relies on a real instance
        /// being supplied here.
        /// </summary>
        public CommonFieldReportService(ICfrManager cfrManager)
        {
            _cfrManager = cfrManager;
        }

        /// <summary>
        /// Checks run email then password, with the null checks first. A null email gives
        /// ArgumentNullException for email even if the password is empty. An email of "" with
        /// password "x" gives ArgumentException for email.
        /// </summary>
        public CfrWebserviceResponse Authenticate(string email, string password, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password");
            }

            // Only reached with non-null values, so this and the next check reject just empty
            // strings.
            if (string.IsNullOrEmpty(email))
            {
                throw new ArgumentException("email");
            }

            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("password");
            }

            // Authentication is the only operation that calls HasAccess; the other methods do not
            // call it.
            return _cfrManager.HasAccess(email, password, evaluator);
        }

        /// <summary>
        /// Only email and restUrl are checked, and empty strings pass. The evaluator and token go
        /// to the manager as given, so the manager decides how cancellation is handled.
        /// </summary>
        public CfrRestWebServiceResponse DownloadRestResource(string email, string restUrl, IExpressionEvaluator evaluator, CancellationToken token)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (restUrl == null)
            {
                throw new ArgumentNullException("restUrl");
            }

            return _cfrManager.DownloadRestResource(email, restUrl, evaluator, token);
        }

        /// <summary>
        /// The data is identified by product name plus running number rather than by a drive serial
        /// number.
        /// </summary>
        public CfrWebserviceResponse RetrieveCbsDataByProductNameRunningNo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            if (serialRunningNumber == null)
            {
                throw new ArgumentNullException("serialRunningNumber");
            }

            return _cfrManager.RetrieveCbsDataByProductNameRunningNo(email, productName, serialRunningNumber, evaluator);
        }

        public CfrWebserviceResponse RetrieveCbsDataBySerialNo(string email, string driveSerialNo, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (driveSerialNo == null)
            {
                throw new ArgumentNullException("driveSerialNo");
            }

            return _cfrManager.RetrieveCbsDataBySerialNo(email, driveSerialNo, evaluator);
        }

        /// <summary>
        /// This overload looks up by drive serial number.
        /// </summary>
        public CfrWebserviceResponse RetrieveIbInfo(string email, string driveSerialNo, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (driveSerialNo == null)
            {
                throw new ArgumentNullException("driveSerialNo");
            }

            return _cfrManager.RetrieveIbInfo(email, driveSerialNo, evaluator);
        }

        /// <summary>
        /// This overload performs the same lookup keyed by product name and running number.
        /// </summary>
        public CfrWebserviceResponse RetrieveIbInfo(string email, string productName, string serialRunningNumber, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }

            if (serialRunningNumber == null)
            {
                throw new ArgumentNullException("serialRunningNumber");
            }

            return _cfrManager.RetrieveIbInfo(email, productName, serialRunningNumber, evaluator);
        }

        /// <summary>
        /// Only email is validated; logRequest is forwarded unchanged to the manager.
        /// </summary>
        public CfrWebserviceResponse SaveFieldReport(string email, bool logRequest, IExpressionEvaluator evaluator)
        {
            if (email == null)
            {
                throw new ArgumentNullException("email");
            }

            return _cfrManager.SaveFieldReport(email, logRequest, evaluator);
        }
    }
}

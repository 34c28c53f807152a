/*
 * Checks a new access request and returns one Result with MessageCode "1" for each problem, using
 * the "{0} missing or incorrect. " template; an empty list means the request passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.Drives.DriveBase.Validation
{
    internal static class UserRequestValidation
    {
        /// <summary>
        ///  Validation of new access request content
        ///  Emailaddress, Firstname, Lastname and CompanyID
        /// </summary>
        /// <param name="userAccessRequest"></param>
        /// <returns></returns>
        internal static List<Result> validateNewUserAccessRequest(UserAccessRequest userAccessRequest)
        {
            var validationResults = new List<Result>();
            var errorMsg = "{0} missing or incorrect. ";

            // The email test only requires a non-empty value containing '@', so "a@" passes and
            // "user.example" fails.
            if (string.IsNullOrEmpty(userAccessRequest.Email) || !userAccessRequest.Email.Contains('@'))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Email"), MessageCode = "1" });
            }
            if (string.IsNullOrEmpty(userAccessRequest.Firstname))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "First name"), MessageCode = "1" });
            }
            if (string.IsNullOrEmpty(userAccessRequest.Lastname))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Last name"), MessageCode = "1" });
            }
            // Either CompanyID or CompanyName is enough; a Company result is added only when both
            // are null or empty.
            if (string.IsNullOrEmpty(userAccessRequest.CompanyID) && string.IsNullOrEmpty(userAccessRequest.CompanyName))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Company"), MessageCode = "1" });
            }
            return validationResults;
        }
    }
}

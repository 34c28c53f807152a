/*
 * Checks a new service event for its required fields and returns every problem found as a list of
 * Result entries. Each entry has MessageCode "1" and a description built from the "{0} incorrect."
 * template, and an empty list means the event passed. Two overloads apply the same checks, one to
 * ServiceEvent and one to DriveComposerServiceEvent, so a rule change must be made in both.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using System.Collections.Generic;

namespace DRAVEVIO.Drives.DriveBase
{
    internal static class ServiceEventValidation
    {
        /// <summary>
        /// Validation of new service event
        /// </summary> 
        /// <param name="serviceEvent"></param>        
        /// <returns></returns>
        internal static List<Result> ValidateNewServiceEvent(ServiceEvent serviceEvent)
        {
            var validationResults = new List<Result>();
            // string.IsNullOrEmpty treats null and empty alike, so a value made only of whitespace
            // passes every check below.
            var errorMsg = "{0} incorrect.";

            if (string.IsNullOrEmpty(serviceEvent.EventType))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Event type"), MessageCode = "1" });
            }
            if (string.IsNullOrEmpty(serviceEvent.SerialNumber))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Serial number"), MessageCode = "1" });
            }

            // A missing engineer produces one "Field service engineer incorrect." result and skips
            // the name and email checks, which would otherwise dereference null.
            if (serviceEvent.FieldServiceEngineer != null)
            {
                if (string.IsNullOrEmpty(serviceEvent.FieldServiceEngineer.Name))
                {
                    validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer name"), MessageCode = "1" });
                }
                if (string.IsNullOrEmpty(serviceEvent.FieldServiceEngineer.Email))
                {
                    validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer email"), MessageCode = "1" });
                }
            }
            else
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer"), MessageCode = "1" });
            }

            return validationResults;
        }

        /// <summary>
        /// Validation of new DriveComposer service event
        /// </summary>
        /// <param name="serviceEvent"></param>
        /// <returns></returns>
        internal static List<Result> ValidateNewServiceEvent(DriveComposerServiceEvent serviceEvent)
        {
            var validationResults = new List<Result>();
            var errorMsg = "{0} incorrect.";

            if (string.IsNullOrEmpty(serviceEvent.EventType))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Event type"), MessageCode = "1" });
            }
            if (string.IsNullOrEmpty(serviceEvent.SerialNumber))
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Serial number"), MessageCode = "1" });
            }

            if (serviceEvent.FieldServiceEngineer != null)
            {
                if (string.IsNullOrEmpty(serviceEvent.FieldServiceEngineer.Name))
                {
                    validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer name"), MessageCode = "1" });
                }
                if (string.IsNullOrEmpty(serviceEvent.FieldServiceEngineer.Email))
                {
                    validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer email"), MessageCode = "1" });
                }
            }
            else
            {
                validationResults.Add(new Result { Description = string.Format(errorMsg, "Field service engineer"), MessageCode = "1" });
            }
            return validationResults;
        }
    }
}

/*
 * Checks incoming registration data and collects one message per missing required field instead of
 * stopping at the first problem. An empty list means the data passed, and every message carries
 * MessageCode "1".
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.Drives.DriveBase
{
    public class RegistrationValidation
    {
        public static List<Result> ValidateRegistrationData(RegistrationData regData)
        {
            List<Result> errorMessages = new List<Result>();
            // && binds tighter than ||, so this fails when EndCustomer is null or when both ID and
            // Name are empty. An end customer with only a Name passes.
            if (regData.EndCustomer == null || string.IsNullOrEmpty(regData.EndCustomer.ID) && string.IsNullOrEmpty(regData.EndCustomer.Name))
            {
                errorMessages.Add(new Result { Description = "Required end customer data missing.", MessageCode = "1" });
            }

            if (regData.Site != null)
            {
                // Address fields are checked only for a new site. A site that already has an ID
                // skips all four checks, even if its name and address are empty.
                if (string.IsNullOrEmpty(regData.Site.ID))
                {
                    if (string.IsNullOrEmpty(regData.Site.Name))
                    {
                        errorMessages.Add(new Result { Description = "Required site name missing.", MessageCode = "1" });
                    }

                    if (string.IsNullOrEmpty(regData.Site.City))
                    {
                        errorMessages.Add(new Result { Description = "Required site city missing.", MessageCode = "1" });
                    }

                    if (string.IsNullOrEmpty(regData.Site.Country))
                    {
                        errorMessages.Add(new Result { Description = "Required site country missing.", MessageCode = "1" });
                    }

                    if (string.IsNullOrEmpty(regData.Site.StreetAddress))
                    {
                        errorMessages.Add(new Result { Description = "Required site street address missing.", MessageCode = "1" });
                    }
                }
            }
            else if (regData.Site == null)
            {
                // A missing site adds one message here, in place of the four per-field messages.
                errorMessages.Add(new Result { Description = "Required site data missing.", MessageCode = "1" });
            }

            if (regData.RegistrationInfo == null || !regData.RegistrationInfo.Any())
            {
                errorMessages.Add(new Result { Description = "Required registration info missing.", MessageCode = "1" });
            }
            else
            {
                foreach (var reg in regData.RegistrationInfo)
                {
                    // Each registration entry is checked separately, so two entries without a
                    // serial add two identical messages.
                    if (reg.SerialNumber == null || string.IsNullOrEmpty(reg.SerialNumber))
                    {
                        errorMessages.Add(new Result { Description = "Registration info invalid. Required serial number missing.", MessageCode = "1" });
                    }

                    // Each entry can add both a serial message and a start-up date message, so one
                    // bad entry can yield two messages.
                    if (reg.StartUpDate == null || string.IsNullOrEmpty(reg.StartUpDate))
                    {
                        errorMessages.Add(new Result { Description = "Registration info invalid. Required start up date missing.", MessageCode = "1" });
                    }
                }
            }

            return errorMessages;
        }
    }
}

/*
 * Checks a maintained-component record for four mandatory values: the drive serial number, the
 * component serial number, the old serial number and the action. It collects one Result with
 * MessageCode "1" for each missing value, so an empty list means all four were present. The logger
 * is required when the object is built.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using NLog;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.Drives.DriveBase.Validation
{
    public class ComponentValidation : IComponentValidation
    {
        private readonly ILogger _logger;

        public ComponentValidation(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }

            _logger = logger;
        }

        /// <summary>
        /// Validates the content of the maintained component object.
        /// Checks for existence of mandatory info.
        /// </summary>
        /// <param name="maintainedComponent">The maintained component.</param>
        /// <param name="serialNumber">The serial number.</param>
        /// <returns>List of Results.</returns>
        public List<Result> ValidateMaintainedComponent(MaintainedComponent maintainedComponent, string serialNumber)
        {
            // All four checks run regardless of earlier failures; for example, a valid drive
            // serial and action with empty component serials give two results.
            var validationResult = new List<Result>();            

            if (string.IsNullOrEmpty(serialNumber))
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Serial number invalid."
                });
            }
            // maintainedComponent must not be null, since it is read without a check. Null and
            // empty strings both fail, while whitespace passes.
            if (string.IsNullOrEmpty(maintainedComponent.SerialNumber))
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Component serial number invalid."
                });
            }
            // An empty OldSerialNumber fails just as an empty new one does.
            if (string.IsNullOrEmpty(maintainedComponent.OldSerialNumber))
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Component old serial number invalid."
                });
            }
            if (string.IsNullOrEmpty(maintainedComponent.Action))
            {
                validationResult.Add(new Result
                {
                    MessageCode = "1",
                    Description = "Component action invalid."
                });
            }
            return validationResult;
        }
    }
}

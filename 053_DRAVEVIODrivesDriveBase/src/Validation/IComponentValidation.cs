/*
 * Declares a check of a MaintainedComponent against a serial number that returns a list of Result.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using System.Collections.Generic;

namespace DRAVEVIO.Drives.DriveBase.Validation
{
    public interface IComponentValidation
    {
        List<Result> ValidateMaintainedComponent(MaintainedComponent maintainedComponent, string serialNumber);
    }
}

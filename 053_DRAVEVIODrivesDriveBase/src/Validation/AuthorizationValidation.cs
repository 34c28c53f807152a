using DRAVEVIO.BELVIVAN.Data;

namespace DRAVEVIO.Drives.DriveBase.Validation
{
    internal static class AuthorizationValidation
    {
        /// <summary>
        /// Checks if the current level user is authorized to modify the drive entity
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        internal static bool checkAuthorization(Drive drive)
        {
            // "Not authorized" on the end customer's name marks a drive the current user may not
            // modify. A null end customer is also refused. drive must not be null.
            if (drive.EndCustomer != null)
            {
                if (drive.EndCustomer.Name != "Not authorized")
                {
                    return true;
                }
                else
                    return false;
            }
            return false;

        }
    }
}

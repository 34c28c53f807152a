/*
 * Declares helpers that build, check and extract DIBuserProfile values and ClaimsIdentity data,
 * including block-status lookups.
 */
using DRAVEVIO.Drives.DriveBase.DataContracts.Firmware;
using DRAVEVIO.Drives.DriveBase.DataContracts.ServiceEvent;
using System.Security.Claims;

namespace DRAVEVIO.Drives.DriveBase.UserUtils
{
    public interface IUserUtils
    {
        DIBuserProfile generateVerificationKey(DIBuserProfile userProfile);           

        bool validateDIBuserProfile(DIBuserProfile userProfile);

        /// <summary>
        /// GetUserBlockStatus is overloaded on an email string and on a ClaimsIdentity. A plain
        /// interface allows this, but WCF operation names would not.
        /// </summary>
        bool GetUserBlockStatus(string emailAddress);

        bool GetUserBlockStatus(ClaimsIdentity userClaims);

        ClaimsIdentity GetADAMuserData(ClaimsIdentity userClaims);

        DIBuserProfile getDIBuserProfileFromClaims(ClaimsIdentity userClaims);

        DIBuserProfile getAndValidateUserProfile(string SAMLtoken, ClaimsIdentity userClaims,
                                              DIBuserProfile DIBuser);

        void validateUserClaims(ClaimsIdentity userClaims);
    }
}

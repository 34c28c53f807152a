/*
 * Works out a user's profile from one of three inputs: a claims identity, a profile carrying a
 * verification key, or a SAML token. A verification key is a SHA1 digest over selected profile
 * fields; generateVerificationKey stamps it and validateDIBuserProfile recomputes and compares it.
 * GetADAMuserData first checks the block list in the user requests database. It then loads
 * directory data through the injected IADAMDAL, maps it with AutoMapper and adds it to the
 * identity as claims, which getDIBuserProfileFromClaims reads back into a profile.
 * getAndValidateUserProfile picks which input to use and returns the resulting profile with its
 * block status.
 */
using AutoMapper;
using System;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.IdentityModel.Tokens;
using System.Security.Claims;
using System.Security.Cryptography;

using DRAVEVIO.BELVIVAN.ADAM;
using DRAVEVIO.BELVIVAN.ServiceLayer;
using DRAVEVIO.BELVIVAN.UserRequestsDB.Models;
using DRAVEVIO.BELVIVAN.ServiceLayer.Impl;

using Ninject;

namespace DRAVEVIO.Drives.DriveBase.UserUtils
{
    public class UserUtils : IUserUtils
    {
        private readonly IMapper _mapper;
        private readonly IADAMDAL _adamdal;

        public UserUtils(IMapper mapper, IADAMDAL adamdal)
        {
            // Both dependencies are required; a null one fails construction with
            // ArgumentNullException rather than failing at first use.
            if (mapper == null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            if (adamdal == null)
            {
                throw new ArgumentNullException(nameof(adamdal));
            }

            this._mapper = mapper;
            this._adamdal = adamdal;            
        }

        /// <summary>
        /// Creates a SHA1 hash from provided data as string.
        /// </summary>
        /// <returns></returns>
        private static string GetSHA1HashData(string data)
        {
            // Encoding.Default depends on the runtime and system settings, so a key matches only
            // if it was generated and checked under the same encoding.
            byte[] hashBytes;
            using (var SHA1service = SHA1.Create())
            {
                hashBytes = SHA1service.ComputeHash(Encoding.Default.GetBytes(data));
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Each byte is appended as its decimal number with no padding or separator, so the
                // 20-byte digest becomes 20 to 60 digits; for example, bytes 5, 200 and 17 become
                // "520017".
                sb.Append(hashBytes[i].ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// Generates the verification key for DIB clients to be sent a long with their profile and verified at the next request
        /// </summary>
        /// <param name="userProfile"></param>
        /// <returns></returns>
        public DIBuserProfile generateVerificationKey(DIBuserProfile userProfile)
        {
            // Fields are joined in a fixed order: CompanyID, Country, Email, UserRole, UserType. A
            // null field contributes nothing, because C# string concatenation treats null as
            // empty. validateDIBuserProfile uses the same fields in the same order, and both must
            // change together or no key will match.
            string hasString = userProfile.CompanyID + userProfile.Country + userProfile.Email + userProfile.UserRole +
                               userProfile.UserType;
            // The profile passed in is modified in place, and that same object is returned.
            userProfile.VerificationKey = GetSHA1HashData(hasString);

            return userProfile;
        }

        /// <summary>
        /// Validate the incoming request user profile contents and verification key hash
        /// </summary>
        /// <param name="userProfile"></param>
        /// <returns></returns>
        public bool validateDIBuserProfile(DIBuserProfile userProfile)
        {
            if (userProfile != null)
            {
                // Recomputes the key exactly as generateVerificationKey does, so changing any of
                // these five fields after the key was issued makes the comparison fail.
                string hasString = userProfile.CompanyID + userProfile.Country + userProfile.Email + userProfile.UserRole +
                                   userProfile.UserType;
                string ComparisonHash = GetSHA1HashData(hasString);
                // The method never returns false: a mismatch throws UnauthorizedAccessException
                // and a null profile throws ArgumentException, so callers act on exceptions rather
                // than on the return value.
                if (String.Compare(ComparisonHash, userProfile.VerificationKey) == 0)
                {
                    return true;
                }
                else
                {
                    throw new UnauthorizedAccessException("DIB user profile verification failed.");
                }
            }
            else
            {
                throw new ArgumentException("DIB user profile not provided.");
            }
        }

        /// <summary>
        /// Validates the contents of the user profile token.
        /// </summary>
        /// <param name="userClaims">The user claims.</param>
        /// <exception cref="ArgumentException">No valid user claims provided.</exception>
        /// <exception cref="Exception">Invalid user claims. No email address found.</exception>
        public void validateUserClaims(ClaimsIdentity userClaims)
        {
            if (userClaims != null)
            {
                // Only the presence of an emailaddress claim is checked, not its value. The claim
                // type must match exactly, including case.
                var IBusername = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress"));

                if (IBusername == null)
                {
                    throw new Exception("Invalid user claims. No email address found.");
                }
            }
            else
            {
                throw new ArgumentException("No valid user claims provided.");
            }
        }

        /// <summary>
        /// Returns true if user is blocked.
        /// Takes emailaddress as argument so it can be used by multiple services.
        /// </summary>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public bool GetUserBlockStatus(string emailAddress)
        {
            // Any failure inside the try, whether the ArgumentException for a missing address or a
            // database error, is caught and reported as blocked (true).
            try
            {
                if (!String.IsNullOrEmpty(emailAddress))
                {
                    // A new database context is opened and disposed on each call.
                    using (DIBv4UserRequestsContext dbCtx = new DIBv4UserRequestsContext())
                    {
                        // The address is matched by the database's own equality rules, so case
                        // sensitivity follows the column collation; the first matching row
                        // decides.
                        var userBlockingEntry = dbCtx.UserBlockings.FirstOrDefault(u => u.Email == emailAddress);
                        if (userBlockingEntry != null)
                        {
                            // Blocked is nullable, and a row whose Blocked is null makes .Value
                            // throw, which the catch turns into true.
                            if (userBlockingEntry.Blocked.Value)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Having no blocking row at all means the user is not blocked.
                            return false;
                        }
                    }
                }
                else
                {
                    throw new ArgumentException("User email address not provided");
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true if user is blocked.
        /// Retrieves email from claims parameter.
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public bool GetUserBlockStatus(ClaimsIdentity userClaims)
        {
            try
            {                
                if (userClaims != null)
                {
                    String emailAddress = null;
                    // If several emailaddress claims exist, the loop keeps the last one, while
                    // GetADAMuserData reads the first. If none exists, emailAddress stays null and
                    // is still used in the query.
                    foreach (var claim in userClaims.Claims)
                    {
                        if (claim.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")
                        {
                            emailAddress = claim.Value;
                        }
                    }
                    using (DIBv4UserRequestsContext dbCtx = new DIBv4UserRequestsContext())
                    {
                        var userBlockingEntry = dbCtx.UserBlockings.FirstOrDefault(u => u.Email == emailAddress);
                        if (userBlockingEntry != null)
                        {
                            if (userBlockingEntry.Blocked.Value)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // A null identity throws here and is caught below, so it also reads as
                    // blocked.
                    throw new Exception("User claims not provided");
                }
            }
            catch (Exception)
            {
                return true;
            }            
        }

        /// <summary>
        /// Takes SAML user profile token claims and populates userClaims ClaimsIdentity list. 
        /// Throws UnauthorizedAccessException if user is blocked. 
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public ClaimsIdentity GetADAMuserData(ClaimsIdentity userClaims)
        {
            // A null identity, or any database error during the block check, counts as blocked, so
            // this ends in UnauthorizedAccessException "User blocked." rather than an
            // ArgumentException.
            if (!GetUserBlockStatus(userClaims))
            {
                // The identity needs an emailaddress claim here, because .Value on a missing claim
                // throws NullReferenceException; validateUserClaims checks for that claim.
                var IBusername = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress")).Value;

                var ADAMuserData = _adamdal.GetUserData(IBusername);

                // When the directory has no data for the user, the identity is returned with no
                // claims added.
                if (ADAMuserData != null)
                {
                    DIBuserProfile returnClaimsProfile = _mapper.Map<UserProfile, DIBuserProfile>(ADAMuserData);
                    // The key covers the mapped values, so a later profile carrying these same
                    // five values and this key passes validateDIBuserProfile.
                    returnClaimsProfile = generateVerificationKey(returnClaimsProfile);

                    // Each claim is added only when its value is non-empty, with issuer
                    // "DrivesInstalledBase". Calling this twice on one identity adds duplicate
                    // claims, and getDIBuserProfileFromClaims then reads the first of each type.
                    if (!String.IsNullOrEmpty(returnClaimsProfile.CompanyID)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcompanyID", returnClaimsProfile.CompanyID, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.CertifiedStartup)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcertifiedStartup", returnClaimsProfile.CertifiedStartup, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.Country)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBcountry", returnClaimsProfile.Country, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.DownloadPuzzleOrders)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleOrders", returnClaimsProfile.DownloadPuzzleOrders, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.DownloadPuzzleSW)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleSW", returnClaimsProfile.DownloadPuzzleSW, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.OemDistributorID)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBoemDistributorID", returnClaimsProfile.OemDistributorID, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.PDMdocuments)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/PDMdocuments", returnClaimsProfile.PDMdocuments, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.ProductFilter)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBproductFilter", returnClaimsProfile.ProductFilter, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.ReportAuthenticationFilter)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBreportAuthenticationFilter", returnClaimsProfile.ReportAuthenticationFilter, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.ServicePartnerID)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBservicePartnerID", returnClaimsProfile.ServicePartnerID, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.State)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBstate", returnClaimsProfile.State, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.UserDisplayName)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserDisplayName", returnClaimsProfile.UserDisplayName, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.UserRole)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserRole", returnClaimsProfile.UserRole, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.UserType)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBuserType", returnClaimsProfile.UserType, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.Email)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBemail", returnClaimsProfile.Email, null, "DrivesInstalledBase")); }
                    if (!String.IsNullOrEmpty(returnClaimsProfile.VerificationKey)) { userClaims.AddClaim(new Claim("http://fi.dravevio.com/belvivan/claims/IBverificationKey", returnClaimsProfile.VerificationKey, null, "DrivesInstalledBase")); }
                }

                return userClaims;
            }
            else { throw new UnauthorizedAccessException("User blocked."); }
                
        }
        		
		/// <summary>
        /// Parses the user profile token and user claims for user profile info.
        /// Includes BlockStatus.
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public DIBuserProfile getDIBuserProfileFromClaims(ClaimsIdentity userClaims)
        {
            // Reads back ten of the claim types that GetADAMuserData adds, taking the first claim
            // of each type. A missing type leaves its property null, and values such as State or
            // ProductFilter are not read back at all.
            if (userClaims != null)
            {
                DIBuserProfile dIBuserProfile = new DIBuserProfile();

                dIBuserProfile.CertifiedStartup = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBcertifiedStartup"))?.Value;
                dIBuserProfile.CompanyID = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBcompanyID"))?.Value;
                dIBuserProfile.Country = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBcountry"))?.Value;
                dIBuserProfile.DownloadPuzzleOrders = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleOrders"))?.Value;
                dIBuserProfile.DownloadPuzzleSW = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBdownloadPuzzleSW"))?.Value;
                dIBuserProfile.Email = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBemail"))?.Value;
                dIBuserProfile.UserDisplayName = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBuserDisplayName"))?.Value;
                dIBuserProfile.UserRole = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBuserRole"))?.Value;
                dIBuserProfile.UserType = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBuserType"))?.Value;
                dIBuserProfile.VerificationKey = userClaims.Claims.FirstOrDefault(c => c.Type.Equals("http://fi.dravevio.com/belvivan/claims/IBverificationKey"))?.Value;

                // Block status is looked up by the IBemail claim, not the SAML emailaddress claim.
                // When IBemail is absent, the lookup fails internally and the profile is marked
                // blocked.
                dIBuserProfile.BlockStatus = GetUserBlockStatus(dIBuserProfile.Email);

                return dIBuserProfile;
            }

            // A null identity gives null rather than an exception.
            return null;

        }

        /// <summary>
        /// Checks and populates userClaims ClaimsIdentity list and DIBuserProfile as feasible.
        /// SAMLtoken is validated. 
        /// DIBuser is validated. 
        /// DIB userClaims are validated.
        /// Throws ArgumentException if no valid user claims, token or profile is provided. 
        /// </summary>
        /// <param name="SAMLtoken"></param>
        /// <param name="userClaims"></param>
        /// <param name="DIBuser"></param>
        public DIBuserProfile getAndValidateUserProfile(string SAMLtoken, ClaimsIdentity userClaims, DIBuserProfile DIBuser)
        {
            // Inputs are tried in a fixed order and only the first one present is used: claims,
            // then the supplied profile, then the SAML token. For example, passing both claims and
            // a profile ignores the profile entirely.
            DIBuserProfile dIBuserProfile = null;

            if (userClaims != null)
            {
                validateUserClaims(userClaims);
                // The claims path checks no verification key; the profile is taken straight from
                // the claims.
                dIBuserProfile = getDIBuserProfileFromClaims(userClaims);
            }
            else if (DIBuser != null)
            {
                // A profile whose UserRole is exactly "BU" skips the key check. Any other role
                // must carry a matching key, or validateDIBuserProfile throws.
                if (DIBuser.UserRole != "BU") { 
                    validateDIBuserProfile(DIBuser);
                }
                // The caller's own profile object is returned, with its BlockStatus overwritten.
                dIBuserProfile = DIBuser;
                dIBuserProfile.BlockStatus = GetUserBlockStatus(dIBuserProfile.Email);
            }
            else if (!string.IsNullOrEmpty(SAMLtoken))
            {
                // The token goes through SamlTokenValidation before its claims are used, and any
                // exception from there is not caught here.
                var userClaimsIdentityList = SamlTokenValidation.validateSAMLtoken(SAMLtoken); 
                validateUserClaims(userClaimsIdentityList);
                // If the identity built from the token lacks the IB claims, this yields a profile
                // of nulls that is marked blocked.
                dIBuserProfile = getDIBuserProfileFromClaims(userClaimsIdentityList);                                          
            }
            else
            {
                throw new ArgumentException("No user claims, token, or profile provided.");
            }

            return dIBuserProfile;
        }
    }
}

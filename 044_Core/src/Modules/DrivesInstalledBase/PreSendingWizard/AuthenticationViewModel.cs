/*
 * Reads the authorization service address and the expected response from settings, and takes an
 * authorization code from the query string of the response URI assigned to it. Each assignment to
 * Response reruns SetCode, so Code always matches the latest response, or is empty when there is
 * none.
 */
using Core.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces;
using System;
using System.Collections.Specialized;
using System.Web;

namespace Core.Modules.DrivesInstalledBase.PreSendingWizard
{
    public class AuthenticationViewModel : IAuthenticationViewModel
    {
        #region Private Members
        Uri response;
        string authorizationServiceAddress;
        string code;
        string expectedResponse;
        #endregion

        #region Public Constructors
        public AuthenticationViewModel(IDibSettingsProvider settingsProvider)
        {
            // If the settings provider is null, both values stay null instead of throwing.
            AuthorizationServiceAddress = (string)settingsProvider?[Resources.Strings.AuthorizationServiceAddressKey];
            ExpectedResponse = (string)settingsProvider?[Resources.Strings.ExpectedAuthResponseKey];
            // Response is still null at this point, so this call only sets Code to empty.
            SetCode();
        }
        #endregion

        #region Public Properties

        public string AuthorizationServiceAddress
        {
            get { return authorizationServiceAddress; }
            private set { authorizationServiceAddress = value; }
        }

        public string Code
        {
            get { return code; }
            private set { code = value; }
        }

        public string ExpectedResponse
        {
            get { return expectedResponse; }
            private set { expectedResponse = value; }
        }

        public Uri Response
        {
            get { return response; }
            set 
            {
                response = value;
                SetCode();
            }
        }
        #endregion

        #region Protected Methods

        protected internal void SetCode()
        {
            // Code is cleared first, so any early return leaves it empty rather than holding the
            // code from an earlier response.
            Code = string.Empty;

            if (Response == null)
            {
                return;
            }


            NameValueCollection queryCollection;
            if (string.IsNullOrEmpty(Response.Query))
            {
                return;
            }

            queryCollection = HttpUtility.ParseQueryString(Response.Query);

            if (queryCollection == null)
            {
                return;
            }

            // For a query of ?a=1&b=2 and a key of b, Code becomes 2. If the key is absent, the
            // collection returns null, so Code is null rather than empty.
            Code = queryCollection[Resources.Strings.AuthCodeOnResponseKey];
        }
        #endregion
    }
}

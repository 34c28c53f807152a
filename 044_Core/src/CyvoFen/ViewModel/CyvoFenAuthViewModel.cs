/*
 * Receives the redirect from an embedded WebView2 sign-in page, decodes the JWT id token carried
 * in its URI fragment, and exposes the token's claims as change-notifying properties for data
 * binding. Control flows from WebView_LoadCompleted, which stores the fragment in uriFragment,
 * then ParseToken, which builds a TokenClaim and saves it in authToken, then
 * UpdateTokenProperties, which copies it onto the bound properties. The raw id token string is
 * kept in TokenString and later sent as the access token by GetFirmware. GetFirmware therefore
 * sends a usable token only after a successful parse.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Core.Interfaces;
using Core.Lib.Interface;
using Core.Lib.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Web.WebView2.Wpf;

namespace Core.CyvoFen.ViewModel
{
public class CyvoFenAuthViewModel : BaseViewModel, IViewModel
{
/// <summary>
/// Raw URI fragment that ParseToken reads, so it must be set before ParseToken is called.
/// </summary>
public string uriFragment;
private readonly ICustomLogger _logger;
private readonly IConfigurationSettingsProvider _settingsProvider;
private string _logOutTokenString;
private string _tokenString;
/// <summary>
/// Last parsed token; it stays null until a load completes on a fragment containing "logout.html",
/// and UpdateTokenProperties does nothing while it is null.
/// </summary>
private TokenClaim authToken;
/// <summary>
/// Raised by InternetConnectivityError with the sender set to this view model and null event args.
/// </summary>
public event EventHandler RaiseEventForNoInternetConnection;
private WebBrowser webBrowser;
public IView View;
private readonly IEventAggregator _eventAggregator;
private string amr;
private string audience;
private string authorized_party;
private string email;
private string entitlements;
private int expiration_time;
private string family_name;
private string given_name;
private string groups;
private int issued_at;
private string issuer;
private string nonce;
private string organization;
private string organization_id;
private string subject;
private string userid;
#region Properties

public ICustomLogger Logger => _logger;

public string LogOutTokenString
{
    get => _logOutTokenString;
    set
    {
        _logOutTokenString = value;
        NotifyPropertyChanged(nameof(LogOutTokenString));
    }
}

/// <summary>
/// Always returns an empty string, so this view model contributes no saved state.
/// </summary>
public string SerializedState => string.Empty;

public string TokenString
{
    get => _tokenString;
    set
    {
        _tokenString = value;
        NotifyPropertyChanged(nameof(TokenString));
    }
}

/// <summary>
/// The explicit interface member throws; the public View field declared above is separate from it.
/// </summary>
IView IViewModel.View => throw new NotImplementedException();

public WebBrowser WebBrowser { get => webBrowser; set => webBrowser = value; }
protected IEventAggregator eventAggregator => _eventAggregator;
public string Amr { get => amr; set {amr = value; NotifyPropertyChanged(nameof(Amr)); } }
public string Audience { get => audience; set { audience = value; NotifyPropertyChanged(nameof(Audience)); } }
public string Authorized_party { get => authorized_party; set { authorized_party = value; NotifyPropertyChanged(nameof(Authorized_party)); } }
public string Email { get => email; set {email = value; NotifyPropertyChanged(nameof(Email)); } }
public string Entitlements { get => entitlements; set {entitlements = value; NotifyPropertyChanged(nameof(Entitlements)); } }
public int Expiration_time { get => expiration_time; set {expiration_time = value; NotifyPropertyChanged(nameof(Expiration_time)); } }
public string Family_name { get => family_name; set {family_name = value; NotifyPropertyChanged(nameof(Family_name)); } }
public string Given_name { get => given_name; set {given_name = value; NotifyPropertyChanged(nameof(Given_name)); } }
public string Groups { get => groups; set {groups = value; NotifyPropertyChanged(nameof(Groups)); } }
public int Issued_at { get => issued_at; set {issued_at = value; NotifyPropertyChanged(nameof(Issued_at)); } }
public string Issuer { get => issuer; set { issuer = value; NotifyPropertyChanged(nameof(Issuer)); } }
public string Nonce { get => nonce; set { nonce = value; NotifyPropertyChanged(nameof(Nonce)); } }
public string Organization { get => organization; set { organization = value; NotifyPropertyChanged(nameof(Organization)); } }
public string Organization_ID { get => organization_id; set { organization_id = value; NotifyPropertyChanged(nameof(Organization_ID)); } }
public string Subject { get => subject; set { subject = value; NotifyPropertyChanged(nameof(Subject)); } }
public string Userid { get => userid; set { userid = value; NotifyPropertyChanged(nameof(Userid)); } }

#endregion Properties

#region ctors

public CyvoFenAuthViewModel(ICustomLogger logger, IEventAggregator eventAggregator, IConfigurationSettingsProvider settingsProvider)
{
    this._logger = logger;
    _eventAggregator = eventAggregator;
    this._settingsProvider = settingsProvider;
}

/// <summary>
/// Stores only the settings provider; TokenString starts as empty so GetToken returns "" rather
/// than null before any parse.
/// </summary>
public CyvoFenAuthViewModel(IConfigurationSettingsProvider settingsProvider)
{
    this._settingsProvider = settingsProvider;
    TokenString = string.Empty;
}

#endregion ctors

#region methods

/// <summary>
/// Returns the id token string captured by ParseToken, not the access_token query value.
/// </summary>
public string GetToken()
{
    return TokenString;
}

public void InternetConnectivityError()
{
    RaiseEventForNoInternetConnection?.Invoke(this, null);
}

public TokenClaim ParseToken()
{
    var query = uriFragment;
    // Splits the fragment into name/value pairs separated by '&' and URL-decodes them; Get returns
    // null for any name that is absent.
    var queryDictionary = HttpUtility.ParseQueryString(query);

    // Assigned even when absent, so a fragment without logout_token clears any earlier value.
    var logoutToken = queryDictionary.Get("logout_token");
    LogOutTokenString = logoutToken;

    var idToken = queryDictionary.Get("id_token");
    TokenString = idToken;
    var accessToken = queryDictionary.Get("access_token");
    var expiresIn = queryDictionary.Get("expires_in");
    var serverError = queryDictionary.Get("error");
    var state = queryDictionary.Get("state");

    var handler = new JwtSecurityTokenHandler();
    // Throws when idToken is null or not a well-formed JWT; WebView_LoadCompleted catches and logs
    // that exception.
    var jwtSecToken = handler.ReadToken(idToken) as JwtSecurityToken;
    // The cast depends on Claims being a List<Claim> at runtime so that Find and FindAll can be
    // used; any other type throws InvalidCastException.
    var claims = (List<Claim>)jwtSecToken.Claims;

    // Find returns the first claim of each type, so a missing claim yields null and only the first
    // of any repeated claim is kept.
    var entitlement = claims?.Find(x => x.Type == "entitlements")?.Value;
    var givenName = claims?.Find(x => x.Type == "given_name")?.Value;
    var familyName = claims?.Find(x => x.Type == "family_name")?.Value;
    var email = claims?.Find(x => x.Type == "email")?.Value;
    var nonce = claims?.Find(x => x.Type == "nonce")?.Value;
    var userid = claims?.Find(x => x.Type == "userid")?.Value;
    var audience = claims?.Find(x => x.Type == "aud")?.Value;

    // Collects every "groups" claim, since a JSON array claim is read as one Claim per element.
    var audClaims = claims?.FindAll(x => x.Type == "groups")?.ToArray();

    var authorized_party = claims?.Find(x => x.Type == "azp")?.Value;
    var exp = claims?.Find(x => x.Type == "exp")?.Value;
    var iat = claims?.Find(x => x.Type == "iat")?.Value;
    var amr = claims?.Find(x => x.Type == "amr")?.Value;
    var issuer = claims?.Find(x => x.Type == "iss")?.Value;
    var sub = claims?.Find(x => x.Type == "sub")?.Value;
    var org_id = claims?.Find(x => x.Type == "org_id")?.Value;
    var org = claims?.Find(x => x.Type == "org")?.Value;

    // Flattens the group values, for example claims "admin" and "ops" become "admin,ops" in
    // Groups.
    List<string> aud_vals = new List<string>();
    foreach (var claim in audClaims)
    {
        var val = claim.Value;
        aud_vals.Add(val);
    }

    // Expiration_time and Issued_at go through Int32.Parse, which throws if the exp or iat claim
    // is missing or outside the int range, aborting the whole parse.
    var token = new TokenClaim
    {
        Entitlements = entitlement,
        Given_name = givenName,
        Family_name = familyName,
        Email = email,
        Nonce = nonce,
        Userid = userid,
        Audience = audience,
        Authorized_party = authorized_party,
        Expiration_time = Int32.Parse(exp),
        Issued_at = Int32.Parse(iat),
        Amr = amr,
        Issuer = issuer,
        Subject = sub,
        Organisation_ID = org_id,
        Organisation = org,
        Groups = string.Join(",", aud_vals)
    };

    authToken = token;
    return token;
}

/// <summary>
/// Runs on every completed navigation, but parses and closes only when the fragment mentions
/// "logout.html"; the window hosting the WebView2 sender is closed once the token has been read.
/// </summary>
public void WebView_LoadCompleted(object sender, Uri source)
{
    try
    {
        _logger.Info("load completed 1");
        if (source != null)
        {
            if (!String.IsNullOrEmpty(source.Fragment))
            {
                if (source.Fragment.Contains("logout.html"))
                {
                    uriFragment = source.Fragment;
                    this.authToken = ParseToken();
                    Window.GetWindow(sender as WebView2).Close();
                }
            }
        }
        // Called on every load; it is a no-op until authToken has been set.
        UpdateTokenProperties();
    }
    catch (Exception ex)
    {
        _logger.Error("Unable to parse Uri to unpack access tokens. Error message : " + ex.Message);
    }

}

/// <summary>
/// Copies each claim onto its property so every setter raises a change notification;
/// Organisation_ID and Organisation map onto Organization_ID and Organization.
/// </summary>
private void UpdateTokenProperties()
{
    if (authToken == null)
    {
        return;
    }
    Expiration_time = authToken.Expiration_time;
    Userid = (string)authToken.Userid;
    Nonce = (string)authToken.Nonce;
    Subject = (string)authToken.Subject;
    Issuer = (string)authToken.Issuer;
    Amr = (string)authToken.Amr;
    Issued_at = authToken.Issued_at;
    Organization_ID = (string)authToken.Organisation_ID;
    Audience = (string)authToken.Audience;
    Family_name = (string)authToken.Family_name;
    Given_name = (string)authToken.Given_name;
    Organization = (string)authToken.Organisation;
    Entitlements = (string)authToken.Entitlements;
    Authorized_party = (string)authToken.Authorized_party;
    Email = (string)authToken.Email;
    Groups = (string)authToken.Groups;
}

/// <summary>
/// Configures the firmware API client with the base URL from the "CyvoFenBaseUrl" setting and the
/// stored id token as bearer.
/// </summary>
internal void GetFirmware()
{
    var firmwareApiInstance = new Api.DefaultApi();

    var config = new Client.ClientConfiguration();
    config.BasePath = _settingsProvider["CyvoFenBaseUrl"];
    config.AccessToken = GetToken();

    firmwareApiInstance.Configuration = config;

    // Requests the first page of ten firmware entries with every filter left null, so the query is
    // not narrowed.
    int? page = 1;
    int? size = 10;
    string device_type_name = null;
    string circuit_name = null;
    string checksum = null;
    string filename = null;
    string latest_revision = null;
    string oui = null;
    string part_number = null;
    string product_group = null;
    string version = null;

    firmwareApiInstance.GetFirmwareDetails(page, size, device_type_name, circuit_name, checksum, filename, latest_revision, oui, part_number, product_group, version, null);
}
#endregion methods
}
}

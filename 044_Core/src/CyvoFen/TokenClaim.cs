/*
 * Holds the claim values of one token as a mutable record: each public property reads and writes
 * its own private field directly, with no parsing, checking or link between fields, so the code
 * that fills it decides what the values mean.
 */
namespace Core.CyvoFen;

public class TokenClaim
{
    private string entitlements;

    private string subject;

    private string amr;

    private string issuer;

    private string groups;

    private string givenName;

    private string nonce;

    private string userid;

    private string audience;

    private string authorizedParty;

    /// <summary>
    /// Stored as a plain int; until assigned it reads 0, and the class never compares it with
    /// Issued_at or with the clock.
    /// </summary>
    private int expirationTime;

    private int issuedAt;

    private string familyName;

    private string email;

    private string organisationId;

    private string organisation;

    /// <summary>
    /// Each accessor passes values through unchanged, so null or empty strings are kept as given,
    /// and any string field left unset reads null.
    /// </summary>
    public string Entitlements
    {
        get { return entitlements; }
        set { entitlements = value; }
    }

    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    public string Amr
    {
        get { return amr; }
        set { amr = value; }
    }

    public string Issuer
    {
        get { return issuer; }
        set { issuer = value; }
    }

    public string Groups
    {
        get { return groups; }
        set { groups = value; }
    }

    /// <summary>
    /// The public name uses underscores while the backing field is camelCase, so anything that
    /// binds by property name sees Given_name, not givenName.
    /// </summary>
    public string Given_name
    {
        get { return givenName; }
        set { givenName = value; }
    }

    public string Nonce
    {
        get { return nonce; }
        set { nonce = value; }
    }

    public string Userid
    {
        get { return userid; }
        set { userid = value; }
    }

    public string Audience
    {
        get { return audience; }
        set { audience = value; }
    }

    public string Authorized_party
    {
        get { return authorizedParty; }
        set { authorizedParty = value; }
    }

    public int Expiration_time
    {
        get { return expirationTime; }
        set { expirationTime = value; }
    }

    public int Issued_at
    {
        get { return issuedAt; }
        set { issuedAt = value; }
    }

    public string Family_name
    {
        get { return familyName; }
        set { familyName = value; }
    }

    public string Email
    {
        get { return email; }
        set { email = value; }
    }

    public string Organisation_ID
    {
        get { return organisationId; }
        set { organisationId = value; }
    }

    public string Organisation
    {
        get { return organisation; }
        set { organisation = value; }
    }
}

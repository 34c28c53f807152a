/*
 * Holds the LDAP path prefix and the template for finding a user by email.
 */
namespace DRAVEVIO.DS.ActiveDirectory.Client
{
	internal static class ADConfig
    {
		public static string LdapPrefix => "LDAP://";
		public static string UserEmailFilter => "(|(userPrincipalName={0})(mail={0}))";
	}
}

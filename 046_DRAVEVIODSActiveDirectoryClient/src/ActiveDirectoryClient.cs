/*
 * Checks a user's credentials by binding to a domain with them, and finds a user by email across
 * every domain of the configured forest. The lookup fills the ADConfig filter template with an
 * escaped email and loads five attributes. It returns the first result that has a principal name,
 * given name, surname and mail. Contains does those presence checks, so indexing the first value
 * is never done on a missing or empty attribute.
 */
namespace DRAVEVIO.DS.ActiveDirectory.Client
{
	using Configuration;
	using System;
	using System.DirectoryServices;
	using System.DirectoryServices.ActiveDirectory;
	using System.Text;
	using Security.Api.Authentication.ActiveDirectory;
	using Security.Api.Authentication.ActiveDirectory.Client;

	/// <summary>
	/// Client of the Active Directory Service.
	/// </summary>
	public class ActiveDirectoryClient : IActiveDirectoryClient
	{
		private readonly ISecurityConfigurationProvider configuration;

		public ActiveDirectoryClient(ISecurityConfigurationProvider configuration)
		{
			this.configuration = configuration;
		}

		/// <summary>
		/// Authenticate a user.
		/// </summary>
		/// <param name="fqdn">The domain.</param>
		/// <param name="login">The login.</param>
		/// <param name="password">The password.</param>
		/// <returns>true is login where successful, false otherwise.</returns>
		public bool Authenticate(string fqdn, string login, string password)
		{
			// A missing login or password returns false without contacting the directory.
			if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password)) return false;
			// The bind path is the LDAP prefix followed directly by the given domain name.
			using (DirectoryEntry entry = new DirectoryEntry($"{ADConfig.LdapPrefix}{fqdn}", login, password))
			{
				// Reading NativeObject forces the bind, so the credentials are only checked here; a
				// bad password throws and is reported as false.
				try
				{
					object nativeObject = entry.NativeObject;
					return nativeObject != null;
				}
				catch (DirectoryServicesCOMException)
				{
					// Only directory COM errors become false; any other exception reaches the
					// caller.
					return false;
				}
			}
		}

		/// <summary>
		/// Get infos about a particular user.
		/// </summary>
		/// <param name="email">The email of the user.</param>
		/// <returns>An Entry object containing all info or null if the user wa not found.</returns>
		public ActiveDirectoryEntry GetEntryByEmail(string email)
		{

			// The check runs before the forest connection, and EscapeLdapFilterValue would
			// otherwise fail reading the length of null.
			if (email == null) throw new ArgumentNullException($"{nameof(email)}");

			// Domains are searched in enumeration order, and the first qualifying entry ends the
			// whole search.
			using (var forest = Forest.GetForest(new DirectoryContext(DirectoryContextType.Forest, this.configuration.ActiveDirectoryForestUri)))
			foreach (Domain domain in forest.Domains)
			{
				// Each domain gets its own search root, so the subtree search covers one domain at
				// a time.
				using (var searchRoot = new DirectoryEntry($"{ADConfig.LdapPrefix}{domain.Name}"))
				using (var searcher = new DirectorySearcher(searchRoot)
				{
					Asynchronous = false,
					CacheResults = false,
					SearchScope = SearchScope.Subtree,
					Filter = string.Format(ADConfig.UserEmailFilter, EscapeLdapFilterValue(email))
				})
				{
				searcher.PropertiesToLoad.Add("givenName");
				searcher.PropertiesToLoad.Add("sn");
				searcher.PropertiesToLoad.Add("mail");
				// The account-control value is loaded but not required; when it is absent, State
				// falls back to the enum default.
				searcher.PropertiesToLoad.Add("userAccountControl");
				searcher.PropertiesToLoad.Add("userPrincipalName");

				using (var searchResults = searcher.FindAll())
				{
				if (searchResults != null && searchResults.Count != 0)
				{
					foreach (SearchResult searchResult in searchResults)
					{
						// Results without all four attributes are skipped rather than returned
						// half-filled.
						if (!Contains(searchResult.Properties, "userPrincipalName")) continue;
						if (!Contains(searchResult.Properties, "givenName")) continue;
						if (!Contains(searchResult.Properties, "sn")) continue;
						if (!Contains(searchResult.Properties, "mail")) continue;

						return new ActiveDirectoryEntry
						{
							FirstName = searchResult.Properties["givenName"][0] as string,
							LastName = searchResult.Properties["sn"][0] as string,
							Email = searchResult.Properties["mail"][0] as string,
							State = searchResult.Properties["userAccountControl"].Count > 0 ? (UserAccountState)searchResult.Properties["userAccountControl"][0] : default(UserAccountState),
							Login = searchResult.Properties["userPrincipalName"][0] as string,
							Domain = domain.Name
						};
					}
				}
				}
				}
			}
			// Reached when no domain holds an entry that qualifies.
			return null;
		}

		/// <summary>
		/// Returns false for a null collection, a missing key or a null or empty value list.
		/// </summary>
		private bool Contains(ResultPropertyCollection properties, string propertyName)
		{
			if (properties == null)
				return false;
			if (!properties.Contains(propertyName)) return false;
			var values = properties[propertyName];
			if (values == null) return false;
			return values.Count > 0;
		}

		private static string EscapeLdapFilterValue(string value)
		{
			// The length is only a starting capacity, since each escaped character adds two more.
			var builder = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				switch (c)
				{
					// Each filter metacharacter becomes a backslash and its two-digit hex code, so
					// "a*b" becomes "a\2ab" and cannot act as a wildcard.
					case '\\': builder.Append("\\5c"); break;
					case '*': builder.Append("\\2a"); break;
					case '(': builder.Append("\\28"); break;
					case ')': builder.Append("\\29"); break;
					case '\0': builder.Append("\\00"); break;
					default: builder.Append(c); break;
				}
			}
			return builder.ToString();
		}
	}
}

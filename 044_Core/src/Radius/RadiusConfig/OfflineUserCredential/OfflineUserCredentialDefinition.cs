/*
 * Holds an offline user's name, password hash and access level; the hash array is stored and
 * returned by reference, not copied.
 */
namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
	public class OfflineUserCredentialDefinition : IOfflineUserCredentialDefinition
	{
		private byte[] passwordHash;

		private int userAccessLevel;

		private string username;

		public int UserAccessLevel
		{
			get
			{
				return userAccessLevel;
			}
			set
			{
				userAccessLevel = value;
			}
		}

		public string Username
		{
			get
			{
				return username;
			}
			set
			{
				username = value;
			}
		}

		public OfflineUserCredentialDefinition(string username, byte[] passwordHash, int userAccessLevel)
		{
			Username = username;
			SetPasswordHash(passwordHash);
			UserAccessLevel = userAccessLevel;
		}

		public byte[] GetPasswordHash()
		{
			return passwordHash;
		}

		/// <summary>
		/// Defined only with a non-empty username and a non-null, non-empty hash; the access level
		/// is never checked.
		/// </summary>
		public bool IsDefined()
		{
			return !string.IsNullOrEmpty(Username) && passwordHash != null && passwordHash.Length != 0;
		}

		public void SetPasswordHash(byte[] hash)
		{
			passwordHash = hash;
		}
	}
}

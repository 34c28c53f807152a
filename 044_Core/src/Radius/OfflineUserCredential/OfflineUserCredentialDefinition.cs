using System;
using System.Security.Cryptography;

namespace Core.Radius.OfflineUserCredential
{
	/// <summary>
	/// A minimal class contains the offline credential data.
	/// </summary>
	public class OfflineUserCredentialDefinition : IOfflineUserCredentialDefinition
	{
		/// <summary>
		/// Constructs a new instance with the specified offline login credentials.
		/// </summary>
		/// <param name="username">The username of the login.</param>
		/// <param name="passwordHash">The computed password hash of the login.</param>
		/// <param name="userAccessLevel">The magnitude of access privileges of the login.</param>
		public OfflineUserCredentialDefinition(string username, byte[] passwordHash, int userAccessLevel)
		{
			Username = username;
			UserAccessLevel = userAccessLevel;
			// The constructor does no validation, so null or empty values are accepted; IsDefined
			// reports whether they are usable.
			SetPasswordHash(passwordHash);
		}

		public int UserAccessLevel
		{
			get;
			set;
		}

		public string Username
		{
			get;
			set;
		}

		public byte[] GetPasswordHash()
		{
			// This returns the stored array itself, so changes made by a caller alter this
			// credential's hash.
			return passwordHash;
		}

		/// <summary>
		/// If the class has been fully constructed, returns true.
		/// </summary>
		/// <returns>True if the class is fully constructed; false otherwise.</returns>
		public bool IsDefined()
		{
			// UserAccessLevel is not checked, so zero or negative levels still count as defined.
			return (String.IsNullOrEmpty(Username) == false) &&
					(passwordHash != null) &&
					(passwordHash.Length > 0);
		}

		public void SetPasswordHash(byte[] hash)
		{
			passwordHash = hash;
		}

		private byte[] passwordHash;
	}
}

using System;
using LORVITRA.Text;

namespace LORVITRA.Data
{
	/// <summary>
	/// Helper class for building SQL connection strings
	/// </summary>
	public sealed class SqlConnectionStringBuilder
	{
		/// <summary>
		/// Private constructor to prevent instantiation of static class
		/// </summary>
		private SqlConnectionStringBuilder() {}



		/// <summary>
		/// Builds a connection string for an SQL server using NT authentication
		/// </summary>
		/// <param name="hostName">The hostname/IP address of the server</param>
		/// <param name="databaseName">The database name</param>
		/// <returns>A connection string for the specified parameters, fully decrypted</returns>
		public static string Build(string hostName, string databaseName)
		{
			if (hostName == null || hostName.Length == 0) throw new ArgumentNullException("hostName");
			if (databaseName == null || databaseName.Length == 0) throw new ArgumentNullException("databaseName");

			// Each value may be given plain or encrypted; AutoDecrypt is applied to every part
			// before it goes into the string.
			hostName = SimpleEncryption.AutoDecrypt(hostName, true);
			databaseName = SimpleEncryption.AutoDecrypt(databaseName, true);

			// Values are inserted as they are, so a value holding ';' or '=' changes the meaning
			// of the connection string.
			return string.Format("Server={0};Database={1};Integrated Security=true", hostName, databaseName);
		}



		/// <summary>
		/// Builds a connection string for an SQL server using SQL authentication
		/// </summary>
		/// <param name="hostName">The hostname/IP address of the server</param>
		/// <param name="databaseName">The database name</param>
		/// <param name="username">The SQL username</param>
		/// <param name="password">The username's password</param>
		/// <returns>A connection string for the specified parameters, fully decrypted</returns>
		public static string Build(string hostName, string databaseName, string username, string password)
		{
			if (hostName == null || hostName.Length == 0) throw new ArgumentNullException("hostName");
			if (databaseName == null || databaseName.Length == 0) throw new ArgumentNullException("databaseName");
			if (username == null || username.Length == 0) throw new ArgumentNullException("username");
			// An empty password is allowed, but a null one is rejected.
			if (password == null) throw new ArgumentNullException("password");

			hostName = SimpleEncryption.AutoDecrypt(hostName, true);
			// The database name is the only value here decrypted without the second argument,
			// unlike every other call in this class.
			databaseName = SimpleEncryption.AutoDecrypt(databaseName);
			username = SimpleEncryption.AutoDecrypt(username, true);
			password = SimpleEncryption.AutoDecrypt(password, true);

			return string.Format("Server={0};Database={1};User ID={2};Password={3}", hostName, databaseName, username, password);
		}



		/// <summary>
		/// Builds a connection string for an SQL server using NT authentication
		/// </summary>
		/// <param name="hostName">The hostname/IP address of the server</param>
		/// <returns>A connection string for the specified parameters, fully decrypted</returns>
		public static string Build(string hostName)
		{
			if (hostName == null || hostName.Length == 0) throw new ArgumentNullException("hostName");

			hostName = SimpleEncryption.AutoDecrypt(hostName, true);

			// With no Database key, the server picks the login's default database.
			return string.Format("Server={0};Integrated Security=true", hostName);
		}



		/// <summary>
		/// Builds a connection string for an SQL server using SQL authentication
		/// </summary>
		/// <param name="hostName">The hostname/IP address of the server</param>
		/// <param name="username">The SQL username</param>
		/// <param name="password">The username's password</param>
		/// <returns>A connection string for the specified parameters, fully decrypted</returns>
		public static string Build(string hostName, string username, string password)
		{
			if (hostName == null || hostName.Length == 0) throw new ArgumentNullException("hostName");
			if (username == null || username.Length == 0) throw new ArgumentNullException("username");
			if (password == null) throw new ArgumentNullException("password");

			hostName = SimpleEncryption.AutoDecrypt(hostName, true);
			username = SimpleEncryption.AutoDecrypt(username, true);
			password = SimpleEncryption.AutoDecrypt(password, true);

			// The password ends up in plain text in the returned string, so the result must be
			// handled like a credential.
			return string.Format("Server={0};User ID={1};Password={2}", hostName, username, password);
		}
	}
}

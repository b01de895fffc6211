/*
 * Caches loaded accounts in a static table keyed by username, loads from the database on a miss
 * and drops an entry when its player disconnects. GetAccount is the way in. IsAccount checks
 * existence without loading, and GetAllAccounts pulls every account name from the database through
 * the cache.
 */
using System.Security.Cryptography;
using System.Collections;
using System.Windows.Forms;

using MySql.Data.MySqlClient;

using Server;
using Server.Mobiles;
using Server.Items;
using Server.Network;

namespace Server.Accounting
{
    public class Accounts
    {
		/// <summary>
		/// Keys compare case-insensitively, so "Bob" and "bob" share one entry. This also lets
		/// removal by the stored database name match an entry added under the typed name when the
		/// two differ only in case.
		/// </summary>
		private static Hashtable m_Accounts = new Hashtable( 250, 1, CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default );
        public static Hashtable Table 
        {
            get { return m_Accounts; }
        }

        /// <summary>
        /// Returns null when the database has no such account, because a Hashtable returns null for
        /// a missing key.
        /// </summary>
        public static Account GetAccount(string username)
        {
            if (m_Accounts.ContainsKey(username) == false)
            {
                Accounts.LoadFromDB(username);
            }
            return (m_Accounts[username]) as Account;
        }

		public static void Initialize()
		{
            EventSink.Disconnected += new DisconnectedEventHandler( Unload );
		}

        private static void LoadFromDB(string username)
        {
            Account a = Account.LoadFromDB(username);
            if (a != null)
                m_Accounts.Add(username, a);
        }

        /// <summary>
        /// ContainsValue scans every entry, and the account is then removed by its stored Username.
        /// </summary>
        public static void Unload(DisconnectedEventArgs args)
        {
			if( m_Accounts.ContainsValue( args.Mobile.Account ) )
				m_Accounts.Remove( args.Mobile.Account.Username );
        }

		public static void Unload( string username )
		{
			if( m_Accounts.ContainsKey( username ) )
				m_Accounts.Remove( username );
		}

        /// <summary>
        /// A cached name counts as existing without a query. Otherwise only the name is looked up,
        /// and nothing is loaded or cached.
        /// </summary>
        public static bool IsAccount(string username)
        {

            if (m_Accounts.ContainsKey(username) == false)
            {
                object[][] result;
                string searchquery = "SELECT name FROM accounts WHERE name='{0}' LIMIT 1";
                result = ME.Database.Database.ExecuteQuery(searchquery, MySqlHelper.EscapeString(username));
                return ! ME.Database.Database.IsEmptyResult(result);
            }
            return true;
        }
		
        /// <summary>
        /// As a side effect, every account is loaded and cached. If the query yields null, an empty
        /// list is returned.
        /// </summary>
        public static ArrayList GetAllAccounts()
        {
            ArrayList list = new ArrayList();

            ArrayList usernames = new ArrayList();

            object[][] result = ME.Database.Database.ExecuteQuery("SELECT name FROM accounts ORDER BY name");

			if (result == null)
				return list;

            foreach (object[] ob in result)
            {
                usernames.Add((string)ob[0]);
            }
            for (int i = 0; i < usernames.Count; ++i)
            {
                Account acc = Accounts.GetAccount((string)usernames[i]);
                if (acc != null)
                    list.Add(acc);
            }
            return list;
        }
    }
}

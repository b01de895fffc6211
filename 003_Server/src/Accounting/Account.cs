/*
 * Represents one login account read from the MySQL accounts table, with up to five character slots
 * filled from the chars table. Account.LoadFromDB runs the private constructor. The constructor
 * reads the row, writes a fresh last-login time back and calls LoadMobiles. LoadMobiles reuses
 * characters already in the world, or creates and syncs new ones and stores their serials. Several
 * property setters write their value straight to the database, some only on one server type. On
 * disconnect the finished session is added to the play time in memory and the account is dropped
 * from the Accounts cache.
 */
using System;
using System.Net;
using System.Security;
using System.Text;
using System.Security.Cryptography;

using MySql.Data.MySqlClient;

using Server;
using Server.Network;
using Server.Mobiles;
using Server.ME;

namespace Server.Accounting
{
	public class Account
	{
		private ushort m_AccountID;
		private string m_Username;
		private string m_PasswordHash;

		private AccessLevel m_AccessLevel;

		private DateTime m_LastLogin;
		private TimeSpan m_TotalGameTime;
		/// <summary>
		/// Character slots, sized to Length (five) in the constructor. The array is only created
		/// when the account row exists, and LoadMobiles and the indexer both rely on it.
		/// </summary>
		private Mobile[] m_Mobiles;
		private TimeSpan m_OTWeek;
        /// <summary>
        /// Loaded from gs_BadLogins and gs_Block. Blocked has no setter, and only a stored value of
        /// 1 means blocked.
        /// </summary>
        private byte m_BadLogins;
        private bool m_Blocked;
		#region Password Hashing

		private static MD5CryptoServiceProvider m_HashProvider;
		private static ASCIIEncoding m_Encoding;

		/// <summary>
		/// Encodes the password as ASCII, hashes it with MD5 and writes each of the 16 digest bytes
		/// as two lowercase hex digits, giving a 32-character string; a digest byte 0x0A becomes
		/// "0a". The provider and encoding are created on the first call and then shared by later
		/// calls.
		/// </summary>
		public static string HashPassword( string plainPassword )
		{
			if( m_HashProvider == null )
				m_HashProvider = new MD5CryptoServiceProvider();

			if( m_Encoding == null )
				m_Encoding = new ASCIIEncoding();

			StringBuilder hash = new StringBuilder();
			byte[] bytes = m_Encoding.GetBytes( plainPassword );
			byte[] digest = m_HashProvider.ComputeHash( bytes );

			foreach( byte b in digest )
				hash.Append( b.ToString( "x2" ) );

			return hash.ToString();
		}
		#endregion
        #region Account Properties
        public ushort AccountID
        {
            get
            {
                return m_AccountID;
            }
        }
        public string Username
        {
            get
            {
                return m_Username;
            }
        }
        public string PasswordHash
        {
            get
            {
                return m_PasswordHash;
            }
        }

        public AccessLevel AccessLevel
		{
			get { return m_AccessLevel; }
		}

        public DateTime LastLogin
		{
			get{ return m_LastLogin; }
			set
			{
				m_LastLogin = value;
                // Every assignment, including the one made while loading, is written to
                // gs_LastLogin in the format produced by GetTimeStamp14.
                string updatequery = "UPDATE accounts SET gs_LastLogin='{0}' WHERE accountID='{1}'";
                ME.Database.Database.ExecuteNonQuery(updatequery, ME.Database.Database.GetTimeStamp14(value), AccountID);
			}
		}

        public TimeSpan TotalGameTime
        {
            // While a character is online (has a NetState), that character's elapsed session is
            // added to the stored total. Only the first such slot is counted.
            get
            {
                for (int i = 0; i < m_Mobiles.Length; i++)
                {
                    PlayerMobile p = m_Mobiles[i] as PlayerMobile;

                    if (p != null && p.NetState != null)
                    {
                        return (m_TotalGameTime + (DateTime.Now - p.SessionStart));
                    }
                }
                return m_TotalGameTime;
            }
            set
            {
                // Stored as whole seconds, and only on the OT server type; elsewhere the change
                // stays in memory. The cast truncates, so 90.7 seconds is stored as 90.
                m_TotalGameTime = value;
                if (ME.Config.ServerType == ServerType.OT)
                {
                    string updatequery = "UPDATE accounts SET gs_totalgametime='{0}' WHERE accountID='{1}'";
                    ME.Database.Database.ExecuteNonQuery(updatequery, (ulong)(value.TotalSeconds), m_AccountID);
                }
            }
        }

        public TimeSpan OTWeek
		{
			get
			{
				return m_OTWeek;
			}
			set
			{
				// Written to the database only on the Bau server type, as whole seconds.
				m_OTWeek = value;
                
                if (ME.Config.ServerType == ServerType.Bau)
                {
                    string updatequery = "UPDATE accounts SET gs_OTWeek='{0}' WHERE accountID='{1}'";
                    ME.Database.Database.ExecuteNonQuery(updatequery, (ulong)(value.TotalSeconds), m_AccountID);
                }
			}
		}
        public byte BadLogins
        {
            get { return m_BadLogins; }
            set
            {
                // Each change is written to gs_BadLogins at once; the login handler increments it
                // after every wrong password.
                m_BadLogins = value;
                string updatequery = "UPDATE accounts SET gs_BadLogins='{0}' WHERE accountID='{1}'";
                ME.Database.Database.ExecuteNonQuery(updatequery,  value, AccountID); 
            }
        }
        public bool Blocked
        {
            get { return m_Blocked; }
        } 
		#endregion

		/// <summary>
		/// The string comparison is case-sensitive, so the stored hash must be lowercase hex to
		/// match HashPassword's output.
		/// </summary>
		public bool CheckPassword( string plainPassword )
		{
			return( PasswordHash == HashPassword( plainPassword ) );
		}

		public static void Initialize()
		{
			EventSink.Disconnected += new DisconnectedEventHandler( EventSink_Disconnected );
		}

		/// <summary>
		/// Adds the finished session to m_TotalGameTime directly, bypassing the setter, so nothing
		/// is written to the database here. It then drops the account from the cache, and a later
		/// GetAccount reloads it. Mobiles without an account, or that are not PlayerMobiles, are
		/// ignored.
		/// </summary>
		private static void EventSink_Disconnected( DisconnectedEventArgs e )
		{
			Account a = e.Mobile.Account;

			if( a == null )
				return;

			PlayerMobile pm = e.Mobile as PlayerMobile;

			if( pm == null )
				return;

			a.m_TotalGameTime += ( DateTime.Now - pm.SessionStart );
			
            Accounts.Table.Remove(a.Username);
		}
		/// <summary>
		/// Runs one query by name. If no row comes back, every field stays at its default and
		/// Username stays null, which LoadFromDB treats as not found. The result indices below
		/// follow the order of the SELECT list.
		/// </summary>
		private Account( string username )
        {
            string searchquery = "SELECT name, password, gs_AccessLevel, accountID, gs_LastLogin, gs_TotalGameTime, gs_OTWeek, gs_BadLogins, gs_Block FROM accounts WHERE name='{0}' LIMIT 1";
            object[][] result = null;
            result = ME.Database.Database.ExecuteQuery(searchquery, username == null ? null : MySqlHelper.EscapeString(username));
            if (!ME.Database.Database.IsEmptyResult(result))
            {
                m_Username = (string)result[0][0];
                m_PasswordHash = (string)result[0][1];
                if (result[0][2] is DBNull)
                    m_AccessLevel = AccessLevel.Player;
                else
                    m_AccessLevel = (AccessLevel)Enum.Parse(typeof(AccessLevel), (string)result[0][2]);
                // AccountID must be set before LastLogin, whose setter writes by AccountID, and
                // before LoadMobiles, which queries by it.
                m_AccountID = (ushort)result[0][3];
                // Goes through the setter, so loading an account also records this moment as its
                // last login in the database.
                LastLogin = DateTime.Now;
                // A null OTWeek goes through the setter, which writes zero back on a Bau server; a
                // stored value is assigned to the field directly.
                if (result[0][6] is DBNull)
                    OTWeek = TimeSpan.Zero;
                else
                    m_OTWeek = TimeSpan.FromSeconds((uint)result[0][6]);
                //Deserialize characters for server 
                m_Mobiles = new Mobile[Length];
                // Needs the array created just above and the AccountID. It runs before the
                // game-time step, which sums the loaded characters.
                LoadMobiles();
                //Totalgametime
                TimeSpan tmpTotalGameTime;
                if (result[0][5] is DBNull)
                    tmpTotalGameTime = TimeSpan.Zero;
                else
                    tmpTotalGameTime = TimeSpan.FromSeconds((long)result[0][5]);

                // When the stored total is null or zero, it is rebuilt from the characters' own
                // GameTime; characters with 2 h and 3 h give 5 h. The result goes through the
                // setter, so on an OT server it is written back.
                if (tmpTotalGameTime == TimeSpan.Zero)
                {
                    for (int i = 0; i < m_Mobiles.Length; ++i)
                    {
                        PlayerMobile p = m_Mobiles[i] as PlayerMobile;
                        if (p != null)
                        {
                            tmpTotalGameTime += p.GameTime;
                        }
                    }
                }
                TotalGameTime = tmpTotalGameTime;

                if (result[0][7] is DBNull)
                    m_BadLogins = 0;
                else
                    m_BadLogins = (byte)result[0][7];
                // gs_Block is read as a byte, and only the value 1 counts as blocked.
                if (result[0][8] is DBNull)
                    m_Blocked = false;
                else
                    m_Blocked = ((byte)result[0][8] == 1) ? true : false;
            }
		}

        /// <summary>
        /// Refills the slots from the chars rows of this account that are activated, not blocked
        /// and marked for the current server type. A row whose serial names an existing
        /// PlayerMobile with the same name reuses that mobile. Otherwise a new PlayerMobile is
        /// built from the char id, synced with DBSync, and its serial is written back to the row so
        /// the next load finds it in the world.
        /// </summary>
        public void LoadMobiles()
        {
            //clear the characters of the list
            for (int pos = 0; pos < m_Mobiles.Length; pos++)
            {
                // Slots are cleared directly, not through the indexer, so the mobiles held before
                // keep their Account reference.
                m_Mobiles[pos] = null;
            }

            //C{0}= AccountID
            //C{1} = Servertype
            string searchquery = "SELECT serial, charid, name FROM chars WHERE accountid='{0}' AND aktiviert='1' AND testserver='{1}' AND block='0'";
            object[][] result = null;
            result = ME.Database.Database.ExecuteQuery(searchquery, AccountID, (int)ME.Config.ServerType);
            if (!ME.Database.Database.IsEmptyResult(result))
            {
                for (int i = 0; i < result.Length; i++)
                {
                    int serial = (int)result[i][0];
                    Mobile m = World.FindMobile(serial);
                    if (m != null && m is PlayerMobile && m.Name == (string)result[i][2])
                    {
                        // AddChar takes the first free slot. Once all five slots are full, further
                        // rows are not placed in a slot.
                        this.AddChar(m);
                    }
                    else
                    {
                        PlayerMobile pm = new PlayerMobile((ushort)result[i][1], this);
                        pm.DBSync();
                        AddChar(pm);
                        string insquery = "UPDATE chars SET serial={0} WHERE charid={1}";
                        ME.Database.Database.ExecuteNonQuery(insquery, pm.Serial.Value, pm.CharID);
                        Console.WriteLine("Create Char with Serial {0}, CharID {1}", pm.Serial.Value, pm.CharID);
                    }
                }
            }
        }

        /// <summary>
        /// Grants access to any non-null NetState; nothing specific to the account is checked.
        /// </summary>
        public bool HasAccess(NetState ns)
		{
			if (ns == null)
				return false;

			return true;
		}

		#region Mobiles
		/// <summary>
		/// Counts filled slots through the indexer, so deleted characters are detached and cleared
		/// as a side effect.
		/// </summary>
		public int Count
		{
			get
			{
				int count = 0;

				for( int i = 0; i < Length; ++i )
					if( this[i] != null )
						++count;

				return count;
			}
		}

		/// <summary>
		/// Length and Limit are both fixed at five. The array is sized from Length, and AddChar
		/// stops at Limit.
		/// </summary>
		public int Length
		{
			get{ return 5; }
		}

		public int Limit
		{
			get{ return 5; }
		}

		/// <summary>
		/// Out-of-range indices read as null. Reading a slot whose mobile was deleted detaches that
		/// mobile and empties the slot before returning null.
		/// </summary>
		public Mobile this[int index]
		{
			get
			{
				if( index >= 0 && index < m_Mobiles.Length )
				{
					Mobile m = m_Mobiles[index];

					if( m != null && m.Deleted )
					{
						m.Account = null;
						m_Mobiles[index] = m = null;
					}

					return m;
				}
				else
				{
					return null;
				}
			}
			// Keeps both sides linked: the replaced mobile loses its Account and the new one gets
			// this account. Writes to out-of-range indices are ignored.
			set
			{
				if( index >= 0 && index < m_Mobiles.Length )
				{
					if( m_Mobiles[index] != null )
						m_Mobiles[index].Account = null;

					m_Mobiles[index] = value;

					if( m_Mobiles[index] != null )
						m_Mobiles[index].Account = this;
				}
			}
		}
		#endregion

		public override string ToString()
		{
            return m_Username;
		}

		/// <summary>
		/// Returns null when the username has no row. It does not put the account in the Accounts
		/// cache; Accounts.LoadFromDB does that.
		/// </summary>
		public static Account LoadFromDB(string username)
        {
            Account a = new Account(username);

            if (a.Username != null)
                return a;

            return null;
        }

		#region Char
		/// <summary>
		/// Returns false for null, or when no slot below Limit is free.
		/// </summary>
		private bool AddChar( Mobile m )
		{
			if ( m == null )
				return false; 

			bool added = false;

			for( int i = 0; i < Limit; ++i )
			{
				if (this[i] == null)
				{
					this[i] = m;
					added = true;
					break;
				}
			}
			return added;
		}
		#endregion
	}

	/// <summary>
	/// Holds one address, the time it was last seen and a counter. HasExpired becomes true one hour
	/// after the last refresh, so an entry refreshed at 10:00 expires at 11:00.
	/// </summary>
	public class InvalidAccountAccessLog
	{
		private IPAddress m_Address;
		private DateTime m_LastAccessTime;
		private int m_Counts;

		public IPAddress Address
		{
			get{ return m_Address; }
			set{ m_Address = value; }
		}

		public DateTime LastAccessTime
		{
			get{ return m_LastAccessTime; }
			set{ m_LastAccessTime = value; }
		}

		public bool HasExpired
		{
			get{ return ( DateTime.Now >= ( m_LastAccessTime + TimeSpan.FromHours( 1.0 ) ) ); }
		}

		public int Counts
		{
			get{ return m_Counts; }
			set{ m_Counts = value; }
		}

		public void RefreshAccessTime()
		{
			m_LastAccessTime = DateTime.Now;
		}

		/// <summary>
		/// Starts the hour at creation; Counts starts at zero.
		/// </summary>
		public InvalidAccountAccessLog( IPAddress address )
		{
			m_Address = address;
			RefreshAccessTime();
		}
	}
}

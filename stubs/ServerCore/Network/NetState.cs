// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// A NetState is one connected client; here it prints what the client is shown, one line per thing, to Output.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Server.Accounting;
using Server.Gumps;
using Server.Items;
using Server.Mobiles;

namespace Server.Network
{
	public class NetState
	{
		private static ArrayList m_Instances = new ArrayList();
		private static ArrayList m_Disposed = new ArrayList();

		private TextWriter m_Output;
		private IPAddress m_Address = IPAddress.Loopback;
		private PlayerMobile m_Mobile;
		private Account m_Account;
		private ArrayList m_Gumps = new ArrayList();
		private bool m_Running = true;

		public static ArrayList Instances{ get{ return m_Instances; } }

		public TextWriter Output{ get{ return m_Output; } }
		/// <summary>
		/// The client's address (the console client's is the loopback address).
		/// </summary>
		public IPAddress Address{ get{ return m_Address; } set{ m_Address = value; } }
		public bool Running{ get{ return m_Running; } }
		public PlayerMobile Mobile{ get{ return m_Mobile; } set{ m_Mobile = value; } }
		public Account Account{ get{ return m_Account; } set{ m_Account = value; } }

		/// <summary>
		/// The gumps the client has open, oldest first.
		/// </summary>
		public ArrayList Gumps{ get{ return m_Gumps; } }

		public NetState( TextWriter output )
		{
			m_Output = output;
			m_Instances.Add( this );
		}

		/// <summary>
		/// Prints one line "[tag] text". The shard sends from other threads too (its database callbacks), so the line
		/// is written under a lock on the output, which whoever reads the output takes as well.
		/// </summary>
		public void Print( string tag, string text )
		{
			lock ( m_Output )
			{
				m_Output.WriteLine( "[{0}] {1}", tag, text );
				m_Output.Flush();
			}
		}

		public void Send( Packet p )
		{
			if ( m_Running && p != null )
				p.PrintTo( this );
		}

		public void AddGump( Gump g )
		{
			m_Gumps.Add( g );
			Print( "gump " + g.GetType().Name, g.ToText() );
		}

		/// <summary>
		/// The gump leaves the list unanswered: a gump closed by the server gets SecureClose.
		/// </summary>
		public void RemoveGump( Gump g )
		{
			if ( m_Gumps.Contains( g ) )
			{
				m_Gumps.Remove( g );
				g.SecureClose();
				Print( "close", g.GetType().Name );
			}
		}

		public void CloseGump( Type type )
		{
			foreach ( Gump g in m_Gumps.ToArray() )
			{
				if ( g.GetType() == type )
					RemoveGump( g );
			}
		}

		/// <summary>
		/// The client answers the gump: it leaves the list, then OnResponse runs.
		/// </summary>
		public void Respond( Gump g, RelayInfo info )
		{
			m_Gumps.Remove( g );
			g.OnResponse( this, info );
		}

		public void LaunchBrowser( string url )
		{
			Print( "browser", url );
		}

		/// <summary>
		/// Cancels the secure trades of the playing character.
		/// </summary>
		public void CancelAllTrades()
		{
			if ( m_Mobile != null )
				foreach ( SecureTrade trade in m_Mobile.Trades.ToArray() )
					trade.Cancel();
		}

		public void Dispose()
		{
			Dispose( true );
		}

		/// <summary>
		/// Disconnects the client: its character logs out, and the state leaves Instances in the main loop.
		/// </summary>
		public void Dispose( bool flush )
		{
			if ( !m_Running )
				return;

			m_Running = false;
			CancelAllTrades();
			Logout();

			foreach ( Gump g in m_Gumps.ToArray() )
				RemoveGump( g );

			m_Disposed.Add( this );
			Print( "disconnected", m_Account == null ? "" : m_Account.ToString() );
		}

		/// <summary>
		/// The disconnected clients leave Instances; the main loop does this after the timers, so code that walks
		/// Instances may disconnect clients on the way.
		/// </summary>
		public static void ProcessDisposedQueue()
		{
			foreach ( NetState ns in m_Disposed )
				m_Instances.Remove( ns );

			m_Disposed.Clear();
		}

		/// <summary>
		/// Starts playing the character: it is put into the world where it logged out and is sent its light, then Connected and Login are raised.
		/// </summary>
		public void Play( PlayerMobile m )
		{
			Logout();

			m_Mobile = m;
			m.NetState = this;

			if ( m.Map == null || m.Map == Map.Internal )
				m.MoveToWorld( m.LogoutLocation, m.LogoutMap );

			Print( "play", String.Format( "0x{0:X} {1} {2} {3}", (int)m.Serial, m.Name, m.Location, m.Map ) );
			m.CheckLightLevels( true );
			EventSink.InvokeConnected( new ConnectedEventArgs( m ) );
			EventSink.InvokeLogin( new LoginEventArgs( m ) );
		}

		/// <summary>
		/// The playing character leaves the world: Logout is raised, its client is gone before Disconnected is raised,
		/// and it is kept on the internal map.
		/// </summary>
		public void Logout()
		{
			PlayerMobile m = m_Mobile;

			if ( m == null )
				return;

			m_Mobile = null;

			if ( m.Target != null )
				m.Target.Cancel( m, Server.Targeting.TargetCancelType.Canceled );

			EventSink.InvokeLogout( new LogoutEventArgs( m ) );
			m.NetState = null;
			EventSink.InvokeDisconnected( new DisconnectedEventArgs( m ) );

			if ( m.Map != null && m.Map != Map.Internal )
			{
				m.LogoutLocation = m.Location;
				m.LogoutMap = m.Map;
				m.Internalize();
			}
		}

		public static string StripHtml( string text )
		{
			return text == null ? "" : Regex.Replace( text, "<[^>]*>", "" );
		}
	}

	public enum MessageType
	{
		Regular = 0x00,
		System = 0x01,
		Emote = 0x02,
		Label = 0x06,
		Whisper = 0x08,
		Yell = 0x09
	}

	public enum ALRReason : byte
	{
		Invalid = 0x00,
		InUse = 0x01,
		Blocked = 0x02,
		BadPass = 0x03,
		DatabaseDown = 0x04,
		NoChars = 0x05
	}

	public class ServerInfo
	{
		private string m_Name;
		private IPEndPoint m_Address;

		public string Name{ get{ return m_Name; } }
		public IPEndPoint Address{ get{ return m_Address; } }

		public ServerInfo( string name, IPEndPoint address )
		{
			m_Name = name;
			m_Address = address;
		}
	}

	public delegate bool ThrottlePacketCallback( NetState state );

	public class PacketHandler
	{
		private int m_PacketID;
		private ThrottlePacketCallback m_ThrottleCallback;

		public int PacketID{ get{ return m_PacketID; } }
		public ThrottlePacketCallback ThrottleCallback{ get{ return m_ThrottleCallback; } set{ m_ThrottleCallback = value; } }

		public PacketHandler( int packetID )
		{
			m_PacketID = packetID;
		}
	}

	/// <summary>
	/// The handlers of the packets a client sends, with the throttle that the shard can set on them.
	/// </summary>
	public class PacketHandlers
	{
		private static PacketHandler[] m_Handlers = new PacketHandler[0x100];

		public static PacketHandler GetHandler( int packetID )
		{
			if ( m_Handlers[packetID] == null )
				m_Handlers[packetID] = new PacketHandler( packetID );

			return m_Handlers[packetID];
		}
	}
}

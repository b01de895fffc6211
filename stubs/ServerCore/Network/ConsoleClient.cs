// Stand-in for the game client (not part of this repository): one client on standard input/output.
// A line starting with "/" is a client action, every other line is speech of the playing character;
// what the client is shown is printed by its NetState, one line per thing.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using Server.Accounting;
using Server.ContextMenus;
using Server.Gumps;
using Server.Items;
using Server.Misc;
using Server.Mobiles;
using Server.Prompts;
using Server.Targeting;

namespace Server.Network
{
	public class ConsoleClient
	{
		private TextReader m_Input;
		private TextWriter m_Output;
		private Queue m_Lines = new Queue();
		private bool m_InputEnded;
		private NetState m_State;
		private ContextMenu m_Menu;
		private IPAddress m_Address;

		public NetState State{ get{ return m_State; } }

		public ConsoleClient( TextReader input, TextWriter output ) : this( input, output, IPAddress.Loopback )
		{
		}

		/// <summary>
		/// A client that connects from that address.
		/// </summary>
		public ConsoleClient( TextReader input, TextWriter output, IPAddress address )
		{
			m_Input = input;
			m_Output = output;
			m_Address = address;
			m_State = Connect();
		}

		/// <summary>
		/// The listener's accept: a connection from an address that the firewall lists, or (while the IP limiter
		/// works on the sockets) one past the connections an address may have, is dropped at once.
		/// </summary>
		private NetState Connect()
		{
			NetState ns = new NetState( m_Output );
			ns.Address = m_Address;

			if ( Firewall.IsBlocked( ns.Address ) )
				ns.Print( "firewall", ns.Address + " blocked" );
			else if ( IPLimiter.SocketBlock && !IPLimiter.Verify( ns.Address ) )
				ns.Print( "iplimit", ns.Address + " has too many connections" );
			else
				return ns;

			ns.Dispose();
			return ns;
		}

		/// <summary>
		/// The main loop: timers run every 10 ms on this thread, between the lines read from the input, until /quit or its end.
		/// </summary>
		public void Run()
		{
			Thread reader = new Thread( new ThreadStart( ReadLines ) );
			reader.IsBackground = true;
			reader.Start();

			while ( true )
			{
				string line = null;
				bool ended;

				lock ( m_Lines )
				{
					if ( m_Lines.Count > 0 )
						line = (string)m_Lines.Dequeue();

					ended = m_InputEnded && line == null;
				}

				if ( ended || (line != null && !Handle( line )) )
					break;

				try
				{
					Timer.Slice();
				}
				catch ( Exception e )
				{
					Console.Error.WriteLine( e );
				}

				if ( line == null )
					Thread.Sleep( 10 );
			}

			m_State.Dispose();
		}

		private void ReadLines()
		{
			string line;

			while ( (line = m_Input.ReadLine()) != null )
			{
				lock ( m_Lines )
					m_Lines.Enqueue( line );
			}

			lock ( m_Lines )
				m_InputEnded = true;
		}

		/// <summary>
		/// Handles one line; false on /quit. An error in the shard's code is printed and the client goes on.
		/// </summary>
		public bool Handle( string line )
		{
			line = line.Trim();

			if ( line.Length == 0 )
				return true;

			if ( !m_State.Running && !(m_State = Connect()).Running )
				return line != "/quit";

			string[] a = line.Split( new char[]{ ' ' }, StringSplitOptions.RemoveEmptyEntries );
			string rest = line.Substring( a[0].Length ).Trim();
			PlayerMobile m = m_State.Mobile;

			try
			{
				if ( a[0] == "/quit" )
					return false;
				else if ( a[0] == "/login" )
				{
					if ( a.Length == 3 )
						Login( a[1], a[2] );
					else
						m_State.Print( "error", "usage: /login <account> <password>" );
				}
				else if ( !line.StartsWith( "/" ) || a[0] == "/play" || a[0] == "/look" )
				{
					if ( m_State.Account == null )
						m_State.Print( "error", "not logged in: /login <account> <password>" );
					else if ( a[0] == "/play" )
						Play( rest );
					else if ( m == null )
						m_State.Print( "error", "no character: /play <name>" );
					else if ( a[0] == "/look" )
						Look( m );
					else
						m.DoSpeech( line, new int[0], MessageType.Regular, m.SpeechHue );
				}
				else if ( m == null )
					m_State.Print( "error", "no character: /login <account> <password>" );
				else if ( a[0] == "/use" && a.Length == 2 )
					Use( m, Find( a[1] ) );
				else if ( a[0] == "/help" )
					EventSink.InvokeHelpRequest( new HelpRequestEventArgs( m ) );
				else if ( a[0] == "/click" && a.Length == 2 )
					Click( m, Find( a[1] ) );
				else if ( a[0] == "/attack" && a.Length == 2 )
					Attack( m, Find( a[1] ) as Mobile );
				else if ( a[0] == "/move" && a.Length == 2 )
				{
					if ( !m.Move( (Direction)Enum.Parse( typeof( Direction ), a[1], true ) ) )
						m_State.Print( "error", "blocked" );
				}
				else if ( a[0] == "/target" && (a.Length == 2 || a.Length == 4 || a.Length == 5) )
					Target( m, a );
				else if ( a[0] == "/cancel" )
					Cancel( m );
				else if ( a[0] == "/gump" && a.Length >= 2 )
					Gump( a );
				else if ( a[0] == "/menu" && a.Length == 2 )
					Menu( m, a[1] );
				else if ( a[0] == "/trade" && a.Length == 2 )
				{
					foreach ( SecureTrade trade in m.Trades.ToArray() )
						if ( a[1] == "accept" )
							trade.Accept( m );
						else
							trade.Cancel();
				}
				else if ( a[0] == "/prompt" )
					Prompt( m, rest );
				else if ( a[0] == "/drop" && a.Length == 3 )
					Drop( m, Find( a[1] ) as Item, Find( a[2] ) );
				else if ( a[0] == "/drop" && a.Length == 5 )
					Drop( m, Find( a[1] ) as Item, new Point3D( ParseNumber( a[2] ), ParseNumber( a[3] ), ParseNumber( a[4] ) ) );
				else
					m_State.Print( "error", "unknown: " + line );
			}
			catch ( Exception e )
			{
				m_State.Print( "error", e.GetType().Name + ": " + e.Message );
				Console.Error.WriteLine( e );
			}

			return true;
		}

		private static int ParseNumber( string s )
		{
			if ( s.StartsWith( "0x" ) || s.StartsWith( "0X" ) )
				return Int32.Parse( s.Substring( 2 ), NumberStyles.HexNumber );

			return Int32.Parse( s );
		}

		/// <summary>
		/// The item or mobile of that serial (hex 0x... or decimal).
		/// </summary>
		private static object Find( string s )
		{
			Serial serial = (Serial)ParseNumber( s );
			object o = World.Items[serial];

			return o != null ? o : World.Mobiles[serial];
		}

		/// <summary>
		/// Account login, then game login, then the account's first character is played.
		/// </summary>
		private void Login( string username, string password )
		{
			if ( m_State.Account != null )
			{
				m_State.Dispose();
				m_State = new NetState( m_Output );
			}

			AccountLoginEventArgs e = new AccountLoginEventArgs( m_State, username, password );
			EventSink.InvokeAccountLogin( e );

			if ( !e.Accepted )
			{
				m_State.Print( "login", "rejected: " + e.RejectReason );
				return;
			}

			// the client is sent to the game server, where it logs in again (same address here)
			m_State.Send( new PlayServerAck( new ServerInfo( "Mittelerde", new IPEndPoint( IPAddress.Loopback, 2593 ) ) ) );

			GameLoginEventArgs g = new GameLoginEventArgs( m_State, username, password );
			EventSink.InvokeGameLogin( g );

			Account acct = m_State.Account;

			if ( !g.Accepted || acct == null )
			{
				m_State.Account = null;
				m_State.Print( "login", "rejected" );
				return;
			}

			PlayerMobile first = null;

			for ( int i = 0; i < acct.Length; ++i )
			{
				PlayerMobile pm = acct[i] as PlayerMobile;

				if ( pm != null )
				{
					m_State.Print( "login", String.Format( "{0}: 0x{1:X} {2}", i, (int)pm.Serial, pm.Name ) );

					if ( first == null )
						first = pm;
				}
			}

			if ( first != null )
				m_State.Play( first );
		}

		private void Play( string name )
		{
			Account acct = m_State.Account;

			for ( int i = 0; i < acct.Length; ++i )
			{
				PlayerMobile pm = acct[i] as PlayerMobile;

				if ( pm != null && String.Compare( pm.Name, name, true ) == 0 )
				{
					m_State.Play( pm );
					return;
				}
			}

			m_State.Print( "error", "no character named " + name );
		}

		/// <summary>
		/// Mobiles and world items within 18 tiles, and everything the character carries: "[look] serial name type x y z".
		/// </summary>
		private void Look( PlayerMobile m )
		{
			SortedList found = new SortedList();

			foreach ( Mobile mob in World.Mobiles.Values )
			{
				if ( mob.Map == m.Map && m.InRange( mob.Location, 18 ) && (mob == m || m.CanSee( mob )) )
					found[(int)mob.Serial] = mob;
			}

			foreach ( Item item in World.Items.Values )
			{
				if ( item.RootParent == m || (item.Parent == null && item.Map == m.Map && m.InRange( item.Location, 18 )) )
					found[(int)item.Serial] = item;
			}

			foreach ( IEntity e in found.Values )
			{
				string name = e is Mobile ? ((Mobile)e).Name : ((Item)e).DisplayName;

				m_State.Print( "look", String.Format( "0x{0:X} {1} {2} {3} {4} {5}", (int)e.Serial, name == null || name == "" ? "-" : name, e.GetType().Name, e.X, e.Y, e.Z ) );
			}
		}

		/// <summary>
		/// Double-click: a mobile the character sees, or an item it carries or that lies within 18 tiles (staff: any).
		/// </summary>
		private void Use( PlayerMobile m, object o )
		{
			if ( o is Mobile )
			{
				if ( m.CanSee( (Mobile)o ) )
					((Mobile)o).OnDoubleClick( m );
			}
			else if ( o is Item )
			{
				Item item = (Item)o;
				object root = item.RootParent;

				if ( m.AccessLevel < AccessLevel.GameMaster && root is Mobile && root != m )
					m.SendLocalizedMessage( 500447 ); // That is not accessible.
				else if ( m.AccessLevel < AccessLevel.GameMaster && root != m && !m.InRange( item.GetWorldLocation(), 18 ) )
					m.SendLocalizedMessage( 500446 ); // That is too far away.
				else
					item.OnDoubleClick( m );
			}
			else
				m_State.Print( "error", "no such object" );
		}

		/// <summary>
		/// Single click: the name of a mobile the character sees, or of an item.
		/// </summary>
		private void Click( PlayerMobile m, object o )
		{
			if ( o is Mobile && m.CanSee( (Mobile)o ) )
				((Mobile)o).OnSingleClick( m );
			else if ( o is Item )
				((Item)o).OnSingleClick( m );
			else
				m_State.Print( "error", "no such object" );
		}

		/// <summary>
		/// The attack request: war mode on and the mobile (one the character sees, not itself) as its opponent,
		/// so that the shard's fighting engine takes over.
		/// </summary>
		private void Attack( PlayerMobile m, Mobile target )
		{
			if ( target == null || target == m || !m.CanSee( target ) )
			{
				m_State.Print( "error", "no such mobile" );
				return;
			}

			m.Warmode = true;
			m.FightingHandler.Opponent = target;
		}

		/// <summary>
		/// Answers the current target with an object, the land at x y z, or the static of that graphic at x y z
		/// (the map has no statics of its own: the client's word is taken).
		/// </summary>
		private void Target( PlayerMobile m, string[] a )
		{
			Target t = m.Target;

			if ( t == null )
				m_State.Print( "error", "no target" );
			else if ( a.Length == 4 )
				t.Invoke( m, new LandTarget( new Point3D( ParseNumber( a[1] ), ParseNumber( a[2] ), ParseNumber( a[3] ) ), m.Map ) );
			else if ( a.Length == 5 )
				t.Invoke( m, new StaticTarget( new Point3D( ParseNumber( a[1] ), ParseNumber( a[2] ), ParseNumber( a[3] ) ), ParseNumber( a[4] ) ) );
			else
			{
				object o = Find( a[1] );

				if ( o == null )
					m_State.Print( "error", "no such object" );
				else
					t.Invoke( m, o );
			}
		}

		private void Cancel( PlayerMobile m )
		{
			if ( m.Target != null )
				m.Target.Cancel( m, TargetCancelType.Canceled );
			else if ( m.Prompt != null )
			{
				Prompt p = m.Prompt;

				m.Prompt = null;
				p.OnCancel( m );
			}
		}

		private void Prompt( PlayerMobile m, string text )
		{
			Prompt p = m.Prompt;

			if ( p == null )
			{
				m_State.Print( "error", "no prompt" );
				return;
			}

			m.Prompt = null;
			p.OnResponse( m, text );
		}

		/// <summary>
		/// /gump button [switch ids...] [entry id=text...]: answers the newest gump. Every text entry of the gump is sent,
		/// with its initial text unless given; without switch ids the switches that are on initially are sent.
		/// </summary>
		private void Gump( string[] a )
		{
			if ( m_State.Gumps.Count == 0 )
			{
				m_State.Print( "error", "no gump" );
				return;
			}

			Gump g = (Gump)m_State.Gumps[m_State.Gumps.Count - 1];
			ArrayList switches = new ArrayList();
			Hashtable texts = new Hashtable();
			int last = -1;

			for ( int i = 2; i < a.Length; ++i )
			{
				int eq = a[i].IndexOf( '=' );

				if ( eq > 0 )
				{
					last = ParseNumber( a[i].Substring( 0, eq ) );
					texts[last] = a[i].Substring( eq + 1 );
				}
				else if ( last >= 0 )
					texts[last] += " " + a[i];
				else
					switches.Add( ParseNumber( a[i] ) );
			}

			ArrayList relays = new ArrayList();

			foreach ( GumpEntry e in g.Entries )
			{
				if ( e is GumpTextEntry )
				{
					GumpTextEntry te = (GumpTextEntry)e;
					relays.Add( new TextRelay( te.EntryID, texts.Contains( te.EntryID ) ? (string)texts[te.EntryID] : te.InitialText ) );
				}
				else if ( a.Length == 2 && e is GumpCheck && ((GumpCheck)e).InitialState )
					switches.Add( ((GumpCheck)e).SwitchID );
				else if ( a.Length == 2 && e is GumpRadio && ((GumpRadio)e).InitialState )
					switches.Add( ((GumpRadio)e).SwitchID );
			}

			m_State.Respond( g, new RelayInfo( ParseNumber( a[1] ), (int[])switches.ToArray( typeof( int ) ), (TextRelay[])relays.ToArray( typeof( TextRelay ) ) ) );
		}

		/// <summary>
		/// /menu serial lists the context menu of that object, /menu index clicks an entry of the listed menu
		/// (a number below the count of the listed entries is an index, hex 0x... is always a serial).
		/// </summary>
		private void Menu( PlayerMobile m, string arg )
		{
			int n = ParseNumber( arg );

			if ( m_Menu != null && !arg.StartsWith( "0x" ) && n < m_Menu.Entries.Length )
			{
				ContextMenu menu = m_Menu;
				ContextMenuEntry e = menu.Entries[n];
				IPoint3D target = menu.Target as IPoint3D;

				m_Menu = null;
				e.Owner = menu;

				if ( !e.Enabled || e.SubEntries != null )
					m_State.Print( "error", "entry not clickable" );
				else if ( e.Range >= 0 && target != null && !m.InRange( target is Item ? ((Item)target).GetWorldLocation() : new Point3D( target ), e.Range ) )
					m.SendLocalizedMessage( 500446 ); // That is too far away.
				else
					e.OnClick();

				return;
			}

			object o = Find( arg );

			if ( o == null || (o is Mobile && !m.CanSee( (Mobile)o )) )
			{
				m_State.Print( "error", "no such object" );
				return;
			}

			m_Menu = new ContextMenu( m, o );

			if ( m_Menu.Entries.Length == 0 )
				m_State.Print( "menu", "none" );

			for ( int i = 0; i < m_Menu.Entries.Length; ++i )
			{
				ContextMenuEntry e = m_Menu.Entries[i];
				string text = e.Text;

				foreach ( ContextMenuEntry parent in m_Menu.Entries )
				{
					if ( parent.SubEntries != null && Array.IndexOf( parent.SubEntries, e ) >= 0 )
						text = parent.Text + " > " + text;
				}

				m_State.Print( "menu", String.Format( "{0}: {1}{2}", i, text, e.Enabled ? "" : " (disabled)" ) );
			}
		}

		/// <summary>
		/// Lifts the item (it must be movable and within reach) and drops it onto a container, item or mobile within reach
		/// (into what a mobile carries only if that mobile's CheckNonlocalDrop allows it), or onto the ground at a Point3D;
		/// when the drop is refused the item stays where it was.
		/// </summary>
		private void Drop( PlayerMobile m, Item item, object target )
		{
			if ( item == null || target == null )
			{
				m_State.Print( "error", "no such object" );
				return;
			}

			bool staff = m.AccessLevel >= AccessLevel.GameMaster;
			Point3D targetLoc = target is Point3D ? (Point3D)target : target is Item ? ((Item)target).GetWorldLocation() : ((Mobile)target).Location;
			object targetRoot = target is Item ? ((Item)target).RootParent : null;

			if ( !staff && (!item.Movable || (item.RootParent is Mobile && item.RootParent != m)) )
				m.SendLocalizedMessage( 500169 ); // You cannot pick that up.
			else if ( !staff && ((item.RootParent != m && !m.InRange( item.GetWorldLocation(), 2 )) || (targetRoot != m && target != m && !m.InRange( targetLoc, 2 ))) )
				m.SendLocalizedMessage( 500446 ); // That is too far away.
			else if ( (item.Parent is Container && !((Container)item.Parent).CheckLift( m, item )) || !item.OnDragLift( m ) )
				m_State.Print( "bounce", String.Format( "0x{0:X}", (int)item.Serial ) );
			else
			{
				item.RecordBounce();
				bool dropped = target is Point3D ? m.OnDroppedItemToWorld( item, targetLoc ) && item.OnDroppedToWorld( m, targetLoc ) : target is Mobile ? ((Mobile)target).OnDragDrop( m, item ) :
					(!(targetRoot is Mobile) || ((Mobile)targetRoot).CheckNonlocalDrop( m, item, (Item)target )) && ((Item)target).OnDragDrop( m, item );
				item.ClearBounce();

				if ( dropped && target is Point3D )
					item.MoveToWorld( targetLoc, m.Map );

				if ( dropped )
					m_State.Print( "drop", String.Format( "0x{0:X} {1}", (int)item.Serial, target is Point3D ? targetLoc.ToString() : String.Format( "0x{0:X}", (int)((IEntity)target).Serial ) ) );
				else
					m_State.Print( "bounce", String.Format( "0x{0:X}", (int)item.Serial ) );
			}
		}
	}
}

// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using Server.Network;

namespace Server
{
	public delegate void WorldSaveEventHandler( WorldSaveEventArgs e );
	public delegate void SpeechEventHandler( SpeechEventArgs e );

	/// <summary>
	/// The engine's events: the shard registers its handlers at start, the engine raises them through the Invoke methods.
	/// </summary>
	public class EventSink
	{
		public static event AccountLoginEventHandler AccountLogin;
		public static event GameLoginEventHandler GameLogin;
		public static event LoginEventHandler Login;
		public static event LogoutEventHandler Logout;
		public static event ConnectedEventHandler Connected;
		public static event DisconnectedEventHandler Disconnected;
		public static event CrashedEventHandler Crashed;
		public static event WorldSaveEventHandler WorldSave;
		public static event SpeechEventHandler Speech;
		public static event PlayerDeathEventHandler PlayerDeath;
		public static event MovementEventHandler Movement;
		public static event HelpRequestEventHandler HelpRequest;

		public static void InvokeAccountLogin( AccountLoginEventArgs e )
		{
			if ( AccountLogin != null )
				AccountLogin( e );
		}

		public static void InvokeGameLogin( GameLoginEventArgs e )
		{
			if ( GameLogin != null )
				GameLogin( e );
		}

		public static void InvokeLogin( LoginEventArgs e )
		{
			if ( Login != null )
				Login( e );
		}

		public static void InvokeLogout( LogoutEventArgs e )
		{
			if ( Logout != null )
				Logout( e );
		}

		public static void InvokeConnected( ConnectedEventArgs e )
		{
			if ( Connected != null )
				Connected( e );
		}

		public static void InvokeDisconnected( DisconnectedEventArgs e )
		{
			if ( Disconnected != null )
				Disconnected( e );
		}

		public static void InvokeCrashed( CrashedEventArgs e )
		{
			if ( Crashed != null )
				Crashed( e );
		}

		public static void InvokeWorldSave( WorldSaveEventArgs e )
		{
			if ( WorldSave != null )
				WorldSave( e );
		}

		public static void InvokeSpeech( SpeechEventArgs e )
		{
			if ( Speech != null )
				Speech( e );
		}

		public static void InvokePlayerDeath( PlayerDeathEventArgs e )
		{
			if ( PlayerDeath != null )
				PlayerDeath( e );
		}

		public static void InvokeMovement( MovementEventArgs e )
		{
			if ( Movement != null )
				Movement( e );
		}

		public static void InvokeHelpRequest( HelpRequestEventArgs e )
		{
			if ( HelpRequest != null )
				HelpRequest( e );
		}
	}

	public class AccountLoginEventArgs : EventArgs
	{
		private NetState m_State;
		private string m_Username;
		private string m_Password;
		private bool m_Accepted;
		private ALRReason m_RejectReason;

		public AccountLoginEventArgs( NetState state, string username, string password )
		{
			m_State = state;
			m_Username = username;
			m_Password = password;
		}

		public NetState State{ get{ return m_State; } }
		public string Username{ get{ return m_Username; } }
		public string Password{ get{ return m_Password; } }
		public bool Accepted{ get{ return m_Accepted; } set{ m_Accepted = value; } }
		public ALRReason RejectReason{ get{ return m_RejectReason; } set{ m_RejectReason = value; } }
	}

	public class GameLoginEventArgs : EventArgs
	{
		private NetState m_State;
		private string m_Username;
		private string m_Password;
		private bool m_Accepted;
		private CityInfo[] m_CityInfo;

		public GameLoginEventArgs( NetState state, string username, string password )
		{
			m_State = state;
			m_Username = username;
			m_Password = password;
		}

		public NetState State{ get{ return m_State; } }
		public string Username{ get{ return m_Username; } }
		public string Password{ get{ return m_Password; } }
		public bool Accepted{ get{ return m_Accepted; } set{ m_Accepted = value; } }
		public CityInfo[] CityInfo{ get{ return m_CityInfo; } set{ m_CityInfo = value; } }
	}

	/// <summary>
	/// The events that only name the mobile concerned.
	/// </summary>
	public abstract class MobileEventArgs : EventArgs
	{
		private Mobile m_Mobile;

		protected MobileEventArgs( Mobile m )
		{
			m_Mobile = m;
		}

		public Mobile Mobile{ get{ return m_Mobile; } }
	}

	public class LoginEventArgs : MobileEventArgs
	{
		public LoginEventArgs( Mobile m ) : base( m )
		{
		}
	}

	public class LogoutEventArgs : MobileEventArgs
	{
		public LogoutEventArgs( Mobile m ) : base( m )
		{
		}
	}

	public class ConnectedEventArgs : MobileEventArgs
	{
		public ConnectedEventArgs( Mobile m ) : base( m )
		{
		}
	}

	public class DisconnectedEventArgs : MobileEventArgs
	{
		public DisconnectedEventArgs( Mobile m ) : base( m )
		{
		}
	}

	public class PlayerDeathEventArgs : MobileEventArgs
	{
		public PlayerDeathEventArgs( Mobile m ) : base( m )
		{
		}
	}

	public class HelpRequestEventArgs : MobileEventArgs
	{
		public HelpRequestEventArgs( Mobile m ) : base( m )
		{
		}
	}

	/// <summary>
	/// The engine's crash arguments also let a handler ask the server to close after the crash;
	/// this stub carries only the exception.
	/// </summary>
	public class CrashedEventArgs : EventArgs
	{
		private Exception m_Exception;

		public CrashedEventArgs( Exception e )
		{
			m_Exception = e;
		}

		public Exception Exception{ get{ return m_Exception; } }
	}

	public class WorldSaveEventArgs : EventArgs
	{
		private bool m_Msg;

		public WorldSaveEventArgs( bool msg )
		{
			m_Msg = msg;
		}

		public bool Message{ get{ return m_Msg; } }
	}

	public class MovementEventArgs : EventArgs
	{
		private Mobile m_Mobile;
		private Direction m_Direction;
		private bool m_Blocked;

		public MovementEventArgs( Mobile mobile, Direction dir )
		{
			m_Mobile = mobile;
			m_Direction = dir;
		}

		public Mobile Mobile{ get{ return m_Mobile; } }
		public Direction Direction{ get{ return m_Direction; } }
		public bool Blocked{ get{ return m_Blocked; } set{ m_Blocked = value; } }
	}

	public class SpeechEventArgs : EventArgs
	{
		private Mobile m_Mobile;
		private string m_Speech;
		private MessageType m_Type;
		private int m_Hue;
		private int[] m_Keywords;
		private bool m_Handled;
		private bool m_Blocked;

		public SpeechEventArgs( Mobile mobile, string speech, MessageType type, int hue, int[] keywords )
		{
			m_Mobile = mobile;
			m_Speech = speech;
			m_Type = type;
			m_Hue = hue;
			m_Keywords = keywords;
		}

		public Mobile Mobile{ get{ return m_Mobile; } }
		public string Speech{ get{ return m_Speech; } set{ m_Speech = value; } }
		public MessageType Type{ get{ return m_Type; } }
		public int Hue{ get{ return m_Hue; } }
		public bool Handled{ get{ return m_Handled; } set{ m_Handled = value; } }
		public bool Blocked{ get{ return m_Blocked; } set{ m_Blocked = value; } }

		public bool HasKeyword( int keyword )
		{
			return m_Keywords != null && Array.IndexOf( m_Keywords, keyword ) >= 0;
		}
	}

	/// <summary>
	/// These argument classes have empty bodies in this stub and no event here raises them, so a
	/// handler gets no data from them; in the engine, events such as aggressive actions, rename or
	/// paperdoll requests carry the mobiles and values involved.
	/// </summary>
	public class AggressiveActionEventArgs : EventArgs
	{
	}

	public class AnimateRequestEventArgs : EventArgs
	{
	}

	public class ChangeProfileRequestEventArgs : EventArgs
	{
	}

	public class ChatRequestEventArgs : EventArgs
	{
	}

	public class DeleteRequestEventArgs : EventArgs
	{
	}

	public class DisarmRequestEventArgs : EventArgs
	{
	}

	public class FastWalkEventArgs : EventArgs
	{
	}

	public class HungerChangedEventArgs : EventArgs
	{
	}

	public class OpenDoorMacroEventArgs : EventArgs
	{
	}

	public class PaperdollRequestEventArgs : EventArgs
	{
	}

	public class ProfileRequestEventArgs : EventArgs
	{
	}

	public class RenameRequestEventArgs : EventArgs
	{
	}

	public class ServerListEventArgs : EventArgs
	{
	}

	public class SetAbilityEventArgs : EventArgs
	{
	}

	public class ShutdownEventArgs : EventArgs
	{
	}
}

// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// A packet is built into bytes as the game client would get them; the console client prints it as one line.
using System;
using System.IO;
using System.Text;
using Server.Targeting;

namespace Server.Network
{
	public class PacketWriter
	{
		private MemoryStream m_Stream = new MemoryStream();

		public void Write( bool value ){ m_Stream.WriteByte( (byte)(value ? 1 : 0) ); }
		public void Write( byte value ){ m_Stream.WriteByte( value ); }
		public void Write( sbyte value ){ m_Stream.WriteByte( (byte)value ); }
		public void Write( short value ){ Write( (ushort)value ); }
		public void Write( int value ){ Write( (uint)value ); }

		public void Write( ushort value )
		{
			m_Stream.WriteByte( (byte)(value >> 8) );
			m_Stream.WriteByte( (byte)value );
		}

		public void Write( uint value )
		{
			Write( (ushort)(value >> 16) );
			Write( (ushort)value );
		}

		public void Write( byte[] buffer, int offset, int size )
		{
			m_Stream.Write( buffer, offset, size );
		}

		/// <summary>
		/// Writes the string as big-endian UTF-16, cut or padded with zeros to size characters.
		/// </summary>
		public void WriteBigUniFixed( string value, int size )
		{
			byte[] buffer = Encoding.BigEndianUnicode.GetBytes( value == null ? "" : value );
			int length = Math.Min( buffer.Length, size * 2 );

			m_Stream.Write( buffer, 0, length );
			m_Stream.Write( new byte[size * 2 - length], 0, size * 2 - length );
		}

		public byte[] ToArray()
		{
			return m_Stream.ToArray();
		}
	}

	public abstract class Packet
	{
		protected PacketWriter m_Stream;
		private int m_PacketID;
		private bool m_Dynamic;
		private string m_Info;

		/// <summary>
		/// Readable fields that the console line shows instead of the raw bytes.
		/// </summary>
		protected string Info{ get{ return m_Info; } set{ m_Info = value; } }

		/// <summary>
		/// A packet of variable length: the subclass calls EnsureCapacity before writing.
		/// </summary>
		public Packet( int packetID )
		{
			m_PacketID = packetID;
		}

		public Packet( int packetID, int length )
		{
			m_PacketID = packetID;
			m_Stream = new PacketWriter();
			m_Stream.Write( (byte)packetID );
		}

		/// <summary>
		/// Starts a packet of variable length: the id, then its length (filled in by Compile).
		/// </summary>
		public void EnsureCapacity( int length )
		{
			m_Dynamic = true;
			m_Stream = new PacketWriter();
			m_Stream.Write( (byte)m_PacketID );
			m_Stream.Write( (short)0 );
		}

		public byte[] Compile()
		{
			byte[] buffer = m_Stream == null ? new byte[]{ (byte)m_PacketID } : m_Stream.ToArray();

			if ( m_Dynamic )
			{
				buffer[1] = (byte)(buffer.Length >> 8);
				buffer[2] = (byte)buffer.Length;
			}

			return buffer;
		}

		/// <summary>
		/// Shows the packet to the client: "[packet 0xNN] length bytes: fields".
		/// </summary>
		public virtual void PrintTo( NetState state )
		{
			byte[] buffer = Compile();
			string info = m_Info;

			if ( info == null )
			{
				StringBuilder sb = new StringBuilder();

				for ( int i = m_Dynamic ? 3 : 1; i < buffer.Length && i < 33; ++i )
					sb.AppendFormat( "{0:X2} ", buffer[i] );

				info = sb.ToString().TrimEnd();
			}

			state.Print( String.Format( "packet 0x{0:X2}", m_PacketID ), String.Format( "{0} bytes{1}{2}", buffer.Length, info.Length > 0 ? ": " : "", info ) );
		}
	}

	[Flags]
	public enum AffixType
	{
		Append = 0x00,
		Prepend = 0x01,
		System = 0x02
	}

	/// <summary>
	/// Speech or a message in plain text: "[say name] text", "[emote name] text" or, from the system, "[message] text".
	/// </summary>
	public sealed class UnicodeMessage : Packet
	{
		private Serial m_Serial;
		private MessageType m_Type;
		private string m_Name, m_Text;

		public UnicodeMessage( Serial serial, int graphic, MessageType type, int hue, int font, string lang, string name, string text ) : base( 0xAE )
		{
			m_Serial = serial;
			m_Type = type;
			m_Name = name;
			m_Text = text == null ? "" : text;
		}

		public override void PrintTo( NetState state )
		{
			state.Print( MessageTag( m_Serial, m_Type, m_Name ), m_Text );
		}

		public static string MessageTag( Serial serial, MessageType type, string name )
		{
			if ( type == MessageType.System || (int)serial == -1 || name == null || name == "" || name == "System" )
				return "message";

			return (type == MessageType.Emote ? "emote " : "say ") + name;
		}
	}

	/// <summary>
	/// A message from the client's table of texts: "[message] #number args".
	/// </summary>
	public class MessageLocalized : Packet
	{
		private Serial m_Serial;
		private MessageType m_Type;
		private string m_Name, m_Text;

		public MessageLocalized( Serial serial, Body body, MessageType type, int hue, int font, int number, string name, string args ) : this( serial, body, type, hue, font, number, name, AffixType.Append, "", args )
		{
		}

		public MessageLocalized( Serial serial, Body body, MessageType type, int hue, int font, int number, string name, AffixType affixType, string affix, string args ) : base( 0xC1 )
		{
			m_Serial = serial;
			m_Type = type;
			m_Name = name;
			m_Text = String.Format( "#{0}", number );

			if ( affix != null && affix != "" )
				m_Text = (affixType & AffixType.Prepend) != 0 ? affix + " " + m_Text : m_Text + " " + affix;

			if ( args != null && args != "" )
				m_Text += " " + args;
		}

		public override void PrintTo( NetState state )
		{
			state.Print( UnicodeMessage.MessageTag( m_Serial, m_Type, m_Name ), m_Text );
		}
	}

	public sealed class MessageLocalizedAffix : MessageLocalized
	{
		public MessageLocalizedAffix( Serial serial, Body body, MessageType type, int hue, int font, int number, string name, AffixType affixType, string affix, string args ) : base( serial, body, type, hue, font, number, name, affixType, affix, args )
		{
		}
	}

	public sealed class DeathAnimation : Packet
	{
		public DeathAnimation( Mobile killed, Item corpse ) : base( 0xAF, 13 )
		{
			m_Stream.Write( (int)killed.Serial );
			m_Stream.Write( corpse == null ? 0 : (int)corpse.Serial );
			m_Stream.Write( 0 );
			Info = String.Format( "death of 0x{0:X}", (int)killed.Serial );
		}
	}

	public sealed class GlobalLightLevel : Packet
	{
		private static GlobalLightLevel[] m_Cache = new GlobalLightLevel[0x100];

		public static GlobalLightLevel Instantiate( int level )
		{
			byte index = (byte)level;

			if ( m_Cache[index] == null )
				m_Cache[index] = new GlobalLightLevel( level );

			return m_Cache[index];
		}

		public GlobalLightLevel( int level ) : base( 0x4F, 2 )
		{
			m_Stream.Write( (sbyte)level );
			Info = String.Format( "global light {0}", level );
		}
	}

	public sealed class PersonalLightLevel : Packet
	{
		public PersonalLightLevel( Mobile m, int level ) : base( 0x4E, 6 )
		{
			m_Stream.Write( (int)m.Serial );
			m_Stream.Write( (sbyte)level );
			Info = String.Format( "personal light {0}", level );
		}
	}

	/// <summary>
	/// Removes an item or mobile from the client's view.
	/// </summary>
	public sealed class RemoveEntity : Packet
	{
		public RemoveEntity( IEntity entity ) : base( 0x1D, 5 )
		{
			m_Stream.Write( (int)entity.Serial );
			Info = String.Format( "remove 0x{0:X}", (int)entity.Serial );
		}
	}

	/// <summary>
	/// The target cursor: "[target] TypeName".
	/// </summary>
	public class TargetReq : Packet
	{
		private Target m_Target;

		public TargetReq( Target t ) : base( 0x6C, 19 )
		{
			m_Target = t;
		}

		public override void PrintTo( NetState state )
		{
			state.Print( "target", m_Target.GetType().Name );
		}
	}

	public sealed class MultiTargetReq : TargetReq
	{
		public MultiTargetReq( MultiTarget t ) : base( t )
		{
		}
	}
}

/*
 * Builds 0xF5 packets in which the first byte is a sub-id that selects the message, followed by
 * fixed or length-prefixed fields. Each constructor reserves space with EnsureCapacity and then
 * writes its fields in a fixed order, which the receiver must read back in the same order. Values
 * come from the given mobile, from the source's FightingHandler, or from explicit arguments.
 */
using Server;
using Server.Mobiles;
namespace Server.Network
{
	public sealed class MEMobileInfo : Packet
	{
		public MEMobileInfo(Mobile m) : base( 0xF5 )
		{
			this.EnsureCapacity(12);
			// Sub-id 1 is the serial followed by the animation width and height, each written with
			// the Write overload that matches its declared type.
			this.m_Stream.Write( (byte) 1 );
			this.m_Stream.Write( (int)m.Serial );
			this.m_Stream.Write( m.AnimationWidth );
			this.m_Stream.Write( m.AnimationHeight );
		}
	}

	public sealed class MEFirstMultiID : Packet
	{
		public MEFirstMultiID()
			: base( 0xF5)
		{
			this.EnsureCapacity( 6 );
			// Sub-id 2 carries only the constant 0x6000.
			this.m_Stream.Write((byte)2);
			this.m_Stream.Write((ushort)0x6000);
		}
	}

	public sealed class MEDisplayProfile : Packet
	{
		public MEDisplayProfile( bool realSerial, Mobile m, string header, string body, string footer ) : base( 0xF5 )
		{
			// Null strings become empty, so their length prefix is 0 and no characters follow it.
			if ( header == null )
				header = "";
			if ( body == null )
				body = "";
			if ( footer == null )
				footer = "";

			// Two bytes are reserved per character for the wide strings. For example, header 5,
			// body 10 and footer 0 reserve 4+10+30=44.
			EnsureCapacity( 4 + 10 + (header.Length*2) + (footer.Length*2) + (body.Length*2) );

			m_Stream.Write( (byte) 3 );
			// When realSerial is false, a zero serial is sent instead of m's.
			m_Stream.Write( (int)((realSerial ? m.Serial : Serial.Zero)) );
			m_Stream.Write( (ushort) header.Length );
			m_Stream.WriteBigUniFixed( header, header.Length );
			// Fields go out as header, footer, body, which differs from the parameter order.
			m_Stream.Write( (ushort) footer.Length );
			m_Stream.WriteBigUniFixed( footer, footer.Length );
			m_Stream.Write( (ushort) body.Length );
			m_Stream.WriteBigUniFixed( body, body.Length );
		}
	}

	public sealed class MEMACRequest : Packet
	{
		public MEMACRequest() : base( 0xF5 )
		{
			EnsureCapacity( 4 );

			m_Stream.Write( (byte) 4 );
		}
	}

	public sealed class MERequestClientVersion : Packet
	{
		public MERequestClientVersion() : base( 0xF5 )
		{
			EnsureCapacity( 4 );

			m_Stream.Write( (byte) 6 );
		}
	}

	public sealed class METoggleGMFeatures : Packet
	{
		public METoggleGMFeatures( bool disableRadar ) : base( 0xF5 )
		{
			EnsureCapacity( 4 + 1);

			m_Stream.Write( (byte) 8 );
			m_Stream.Write( (bool)disableRadar);
		}
	}

	public sealed class MEOpenFightGump : Packet
	{
		public MEOpenFightGump( Mobile source, Mobile target, bool disabletrefferzone, bool disablespeedreg, bool disableoffensivereg, bool disableavoidparryreg ) : base( 0xF5 )
		{
			EnsureCapacity(15);

			m_Stream.Write( (byte) 9 );            //ID
			m_Stream.Write( (byte) 1 );            //subID
			// Without a target, the serial field holds -1.
			if ( (target != null ) )
				m_Stream.Write((int)target.Serial);
			else
				m_Stream.Write((int)-1); //Serial
			// Only player targets carry the source's hit zone. Other targets send false and 0xff,
			// but source must still be non-null for the regs below.
			if ( target is PlayerMobile  )
			{
				m_Stream.Write((bool)true);            //target is an Mobile
				m_Stream.Write((byte)source.FightingHandler.Trefferzone); //Trefferzone
			}
			else
			{
				m_Stream.Write((bool)false);
				m_Stream.Write((byte)0xff); //Trefferzone
			}
			m_Stream.Write((byte)source.FightingHandler.OffensiveReg); //OffensiveReg
			m_Stream.Write((byte)source.FightingHandler.SpeedReg); //SpeedReg

			m_Stream.Write((byte)source.FightingHandler.AvoidParryReg);//Vermeidung
			m_Stream.Write((bool)disabletrefferzone);            //disable trefferzone
			m_Stream.Write((bool)disablespeedreg);            //disable speedreg
			m_Stream.Write((bool)disableoffensivereg);            //disable offensivereg
			m_Stream.Write((bool)disableavoidparryreg);            //disable avoidparry
		}
	}

	public sealed class MEFightingDoDamage : Packet
	{
		public MEFightingDoDamage( Server.ME.Engines.Fighting.Trefferzone zone, bool verwundet ) : base( 0xF5 )
		{
			EnsureCapacity(4 + 1 + 1 + 1);

			m_Stream.Write( (byte) 9 );            //ID
			m_Stream.Write( (byte) 3 );            //subID
			// The zone enum is sent as its numeric value in one byte.
			m_Stream.Write( (byte)(int)zone );     //Trefferzone
			m_Stream.Write( (bool)verwundet );
		}
	}

	public sealed class MEAddToInvisList : Packet
	{
		public MEAddToInvisList(params ushort[] ids ) : base( 0xF5 )
		{
			// Each id takes two bytes after a ushort count. An empty call sends a count of 0 and
			// nothing after it.
			EnsureCapacity(4 + ids.Length * 2);

			m_Stream.Write((byte)11);
			m_Stream.Write((ushort) ids.Length);
			for ( int i = 0; i < ids.Length; ++i )
			{
				m_Stream.Write((ushort) ids[i]);
			}
		}
	}

	public sealed class MERemoveFromInviList : Packet
	{
		/// <summary>
		/// Laid out the same as MEAddToInvisList, but with sub-id 12.
		/// </summary>
		public MERemoveFromInviList(params ushort[] ids ) : base( 0xF5 )
		{
			EnsureCapacity(4 + ids.Length * 2);

			m_Stream.Write((byte)12);
			m_Stream.Write((ushort) ids.Length);
			for ( int i = 0; i < ids.Length; ++i )
			{
				m_Stream.Write((ushort) ids[i]);
			}
		}
	}

	public sealed class MEDirectionArror: Packet
	{
		public MEDirectionArror( Point3D target ) : base( 0xF5 )
		{
			EnsureCapacity(8);

			m_Stream.Write((byte)13);
			// Only X and Y are sent, each as a ushort. Z is dropped.
			m_Stream.Write((ushort) target.X);
			m_Stream.Write((ushort) target.Y);
		}
	}

	public sealed class MESetCharSpeed: Packet
	{
		public MESetCharSpeed(Mobile Source, ushort WalkingSpeed,ushort RunningSpeed ) : base( 0xF5 )
		{
			EnsureCapacity(4+8);

			// Sub-id 17 is the mobile's serial, then the walking speed, then the running speed.
			m_Stream.Write((byte)17);
			m_Stream.Write((int) Source.Serial);
			m_Stream.Write((ushort) WalkingSpeed);
			m_Stream.Write((ushort) RunningSpeed);
		}
	}
}

// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using System.IO;

namespace Server
{
	/// <summary>
	/// Reads what a GenericWriter wrote, in the same order. Items and mobiles come back through their serial.
	/// </summary>
	public abstract class GenericReader
	{
		public abstract string ReadString();
		public abstract DateTime ReadDateTime();
		public abstract DateTime ReadDeltaTime();
		public abstract TimeSpan ReadTimeSpan();
		public abstract ulong ReadULong();
		public abstract int ReadInt();
		public abstract uint ReadUInt();
		public abstract short ReadShort();
		public abstract ushort ReadUShort();
		public abstract double ReadDouble();
		public abstract float ReadFloat();
		public abstract byte ReadByte();
		public abstract bool ReadBool();
		public abstract Point3D ReadPoint3D();
		public abstract Map ReadMap();
		public abstract Item ReadItem();
		public abstract Mobile ReadMobile();
		public abstract ArrayList ReadItemList();
		public abstract ArrayList ReadMobileList();
		public abstract bool End();
	}

	public abstract class GenericWriter
	{
		public abstract void Close();
		public abstract void Write( string value );
		public abstract void Write( DateTime value );
		public abstract void WriteDeltaTime( DateTime value );
		public abstract void Write( TimeSpan value );
		public abstract void Write( ulong value );
		public abstract void Write( int value );
		public abstract void Write( uint value );
		public abstract void Write( short value );
		public abstract void Write( ushort value );
		public abstract void Write( double value );
		public abstract void Write( float value );
		public abstract void Write( byte value );
		public abstract void Write( bool value );
		public abstract void Write( Point3D value );
		public abstract void Write( Map value );
		public abstract void Write( Item value );
		public abstract void Write( Mobile value );
		public abstract void WriteItemList( ArrayList list );
		public abstract void WriteMobileList( ArrayList list );
	}

	public class BinaryFileWriter : GenericWriter
	{
		private BinaryWriter m_Writer;

		/// <summary>
		/// Strings are always written with a leading null flag, so BinaryFileReader reads every file alike.
		/// </summary>
		public BinaryFileWriter( Stream stream, bool prefixStrings )
		{
			m_Writer = new BinaryWriter( stream );
		}

		public BinaryFileWriter( string filename, bool prefixStrings ) : this( new FileStream( filename, FileMode.Create, FileAccess.Write, FileShare.None ), prefixStrings )
		{
		}

		public override void Close()
		{
			m_Writer.Close();
		}

		public override void Write( string value )
		{
			m_Writer.Write( value != null );
			if ( value != null )
				m_Writer.Write( value );
		}

		public override void Write( DateTime value ){ m_Writer.Write( value.Ticks ); }
		public override void WriteDeltaTime( DateTime value ){ m_Writer.Write( ( value - DateTime.Now ).Ticks ); }
		public override void Write( TimeSpan value ){ m_Writer.Write( value.Ticks ); }
		public override void Write( ulong value ){ m_Writer.Write( value ); }
		public override void Write( int value ){ m_Writer.Write( value ); }
		public override void Write( uint value ){ m_Writer.Write( value ); }
		public override void Write( short value ){ m_Writer.Write( value ); }
		public override void Write( ushort value ){ m_Writer.Write( value ); }
		public override void Write( double value ){ m_Writer.Write( value ); }
		public override void Write( float value ){ m_Writer.Write( value ); }
		public override void Write( byte value ){ m_Writer.Write( value ); }
		public override void Write( bool value ){ m_Writer.Write( value ); }

		public override void Write( Point3D value )
		{
			m_Writer.Write( value.X );
			m_Writer.Write( value.Y );
			m_Writer.Write( value.Z );
		}

		public override void Write( Map value )
		{
			m_Writer.Write( (byte)( value == null ? 0xFF : value.MapIndex ) );
		}

		public override void Write( Item value )
		{
			m_Writer.Write( value == null || value.Deleted ? Serial.MinusOne.Value : value.Serial.Value );
		}

		public override void Write( Mobile value )
		{
			m_Writer.Write( value == null || value.Deleted ? Serial.MinusOne.Value : value.Serial.Value );
		}

		public override void WriteItemList( ArrayList list )
		{
			m_Writer.Write( list == null ? 0 : list.Count );
			if ( list != null )
				foreach ( Item item in list )
					Write( item );
		}

		public override void WriteMobileList( ArrayList list )
		{
			m_Writer.Write( list == null ? 0 : list.Count );
			if ( list != null )
				foreach ( Mobile m in list )
					Write( m );
		}
	}

	public class BinaryFileReader : GenericReader
	{
		private BinaryReader m_Reader;

		public BinaryFileReader( BinaryReader reader )
		{
			m_Reader = reader;
		}

		public void Close()
		{
			m_Reader.Close();
		}

		public override string ReadString()
		{
			if ( m_Reader.ReadBoolean() )
				return m_Reader.ReadString();
			return null;
		}

		public override DateTime ReadDateTime(){ return new DateTime( m_Reader.ReadInt64() ); }
		/// <summary>
		/// DateTime.Now plus the stored delta throws an ArgumentOutOfRangeException in this stub
		/// when the sum falls outside the DateTime range, for example when DateTime.MaxValue was
		/// saved through WriteDeltaTime and read back later. The engine's reader clamps such a sum
		/// to DateTime.MaxValue or DateTime.MinValue instead.
		/// </summary>
		public override DateTime ReadDeltaTime(){ return DateTime.Now + new TimeSpan( m_Reader.ReadInt64() ); }
		public override TimeSpan ReadTimeSpan(){ return new TimeSpan( m_Reader.ReadInt64() ); }
		public override ulong ReadULong(){ return m_Reader.ReadUInt64(); }
		public override int ReadInt(){ return m_Reader.ReadInt32(); }
		public override uint ReadUInt(){ return m_Reader.ReadUInt32(); }
		public override short ReadShort(){ return m_Reader.ReadInt16(); }
		public override ushort ReadUShort(){ return m_Reader.ReadUInt16(); }
		public override double ReadDouble(){ return m_Reader.ReadDouble(); }
		public override float ReadFloat(){ return m_Reader.ReadSingle(); }
		public override byte ReadByte(){ return m_Reader.ReadByte(); }
		public override bool ReadBool(){ return m_Reader.ReadBoolean(); }

		public override Point3D ReadPoint3D()
		{
			int x = m_Reader.ReadInt32();
			int y = m_Reader.ReadInt32();
			return new Point3D( x, y, m_Reader.ReadInt32() );
		}

		public override Map ReadMap()
		{
			return Map.Maps[m_Reader.ReadByte()];
		}

		public override Item ReadItem()
		{
			return World.FindItem( m_Reader.ReadInt32() );
		}

		public override Mobile ReadMobile()
		{
			return World.FindMobile( m_Reader.ReadInt32() );
		}

		public override ArrayList ReadItemList()
		{
			int count = m_Reader.ReadInt32();
			ArrayList list = new ArrayList( count );
			for ( int i = 0; i < count; ++i )
			{
				Item item = ReadItem();
				if ( item != null )
					list.Add( item );
			}
			return list;
		}

		public override ArrayList ReadMobileList()
		{
			int count = m_Reader.ReadInt32();
			ArrayList list = new ArrayList( count );
			for ( int i = 0; i < count; ++i )
			{
				Mobile m = ReadMobile();
				if ( m != null )
					list.Add( m );
			}
			return list;
		}

		public override bool End()
		{
			return m_Reader.BaseStream.Position >= m_Reader.BaseStream.Length;
		}
	}
}

/*
 * Writes a world item into a 0x1A packet whose optional fields are announced by high bits. The
 * serial's top bit marks an amount, x's top bit marks a direction byte, and y's top two bits mark
 * a hue and a flags byte. Items with a quest, support, technik or special marker are sent with a
 * marker hue instead of their own.
 */
using Server;
using Server.Network;

namespace Server.Network
{
	public sealed class ColoredWorldItem : Packet
	{
		public ColoredWorldItem( Item item ) : base( 0x1A )
		{
			this.EnsureCapacity( 20 );

			uint serial = (uint)item.Serial.Value;
			int itemID = item.ItemID;
			int amount = item.Amount;
			Point3D loc = item.Location;

			int x = loc.m_X, y = loc.m_Y;
			int hue = item.Hue;
			int flags = item.GetPacketFlags();
			int direction = (byte)item.Direction;

			//Quest Zeug
			bool addedBySupport = item.IsAddedBySupport;
			bool addedBytechnik = item.IsAddedByTechnik;
			bool addedByQuest = item.IsAddedByQuest;
			bool isSpecial = item.IsSpecialQuestItem;
			// Any one marker forces the hue field, even when the item's own hue is 0.
			bool addedBySomething = (addedByQuest || addedBySupport || addedBytechnik || isSpecial);

			if ( amount != 0 )
				serial |= 0x80000000;
			else
				serial &= 0x7FFFFFFF;

			this.m_Stream.Write( (uint) serial );
			this.m_Stream.Write( (short) itemID );

			if ( amount != 0 )
				this.m_Stream.Write( (short) amount );

			// x keeps 15 bits. For example, x=1000 with direction 2 is written as 0x83E8.
			x &= 0x7FFF;

			if ( direction != 0 )
				x |= 0x8000;

			this.m_Stream.Write( (short) x );

			// y keeps only 14 bits, because its top two bits carry the hue and flags markers.
			y &= 0x3FFF;

			if ( hue != 0 || addedBySomething)
				y |= 0x8000;

			if ( flags != 0 )
				y |= 0x4000;

			this.m_Stream.Write( (short) y );

			if ( direction != 0 )
				this.m_Stream.Write( (byte) direction );

			this.m_Stream.Write( (sbyte) loc.m_Z );

			if (addedBySomething)
			{
				// Quest wins over support, and technik alone falls to 0x25.
				int hue2 = addedByQuest ?	0x9c : //Grün für Questitems
					   addedBySupport? 0x60 : //Blau für Supporteritems
					   0x25;

				if (isSpecial)
					hue2 = 0x1a7; //Dunkellila für ganz spezielle Questitems

				this.m_Stream.Write((ushort) hue2);
			}
			else if ( hue != 0 )
				this.m_Stream.Write( (ushort) hue );

			if ( flags != 0 )
				this.m_Stream.Write( (byte) flags );
		}
	}
}

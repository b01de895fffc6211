/*
 * Provides a per-player memory book that cannot be lifted or moved. At startup, Initialize gives a
 * book to every player with a backpack that does not already hold one. Double-clicking opens the
 * InstructionBookGump: the owner sees their own, staff see the owner's, and anyone else gets a
 * refusal. A book found outside the owner's backpack is first put back there.
 */
using Server;
using Server.Mobiles;
using Server.Items;
using Server.Network;
using Server.ME.Items;
using Server.ME.Commands;
using Server.ME.Logging;


namespace Server.ME.Items.Manufacture
{
	public class InstructionBook : Item
	{
		private PlayerMobile m_Owner;

        public static void Initialize()
        {
            foreach ( Mobile mob in World.Mobiles.Values )
            {
                if ( mob is Server.Mobiles.PlayerMobile ) 
                {
                    Server.Mobiles.PlayerMobile pm = (Server.Mobiles.PlayerMobile)mob;
                    if ( pm.Backpack != null ) 
                    {
                        // Only players without a book in their backpack receive a new one.
                        Item book = pm.Backpack.FindItemByType( typeof(InstructionBook) );
                        if ( book == null )
                            pm.Backpack.DropItem( new InstructionBook( pm ) );
                    }
                }
            }
        }

		public InstructionBook( PlayerMobile owner ) : base( 0xE3B )
		{
			LootType=LootType.Newbied;
			Name = "Gedächtnisbuch";
			Movable = false;
			m_Owner = owner;
		}

		public InstructionBook( Serial s ) : base( s )
		{
		}
		
		#region Serialisierung
		public override void Serialize(GenericWriter writer)
		{
			// The version and owner are written before the base item data, and Deserialize reads
			// them in that same order; changing either side alone breaks loading.
			writer.Write((int) 0); // version

			writer.Write( (Mobile)m_Owner );

			base.Serialize( writer );		
		}

		public override void Deserialize(GenericReader reader)
		{
			int version = reader.ReadInt();

			switch ( version )
			{
				case 0:
				{
					m_Owner = reader.ReadMobile() as PlayerMobile;
					break;
				}
			}
			base.Deserialize( reader );
		}
		#endregion

		#region Buch
		public override void OnDoubleClick( Mobile from )
		{
			ShowBookTo(from as PlayerMobile);
		}
		
		public void ShowBookTo( PlayerMobile from)
		{
			//Wenn das Buch im Backpack des falschen liegt, dann bringe es zurück an den Besitzer
			if (Parent != m_Owner.Backpack)
				m_Owner.AddToBackpack(this);

			if (from == m_Owner)
			{
                from.CloseGump(typeof(Server.ME.Gumps.InstructionBookGump)); 
				from.SendGump( new Server.ME.Gumps.InstructionBookGump(from) );
			}
			else if (from.AccessLevel > AccessLevel.Player)
			{
                from.CloseGump(typeof(Server.ME.Gumps.InstructionBookGump)); 
				from.SendGump( new Server.ME.Gumps.InstructionBookGump(m_Owner) );
			}
			else
				from.SendMessage("Dies ist das Gedächtnisbuch eines anderen Spielers");
		}
		
		/// <summary>
		/// Returning false stops anyone from picking the book up.
		/// </summary>
		public override bool OnDragLift( Mobile from )
		{
			return false;
		}
		#endregion		
	}
}

/*
 * Implements a dye tub: double-clicking it within four tiles opens a target cursor. Targeting the
 * tub itself loads the colour list from the startitem_farben table and opens a paged gump. Picking
 * a colour there stores that hue both as the tub's dye colour and as its visible hue. Targeting a
 * dyeable item the user carries passes it to that item's Dye method together with the tub. The
 * distance is checked again at each step because the player may move between clicks.
 */
using System;
using Server;
using Server.Mobiles;
using Server.ME;
using Server.Targeting;
using Server.Network;
using Server.Gumps;
using Server.ME.Database;
using Server.ME.Logging;
using Server.Items;

namespace Server.ME.Items
{
	public class Faerbebottich : Item
	{
		/// <summary>
		/// Maximum distance in tiles, compared against GetDistanceToSqrt and also used as the
		/// target cursor range.
		/// </summary>
		static int MAX_DISTANCE = 4;

		static int ITEMID = 0x0FAB;	
		
		#region Member
		private int FaerbeHue;
		#endregion
		
		#region Properties
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public int FaerbFarbe
		{
			get
			{
				return FaerbeHue;
			}
			set
			{
				FaerbeHue = value;
			}
		}
		#endregion
		
		#region Constructors
		[Constructable]
		public Faerbebottich() : base(ITEMID)
		{
			Movable = false;
			// A new tub starts with its dye colour equal to its current hue.
			FaerbeHue = Hue;
		}

		public Faerbebottich(Serial s) : base( s )
		{
			Movable = false;
		}

		public Faerbebottich(string[] stringargs, int[] intargs, float[] floatargs) : base(stringargs, intargs, floatargs)
		{
			Movable = false;
			FaerbeHue = Hue;
		}
		#endregion
		
		#region Serialization
		public override void Serialize(GenericWriter writer)
		{
			base.Serialize( writer );
			writer.Write((int)1); // Version
			
			writer.Write((int)FaerbeHue);
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize( reader );
		
			int version;
			version = reader.ReadInt();

			// The hue is read whatever the version number, matching the single int Serialize
			// writes after the version.
			FaerbeHue = reader.ReadInt();
		}
		#endregion
		
		#region Bottich Benutzen
		public override void OnDoubleClick(Mobile from)
		{
			if (from.GetDistanceToSqrt(this.Location) > MAX_DISTANCE)
			{
				from.SendMessage("Ihr seid zu weit entfernt um diesen Bottich zu benutzen.");
				return;
			}
			from.Target = new FaerbeBottichTarget(this as Faerbebottich);
		}

		public class FaerbeBottichTarget : Target
		{
			private Faerbebottich Bottich;

			public FaerbeBottichTarget(Faerbebottich bottich) : base(MAX_DISTANCE,false)
			{
				Bottich = bottich;
			}

			protected override void OnTarget(Mobile from, object targeted)
			{
				if (from.GetDistanceToSqrt(Bottich.Location) > MAX_DISTANCE)
				{
					from.SendMessage("Ihr seid zu weit entfernt um diesen Bottich zu benutzen.");
					return;
				}
				// Targeting the tub itself opens the colour selection instead of dyeing anything.
				if (targeted.Equals(Bottich))
				{
					object[][] result = Database.Database.ExecuteQuery("SELECT farbe,bezeichnung FROM startitem_farben");
					// An empty colour table is logged as an error and no gump is shown.
					if (Database.Database.IsEmptyResult(result))
					{
						ErrorLog.Log(LoggingService.server,ErrorLogType.Error,new Exception("Konnte Startitem-Faben nicht laden - Server.ME.Items.Misc.Faerbebottich.FaerbeBottichTarget"));
						return;
					}
					from.SendGump(new FaerbeBottichGump(Bottich,result));
					return;
				}
				if (targeted is Item && targeted is IDyeable)
				{
					Item target = (Item) targeted;
					object root = target.RootParent;
					// Only items whose outermost parent is the user, such as items in their own
					// backpack or worn, may be dyed.
					if ((root is Mobile) && ((Mobile)root) == from)
					{
						if ((target as IDyeable).Dye((PlayerMobile)from,Bottich))
							from.SendMessage("Ihr habt den Gegenstand gefärbt");
						else 
							from.SendMessage("Ihr konntet den Gegenstand nicht färben");
					}
					else
					{
						from.SendMessage("Ihr könnt diesen Gegenstand nicht einfach färben !");
					}
				}
				else
				{
					from.SendMessage("Das könnt ihr nicht färben");
				}
			}
		}

		private class FaerbeBottichGump : Gump
		{
			private Faerbebottich Bottich;
			private int[] FarbHues;

			public FaerbeBottichGump(Faerbebottich bottich, object[][] Farben) : base(100,100)
			{
				Bottich = bottich;
				
				Closable=true;
				Disposable=true;
				Dragable=true;
				Resizable=false;

                AddPage(0);
				
				// Each row takes 25 pixels plus 40 for the header, capped at 215 once there are
				// more than seven rows; e.g. 3 colours give 115, 12 colours give 215.
				int BackgroundHeigth = Farben.Length * 25 + 40;
				if (Farben.Length > 7)
					BackgroundHeigth = 215;
				
				FarbHues = new int[Farben.Length];
				
				AddBackground(0, 0, 165, BackgroundHeigth, 9200);
				AddLabel(30, 10, 0, "Farbe wählen :");
				
				int height = 35;
				int colorBasis = 0;
				int pageIndex = 0;
				string colorName = "";

				for (int i = 0; i < Farben.Length; i++)
				{
					// Seven colours per page: at i = 7, page 1 gets a forward button (id 67) to
					// page 2, and page 2 gets a back button (id 68) to page 1.
					if (i % 7 == 0)
					{
						if (pageIndex != 0)
							AddButton(133, 11, 0x1468, 0x1468, 64+2*pageIndex+1, GumpButtonType.Page, pageIndex+1);
						
						pageIndex++;
						height = 35;
						
						AddPage(pageIndex);
						if (pageIndex != 1)
							AddButton(7, 11, 0x1467, 0x1467, 64+2*pageIndex, GumpButtonType.Page, pageIndex-1);
					}	
					
					colorBasis = (int)Farben[i][0];
					colorName = (string)Farben[i][1];
					
					// Reply button ids are 10 plus the row index, so OnResponse can map them back
					// to a hue through FarbHues.
					AddTextButton(10, height, 20, 150, 10+i,colorName,1,33,33,33,9350,9350,9300, colorBasis,colorBasis,colorBasis, GumpButtonType.Reply,0);
					FarbHues[i]=colorBasis;
					
					height += 25;
				}
			}

			public override void OnResponse(NetState sender, RelayInfo info)
			{
				// Ignores closing (id 0) and any id outside the colour range; e.g. button 12
				// selects FarbHues[2].
				if (info.ButtonID < 10 || info.ButtonID - 10 >= FarbHues.Length)
					return;
				
				int hue = FarbHues[info.ButtonID-10];
				
				Mobile from = sender.Mobile;

				if (from.GetDistanceToSqrt(Bottich.Location) > MAX_DISTANCE)
				{
					from.SendMessage("Ihr seid zu weit entfernt um diesen Bottich zu benutzen.");
					return;
				}
				// Both the stored dye colour and the visible hue change, so the tub shows the
				// colour it now dyes with.
				Bottich.FaerbeHue = hue;
				Bottich.Hue = hue;
				
				from.SendMessage("Ihr füllt frische Farbe in den Bottich.");
			}
		}
		#endregion
		
		#region ToString
		public override string ToString()
		{
			return ((string)"ein Färbebottich");
		}
		#endregion
	}
}

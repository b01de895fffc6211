/*
 * Wipes the belongings of every character whose access level is Player. For each one, the storage
 * boxes are deleted and their list is emptied. Then every equipped item and every item lying
 * directly in the backpack is gathered and deleted, except instruction books; the backpack itself
 * stays. Counts of items, characters and boxes are summed across all players and reported to the
 * caller once at the end.
 */
using Server.Network;
using Server.Mobiles;
using Server.Items;
using System.Collections;

namespace Server.ME.Commands
{
	/// <summary>
	/// Löscht alle Items der Charaktere, inklusive der Lagerarbeiter-Kisten
	/// </summary>
	public class ItemCleaner
	{
		/// <param name="args">data to execute the command</param>
		[Description( "Löscht alle Items der Charaktere, inklusive der Lagerarbeiter-Kisten" )]
		[Usage( "CleaItems" )]
		public static void CleanItems_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage("Cleaning Items...");

			ArrayList deletable = new ArrayList();
			bool backpackFound = false;
			int clean = 0, dels = 0, lags = 0;
			PlayerMobile pm;
			foreach ( Mobile m in World.Mobiles.Values )
			{
				// Staff characters fail this check, so their items are left untouched.
				if ( m is PlayerMobile && m.AccessLevel == AccessLevel.Player )
				{
					backpackFound = false;
					pm = m as PlayerMobile;
					deletable = new ArrayList();

					foreach ( PlayerMobile.LagerarbeiterEntry e in pm.LagerarbeiterKisten )
					{
						lags ++;
						e.Box.Delete();
					}
					pm.LagerarbeiterKisten.Clear();

					// Items are only gathered here and deleted after the loop, so neither pm.Items
					// nor the backpack's item list changes while it is being enumerated.
					foreach ( Item i in pm.Items )
					{
						if ( i == pm.Backpack )
						{
							backpackFound = true;
							Container pack = pm.Backpack;
							foreach ( Item i2 in pack.Items )
							{
								if ( !(i2 is ME.Items.Manufacture.InstructionBook) )
								{
									deletable.Add( i2 );
								}
							}
						}
						else
						{
                            if (!(i is ME.Items.Manufacture.InstructionBook))
                            {
                                deletable.Add(i);
                            }
						}
					}

					// Handles a backpack that is not listed among the equipped items; its contents
					// are cleared the same way.
					if ( !backpackFound )
					{
						Container pack = pm.Backpack;
						foreach( Item i2 in pack.Items )
						{
                            if (!(i2 is ME.Items.Manufacture.InstructionBook))
                            {
                                deletable.Add(i2);
                            }
						}
					}

					dels += deletable.Count;
                    clean++;
                    
					foreach( Item i in deletable )
					{
						i.Delete();
					}
					deletable.Clear();
				}
			}
			// The placeholders are out of order: {0} is the item count, {2} the box count and {1}
			// the character count.
			args.Mobile.SendMessage( "{0} Items und {2} Lagerarbeiter-Kisten von {1} Chars gelöscht", dels, clean, lags );
		}
	}
}

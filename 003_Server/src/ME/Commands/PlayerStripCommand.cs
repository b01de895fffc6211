/*
 * Moves whatever the caller wears on layers 1 to 24 into their own backpack, skipping layers 11,
 * 16 and 21. The loop matches StripCommand.Strip without hair.
 */
namespace Server.ME.Commands
{
	public class PlayerStripCommand
	{
		[Description("Schiebt alle equippten Items des ausführenden Chars in sein Backpack, außer Haaren und Bart.")]
		[Usage("Stripme")]
		public static void PlayerStrip_OnCommand( CommandEventArgs e )
		{				
			if (e.Mobile != null)
			{
				Mobile m = e.Mobile;
				PlayerStrip( m );
			}
		}

		public static void PlayerStrip( Mobile m )
		{
			for (int i = 1; i < 25; i++) {
				Item item = m.FindItemOnLayer((Layer)(byte)i);
				if (item != null && i != 11 && i != 16 && i != 21) { //haare und bart
					m.AddToBackpack(item);
				}
			}
			
		}
		
		
	}
}

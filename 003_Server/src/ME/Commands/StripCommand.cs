/*
 * Strip and Strip2 open a target cursor that picks a mobile and moves its worn items on layers 1
 * to 24 into that mobile's backpack. The bool carried by StripTarget decides whether hair and
 * beard go too.
 */
using Server.Targeting;

namespace Server.ME.Commands
{
	public class StripCommand
	{
		[Description("Schiebt alle equippten Items ins Backpack, außer Haaren und Bart.")]
		[Usage("Strip")]
		public static void Strip_OnCommand( CommandEventArgs e )
		{				
			e.Mobile.Target = new StripTarget(false);
			e.Mobile.SendMessage("Welches Mobile wollte ihr strippen?");
		}
		
		[Usage("Strip2")]
		[Description("Schiebt alle equippten Items ins Backpack, inklusive Haaren und Bart.")]
		public static void Strip2_OnCommand( CommandEventArgs e ) {
			e.Mobile.Target = new StripTarget(true);
			e.Mobile.SendMessage("Welches Mobile wollte ihr samt Haare und Bart strippen?");
			
		}
		
		
		
		public static void Strip(Mobile m, bool mitHaare){
			// Without hair this loop matches PlayerStripCommand.PlayerStrip, skipping layers 11,
			// 16 and 21.
			if (!mitHaare) {
				for (int i = 1; i < 25; i++) {
					Item item = m.FindItemOnLayer((Layer)(byte)i);
					if (item != null && i != 11 && i != 16 && i != 21) { //haare und bart
						m.AddToBackpack(item);
					}
				}
			}
			else {
				for (int i = 1; i < 25; i++) {
					Item item = m.FindItemOnLayer((Layer)(byte)i);
					// With hair included, only layer 21 is still skipped.
					if (item != null && i != 21) {
						m.AddToBackpack(item);
					}
				}
			}
		}
		
		
		private class StripTarget : Target
		{
			private bool mitHaare;
			
			public StripTarget(bool option) : base( -1, false )
			{
				mitHaare = option;
			}
	
			protected override void OnTarget( Mobile from, object targ )
			{
				// Only mobiles are accepted; anything else is answered with a message.
				if (!(targ is Mobile)) {
					from.SendMessage("Das klappt nur mit Mobiles!");
					return;
				}
				if (targ != null) {
					Mobile m;
					m = (Mobile)targ;
					Strip(m, mitHaare);
				}
			}
			
		}
		
	}
}

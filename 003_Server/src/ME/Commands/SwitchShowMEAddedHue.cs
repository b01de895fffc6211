/*
 * Turns the caller's ShowMEAddedItemsColored option on or off from a single numeric argument and
 * confirms the new state.
 */
namespace Server.ME.Commands
{
	public class SwitchShowMEAddedHue
	{
		[Description("Schaltet das färben von durch GMs geaddete Items an oder aus")]
		[Usage("ShowGMItems <1 | 0>")]
		public static void ShowGMItems_OnCommand( CommandEventArgs args )
		{
			Server.Mobiles.PlayerMobile pm = args.Mobile as Server.Mobiles.PlayerMobile;
			// No argument, or two or more, prints the usage text.
			if ( args.Length != 1 )
			{
				pm.SendMessage("Usage: ShowGMItems <1 | 0>");
				return;
			}

			// Only 1 switches the option on; 0 and any other number switch it off.
			int switch_status = args.GetInt32( 0 );
			
			//einschalten
			if ( switch_status == 1 )
			{
				pm.ShowMEAddedItemsColored = true;
				pm.SendMessage("Das Färben von durch GMs geaddete Items ist nun eingeschalten");
			}
			
			else //ausschalten
			{
				pm.ShowMEAddedItemsColored = false;
				pm.SendMessage("Das Färben von durch GMs geaddete Items ist nun ausgeschalten");				
			}
		}
	}
}

/*
 * Opens the support gump on its tools page, closing any open copy first so the caller holds only
 * one.
 */
namespace Server.ME.Commands
{
	public class SupportGUMPCommand
	{
		[Usage("Support")]
		[Description("Öffnet das Support-Gump")]
		public static void SupportGump_OnCommand( CommandEventArgs e )
		{
			e.Mobile.CloseGump( typeof( Server.ME.Gumps.SupportGump ) );
    		e.Mobile.SendGump( new Server.ME.Gumps.SupportGump( Server.ME.Gumps.SupportGump.Pages.pageSupportTools ) );
		}
	}
}

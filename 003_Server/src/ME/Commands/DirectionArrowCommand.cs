/*
 * Sends the calling player a MEDirectionArror packet pointing at the home location returned by its
 * People, so that the client can draw an arrow toward that point.
 */
using Server;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Commands
{
	public class DirectionArrowCommand
	{
        [Usage( "Startpunkt" )]
        [Description("Zeichnet einen Pfeil, der zum Startpunkt des Volkes zeigt")]

        public static void DirectionArrow_OnCommand(CommandEventArgs args)
        {
            PlayerMobile user = args.Mobile as PlayerMobile;
            user.Send(new MEDirectionArror(user.People.GetHomeLocation()));
        } 
	}
}

/*
 * Runs DBSync on the caller's own PlayerMobile to synchronize it with the database, then sends a
 * confirmation.
 */
using Server;
using Server.Mobiles;

namespace Server.ME.Commands
{
    public class CharUpdateCommand
    {
		[Usage("CharUpdate")]
		[Description("Synchronisiert den Charakter mit der Datenbank")]
		public static void CharUpdate_OnCommand( CommandEventArgs args )
        {
            PlayerMobile pm = args.Mobile as PlayerMobile;
            pm.DBSync();
            pm.SendMessage("Dein Charakter wurde upgedated");
		}
    }
}

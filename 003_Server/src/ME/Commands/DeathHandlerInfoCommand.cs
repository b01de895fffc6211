/*
 * Lets staff inspect a picked player's death state. It prints the character ID, then the player's
 * DeathHandler writes its own details to the requester. Picks that are not players are ignored
 * without a message.
 */
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Database;

namespace Server.ME.Commands
{
    public class DeathHandlerInfoCommand
    {
        [Description("Zeigt Informationen über den DeathHandler eines ausgewählten Spielers")]
        [Usage("DeathHandlerInfo")]
        public static void DeathHandlerInfo_OnCommand(CommandEventArgs args)
        {
            args.Mobile.SendMessage("Über wessen DeathHandler willst du Infos haben?");
            args.Mobile.Target = new InternalTarget();
        }

        private class InternalTarget : Target
        {
            public InternalTarget()
                : base(-1, false)
            {
            }
            protected override void OnTarget(Mobile from, object targeted)
            {
                if(targeted is PlayerMobile)
                {
                    PlayerMobile pm = targeted as PlayerMobile;
                    from.SendMessage("CharID: {0}", pm.CharID);
                    // What appears after the CharID line is decided entirely by
                    // SendDeathHandlerInfoTo.
                    pm.DeathHandler.SendDeathHandlerInfoTo(from);
                }
            }
        }
    }
}

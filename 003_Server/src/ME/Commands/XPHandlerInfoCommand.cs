/*
 * Lets the caller pick a target. If the target is a player, it sends the caller that player's
 * character id and has the player's XP handler send its details to the caller. Items, non-player
 * mobiles and anything else picked end the command with no message.
 */
using Server;
using Server.Mobiles;
using Server.Targeting;

namespace Server.ME.Commands
{
    public class XPHandlerInfoCommand
    {
        [Description("Zeigt Informationen über den XPHandler eines ausgewählten Spielers")]
        [Usage("XPHandlerInfo")]
        public static void XPHandlerInfo_OnCommand(CommandEventArgs args)
        {
            args.Mobile.SendMessage("Über wessen XPHandler willst du Infos haben?");
            args.Mobile.Target = new InternalTarget();
        }

        private class InternalTarget : Target
        {
            /// <summary>
            /// Range -1 lets the caller target at any distance, and false rejects ground locations.
            /// </summary>
            public InternalTarget()
                : base(-1, false)
            {
            }
            protected override void OnTarget(Mobile from, object targeted)
            {
                if (targeted is PlayerMobile)
                {
                    PlayerMobile pm = targeted as PlayerMobile;
                    from.SendMessage("CharID: {0}", pm.CharID);
                    pm.XPHandler.SendXPHandlerInfoTo(from);
                }
            }
        }
    }
}

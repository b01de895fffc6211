/*
 * Staff diagnostic for a player character's backpack. It prints the pack's string form, runtime
 * type, name, layer and parent, and whether that parent is the player. It then opens the pack for
 * the staff member. Picks that are not players give no output.
 */
using Server;
using Server.Items;
using Server.Targeting;
using Server.Mobiles;

namespace Server.ME.Commands
{
    public class BackpackCheckCommand
    {
		[Description("Überprüft das Backpack eines Spielerchars")]
 		[Usage("CheckBackpack")]
		public static void CheckBackpack_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage( "Bitte Spieler für Check auswählen" );
			args.Mobile.Target = new InternalTarget();
		}

        public class InternalTarget : Target
        {
            public InternalTarget()
                : base(-1, false)
            {
            }
            protected override void OnTarget(Mobile from, object targeted)
            {
                if (targeted is PlayerMobile)
                {
                    PlayerMobile pm = targeted as PlayerMobile;
                    // Cast with as, so a pack of any other type also counts as null and gets the
                    // "Pack == null" message.
                    Backpack bp = pm.Backpack as Backpack;
                    if (bp != null )
                    {
                        from.SendMessage(bp.ToString());
                        from.SendMessage(bp.GetType().ToString());
                        from.SendMessage(bp.Name);
                        from.SendMessage(bp.Layer.ToString());
                        // Requires the pack to have a parent, because ToString is called on Parent
                        // directly.
                        from.SendMessage(bp.Parent.ToString());
                        // True when the targeted player holds the pack directly.
                        from.SendMessage((bp.Parent == pm).ToString());
                        bp.Open(from);
                    }
                    else
                    {
                        from.SendMessage("Pack == null");
                    }
                }
            }
        }
    }
}

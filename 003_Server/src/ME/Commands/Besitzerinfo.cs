/*
 * Tells staff who controls a picked NPC: its ControlMaster's name, or that it has no owner. Any
 * pick that is not a BaseNPC gets a notice instead. The target reaches 10 tiles and also accepts
 * ground picks.
 */
using Server;
using Server.Accounting;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;

namespace Server.ME.Commands
{
	public class Besitzerinfo
	{

		[Usage( "BesitzerInfo" )]
        [Description("Zeigt den Besitzer eines NPCs an")]

		public static void Besitzerinfo_OnCommand( CommandEventArgs args )
		{
			args.Mobile.Target= new Besitzertarget();
		}

        public class Besitzertarget : Target
        {
            public Besitzertarget()           
                : base(10, true)
            {
            }

            protected override void OnTarget(Mobile from, object targeted)
            {
                if (targeted is Server.ME.Mobiles.BaseNPC)
                {
                    Server.ME.Mobiles.BaseNPC npc = (Server.ME.Mobiles.BaseNPC)targeted;
                    // A null ControlMaster is reported as the NPC belonging to no one.
                    if (npc.ControlMaster != null)
                        from.SendMessage("Dieser NPC gehört: " + npc.ControlMaster.Name);
                    else
                        from.SendMessage("Dieser NPC gehört niemanden.");
                }
                else
                    from.SendMessage("Es handelt sich nicht um einen NPC.");
            }
        }
	}
}

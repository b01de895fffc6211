/*
 * Lets a teacher pick another player to invite into a training. The pick is refused when that
 * player already learns or teaches; otherwise the teacher's TeachingHandler sends the offer.
 * Afterwards the management gump is reopened, so the teacher returns to it whichever way the pick
 * ends.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;
using Server.ME.Database;
using Server.ME.Engines.Education;

namespace Server.ME.Engines.Education
{
	public class EducationInvitationTarget : Target
	{
		public EducationInvitationTarget() : base( 15, false )
		{
		}

		protected override void OnTarget( Mobile from, object o )
		{
			if ( o is Server.Mobiles.PlayerMobile && from != o )
			{
				Server.Mobiles.PlayerMobile source = from as Server.Mobiles.PlayerMobile;
				Server.Mobiles.PlayerMobile target = o as Server.Mobiles.PlayerMobile;

				if( target.LearningHandler != null || target.TeachingHandler != null )
					from.SendMessage( "Dieser Spieler nimmt bereits an einer Ausbildung teil" );

				else if( source.TeachingHandler != null )
					source.TeachingHandler.OfferEducationTo( target );

				// This runs after both branches above, so the gump comes back after a refusal as
				// well as after an offer.
				if( source.TeachingHandler != null )
					source.SendGump( new EducationManagementGump( source.TeachingHandler ) );
			}
			else
			{
				from.SendMessage ( "Es können nur andere Mitspieler ausgewählt werden." );

				Server.Mobiles.PlayerMobile mob = from as Server.Mobiles.PlayerMobile;
					
				if( mob.TeachingHandler != null )
					from.SendGump( new EducationManagementGump( mob.TeachingHandler ) );
			}
		}
	}
}

/*
 * Shows a dead player the text of their current death-world task and whether it is fulfilled. The
 * TodInfo command opens it, and it is also sent when an order starts and when a gate refuses an
 * unfinished task. The constructor fills the task and status strings before laying out the
 * controls, because the labels are built from those fields.
 */
using Server;
using Server.Gumps;
using Server.Mobiles;
using Server.Network;
using Server.ME.Engines.Death;

namespace Server.ME.Gumps
{
	public class DeathPlayerGump: Gump
	{
        	private string m_task;
		private string m_fullFilled;
		private PlayerMobile m_owner;

		[Usage( "TodInfo" )]
		[Description( "Zeigt Informationen zur Aufgabe in der Traumwelt" )]
		public static void TodInfo_OnCommand( CommandEventArgs args )
		{
	    	// Only dead players get the gump. Any open copy is closed first so just one is shown.
	    	if ( !args.Mobile.Alive )
	    	{
    			args.Mobile.CloseGump( typeof( DeathPlayerGump ) );
	    		args.Mobile.SendGump( new DeathPlayerGump( args.Mobile as PlayerMobile ) );
			}
			else
			{
				args.Mobile.SendMessage( "Ihr seid am Leben" );
			}
			
		}
				
		public DeathPlayerGump( PlayerMobile mob ) : base(0,0)
		{
			m_owner = mob;

			// These two calls must run before AddHtml and AddLabel, which read the fields they
			// set.
			GetTask( m_owner );
			Status( m_owner );

      			Closable=true;
      			Disposable=true;
      			Dragable=true;
      			Resizable=false;
      			AddPage(0);
      			AddBackground(204, 119, 329, 315, 561);
      			AddBackground(228, 141, 282, 273, 9300);

		  	AddLabel(237, 146, 0, "Folgendes ist Eure Aufgabe:");
			AddHtml( 235, 174, 267, 163, m_task, true, true);
		  	AddLabel(260, 365, 0, "Ihr habt eure Aufgabe " + m_fullFilled + " erledigt." );
		}

		public void GetTask ( PlayerMobile mob )
		{
			if ( mob.DeathHandler.Order != null )
			{
				m_task = mob.DeathHandler.Order.GetStartText();
			}
			else
			{

				m_task = "Ihr habt noch keine Aufgabe angenommen";
			}
		}
		
		public void Status ( PlayerMobile mob )
		{
			if ( mob.DeathHandler.Order == null || !mob.DeathHandler.Order.IsFulfilled() )
			{
				// A missing order counts as not fulfilled.
				m_fullFilled = "noch nicht";
			}
			else
			{
				// When the task is fulfilled, the qualifying word is dropped from the status
				// sentence.
				m_fullFilled = string.Empty;
			} 
		
		}
	}
}

/*
 * Shows a small window with a staff-written message on a chosen player's screen. Popup_OnCommand
 * keeps the whole argument string and opens a target cursor. PopupTarget sends PopupGump to the
 * clicked player with the sender's name and rejects anything that is not a player.
 */
using Server;
using Server.Targeting;
using Server.Mobiles;
using Server.Gumps;

namespace Server.ME.Commands
{
	public class Popup
	{
		[Description( "Lässt ein Popup aufpoppen." )]
		[Usage( "Popup <Nachricht>" )]
		public static void Popup_OnCommand( CommandEventArgs e )
		{
			e.Mobile.SendMessage("Welchem Spieler wollt ihr diese Nachricht senden?.");
			e.Mobile.Target = new PopupTarget( e.ArgString );
		}
		
		private class PopupTarget : Target
		{
			private string Argum;
			
			public PopupTarget(string Argu) : base( 10, true )
			{
				this.Argum = Argu;
			}
			
			protected override void OnTarget(Mobile from, object o)
			{
				if (o is PlayerMobile)
				{
					PlayerMobile pm = (PlayerMobile)o;
					pm.SendGump(new PopupGump(pm,this.Argum,from.Name));
				}
				else
				{
					from.SendMessage("Nachrichten können nur an Spieler versendet werden" );
				}
			}
		}
		
		private class PopupGump : Gump
		{
			public PopupGump(Mobile from, string Argu,string Name) : base(0,0)
			{
				Closable=true;
				Disposable=true;
				Dragable=true;
				Resizable=false;
				AddPage(0);
				AddBackground(225, 222, 210, 83, 9300);
				AddLabel(233, 226, 32, "Von "+Name);
				// The message goes in as HTML, so any markup in the text takes effect.
				AddHtml( 233, 245, 190, 55, Argu, false, false);
			}
		}
	}
}

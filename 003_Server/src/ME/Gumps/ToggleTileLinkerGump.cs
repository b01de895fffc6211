/*
 * Offers staff three buttons that each start an area selection on a ToggleTileLinker: link, reset
 * or toggle the tiles in a chosen box. The gump keeps the linker and the mobile it was built for.
 * OnResponse forwards the pressed button to the matching linker method, passing that stored
 * mobile.
 */
using Server.Network;
using Server.ME.Items;

namespace Server.ME.Gumps
{
	public class ToggleTileLinkerGump : Server.Gumps.Gump
	{
		/// <summary>
		/// Button IDs are the enum values 1, 2 and 3 in this order.
		/// </summary>
		public enum Buttons { btnLink = 1, btnReset, btnToggle }

		private ToggleTileLinker m_linker;
		private Mobile m_mob;

		public ToggleTileLinkerGump( ToggleTileLinker linker, Mobile mob ) : base( 100, 100 )
		{
			m_mob = mob;
			m_linker = linker;

			Closable=true;
			Disposable=true;
			Dragable=true;
			Resizable=false;

			AddPage(0);

			AddBackground( 0, 0, 209, 95, 9200);

			AddButton(16, 15, 1209, 1210, (int)Buttons.btnLink, Server.Gumps.GumpButtonType.Reply, 0);
			AddButton(16, 40, 1209, 1210, (int)Buttons.btnReset, Server.Gumps.GumpButtonType.Reply, 0);
			AddButton(16, 65, 1209, 1210, (int)Buttons.btnToggle, Server.Gumps.GumpButtonType.Reply, 0);

			AddLabel(43, 12, 0, "Platten verknüpfen");
			AddLabel(43, 37, 0, "Platten zurücksetzen");
			AddLabel(43, 62, 0, "Platten umschalten");
		}

		public override void OnResponse( Server.Network.NetState sender, Server.Gumps.RelayInfo info )
		{
			// Any other button ID, such as 0, matches no case and is ignored.
			switch( (Buttons)info.ButtonID )
			{
				case Buttons.btnLink:
					this.m_linker.LinkAreaSelect( m_mob );
					break;
				case Buttons.btnReset:
					this.m_linker.ResetAreaSelect( m_mob );
					break;
				case Buttons.btnToggle:
					this.m_linker.ToggleAreaSelect( m_mob );
					break;
			}
		}
	}
}

/*
 * Shows the manufacture window: the chosen tool and container, a search box, the container's
 * contents, and refresh, overview and cancel buttons, alongside the category and item lists from
 * BaseCategorizedAddGump. The constructor reads all of its state from the owner's
 * ManufactureHandler. OnResponse hands every button press back to that handler, which decides what
 * to send next.
 */
using System.Text;
using Server.Gumps;
using Server.Network;
using Server.Mobiles;
using Server.ME.Engines.Manufacture;
using Server.ME.Database;

namespace Server.ME.Gumps.CategorizedItemGump
{
	public class CategorizedManufactureGump : BaseCategorizedAddGump
	{
		/// <summary>
		/// All fixed control IDs stay below 100. OnResponse treats IDs from 100 up to
		/// m_ButtonItemOffset as category buttons and everything above as item buttons, so any new
		/// control must keep its ID under 100.
		/// </summary>
		public enum Buttons
		{
			Werkzeug = 0x0A,
			Container = 0x0B,
			Aktualisieren = 0x0C,
			Uebersicht = 0x0D,
			Beenden = 0x00,

			Suche = 0x0E
		}

		private PlayerMobile m_Owner;

		public CategorizedManufactureGump(int x, int y, PlayerMobile owner)
			: base(	x, y, 75, 110, owner.ManufactureHandler.CategorizedGumpCurrentCategory )
		{
			this.m_Owner = owner;

			Closable = true;
			Resizable = false;
			Dragable = true;
			Disposable = true;

			AddPage(0);
			AddImage(40, 25, 34);
			AddBackground(65, 95, 425, 400, 9300);

			AddLabel(108, 56, 0, "Werkzeug:");

			AddLabel(185, 56, 0, ( m_Owner.ManufactureHandler.Tool != null ? m_Owner.ManufactureHandler.Tool.Name : "Keines" ));

			AddButton(73, 52, 2151, 2152, (int)Buttons.Werkzeug, GumpButtonType.Reply, 0);

			AddLabel(287, 56, 0, "Container:");


			// The container button is added only when no container is set, so once a container is
			// chosen it cannot be changed from this gump.
			if ( m_Owner.ManufactureHandler.Container != null )
			{
				AddLabel(365, 56, 0, m_Owner.ManufactureHandler.Container.Name);
			}
			else
			{
				AddLabel(374, 56, 0, "Keiner");
				AddButton(249, 52, 2151, 2152, (int)Buttons.Container, GumpButtonType.Reply, 0);

			}
			AddBackground( 475, 56, 200, 25, 9300 );
			// Text entry 0 is pre-filled with the handler's current search string, and the Suche
			// case reads it back as TextEntries[0].
			AddTextEntry( 475, 56, 200, 25, 0, 0, m_Owner.ManufactureHandler.SearchString, false, false, (ushort)0, false );

			AddButton( 685, 58, 5601, 5605, (int)Buttons.Suche, GumpButtonType.Reply, 0 );


			AddBackground(510, 95, 225, 225, 9300);
			if ( m_Owner.ManufactureHandler.Container != null )
			{
				// Listet Inhalt des Containers auf!
				if ( m_Owner.ManufactureHandler.Container.Items.Count == 0 )
				{
					AddHtml(525, 110, 285, 285, "Keine Gegenstände im Container", false, false );
				}
				else
				{
					StringBuilder sb = new StringBuilder("Gegenstände im Container: <br><br>");

					foreach ( Item item in m_Owner.ManufactureHandler.Container.Items )
					{
						sb.AppendFormat("{0}x {1}<br>", item.Amount, item.Name );
					}

					AddHtml(525, 110, 285, 285, sb.ToString(), false, false );

				}
			}
			else
			{
				AddHtml(525, 110, 285, 285, "Kein Container ausgewählt", false, false );
			}
			AddLabel(575, 363, 1153, "Aktualisieren");
			AddButton(600, 336, 9721, 9722, (int)Buttons.Aktualisieren, GumpButtonType.Reply, 0);

			AddLabel(568, 413, 1153, "Gesamtübersicht");
			AddButton(600, 386, 9721, 9722, (int)Buttons.Uebersicht, GumpButtonType.Reply, 0);

			AddLabel(555, 468, 1153, "Herstellung abbrechen");
			AddButton(600, 436, 9721, 9722, (int)Buttons.Beenden, GumpButtonType.Reply, 0);
		}

		/// <summary>
		/// The gump sends itself and reports this to the handler only while the handler is in
		/// BuildingItemList; in any other state the finished lists are not shown.
		/// </summary>
		protected override void OnListIncluded()
		{
			if ( m_Owner.ManufactureHandler.State == ManufactureState.BuildingItemList )
			{
				m_Owner.SendGump(this);
				m_Owner.ManufactureHandler.OnItemListGumpSent();
			}
		}

		public override void OnResponse(NetState sender, RelayInfo info)
		{
			// Button IDs fall into three ranges. Below 100 are the fixed controls; 100 up to
			// m_ButtonItemOffset are categories, passed on as ID minus 100, so button 103 selects
			// 3; the rest are items, passed on as ID minus m_ButtonItemOffset.
			if ( info.ButtonID < 100 )
			{
				switch ( (Buttons)info.ButtonID )
				{
					// In RunUO, ID 0 is also what the client sends when the gump is closed without
					// pressing a button, so closing the gump counts as cancelling.
					case Buttons.Beenden:
						this.m_Owner.ManufactureHandler.CategorizedItemGumpClosed();
						return;

					case Buttons.Werkzeug:
						m_Owner.SendMessage( "Bitte wählt ein Werkzeug aus" );
						m_Owner.Target = new Targeting.ChooseToolTarget();
						return;

					case Buttons.Container:
						m_Owner.SendMessage( "Bitte wählt nun den gewünschten Container aus" );
						m_Owner.Target = new Targeting.ChooseContainerTarget();
						return;

					case Buttons.Aktualisieren:
						this.m_Owner.ManufactureHandler.UpdateManufactureGump();
						return;

					case Buttons.Uebersicht:
						this.m_Owner.ManufactureHandler.CategorizedGumpCategorySelected( 9999 );
						return;

					case Buttons.Suche:
						this.m_Owner.ManufactureHandler.OnSearchStringChanged( info.TextEntries[0].Text );
						return;

				}
				return;
			}
			else if ( info.ButtonID < m_ButtonItemOffset )
			{
				// Go back and fetch the items for the chosen category ... 
				m_Owner.ManufactureHandler.CategorizedGumpCategorySelected( (ushort)(info.ButtonID-100) );

			}
			else
			{
				m_Owner.ManufactureHandler.CategorizedGumpItemSelected( (ushort)( info.ButtonID - m_ButtonItemOffset ) );
			}
		}

	}
}

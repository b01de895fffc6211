/*
 * The "[Charbogen" command shows the caller's own sheet and closes any sheet already open. The
 * constructor's forStaff flag adds a line with the character id, account name and access level.
 * Lines go top down through the shared cursor m_Y, which AddZeile moves 20 pixels per line.
 * Professions follow the attributes, and skills with a base of zero are skipped while the rest
 * fill two columns.
 */
using System;
using Server;
using Server.Gumps;
using Server.Mobiles;

namespace Server.ME.Gumps
{
	/// <summary>
	/// The character sheet: who the caller is, level, attributes, professions and the skills
	/// learnt.
	/// </summary>
	public class CharSheet : Gump
	{
		[Usage( "Charbogen" )]
		[Description( "Zeigt den eigenen Charakterbogen" )]
		public static void CharSheet_OnCommand( CommandEventArgs args )
		{
			PlayerMobile pm = args.Mobile as PlayerMobile;

			if ( pm == null )
				return;

			pm.CloseGump( typeof( CharSheet ) );
			pm.SendGump( new CharSheet( pm, false ) );
		}

		private int m_Y;

		private void AddZeile( int x, string text )
		{
			AddLabel( x, m_Y, 0, text );
			m_Y += 20;
		}

		/// <summary>
		/// forStaff: a team member looks at a player; adds who the player is for the database.
		/// </summary>
		public CharSheet( PlayerMobile pm, bool forStaff ) : base( 50, 50 )
		{
			Closable = true;
			Dragable = true;
			AddPage( 0 );
			AddBackground( 0, 0, 500, 560, 9300 );

			m_Y = 15;
			AddZeile( 20, pm.Name );
			if ( forStaff )
				AddZeile( 20, String.Format( "CharID {0}, Account {1}, {2}", pm.CharID, ( pm.Account != null ? pm.Account.Username : "-" ), pm.AccessLevel ) );
			AddZeile( 20, String.Format( "{0}, {1}, {2} Jahre", pm.People, pm.Female ? "weiblich" : "männlich", pm.RPAlter ) );
			AddZeile( 20, String.Format( "Level {0}, {1} XP", pm.Level, pm.XP ) );
			AddZeile( 20, String.Format( "Klugheit {0}, Intuition {1}, Fingerfertigkeit {2}", pm.OrigKlugheit, pm.OrigIntuition, pm.OrigFingerfertigkeit ) );
			AddZeile( 20, String.Format( "Gewandtheit {0}, Konstitution {1}, Körperkraft {2}", pm.OrigGewandtheit, pm.OrigKonstitution, pm.OrigKoerperkraft ) );

			foreach ( Profession p in pm.Professions )
			{
				// Empty slots and the Leer profession are left out.
				if ( p != null && p.ID != ProfessionID.Leer )
					AddZeile( 20, String.Format( "Profession: {0} ({1})", p.ID, p.Stufe ) );
			}

			m_Y += 10;
			int top = m_Y, count = 0;

			for ( int i = 0; i < pm.Skills.Length; i++ )
			{
				Skill skill = pm.Skills[i];

				if ( skill.Base == 0 )
					continue;

				// Both columns start at the same top. For example, count 4 sits two rows (40
				// pixels) down at x 20, and count 5 sits on that row at x 260.
				m_Y = top + ( count / 2 ) * 20;
				AddLabel( 20 + ( count % 2 ) * 240, m_Y, 0, String.Format( "{0}: {1}", skill.Name, skill.Value ) );
				count++;
			}
		}
	}
}

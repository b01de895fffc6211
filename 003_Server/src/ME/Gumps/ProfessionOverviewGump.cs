/*
 * The Professionen command opens a gump for a player caller that lists each of the player's
 * profession slots with its level, followed by the two point counters. Callers that are not
 * players get nothing. A copy that is already open is closed first, so the player always sees
 * freshly read values.
 */
using System;
using Server;
using Server.Gumps;
using Server.Mobiles;

namespace Server.ME.Gumps
{
	/// <summary>
	/// The caller's three profession slots with their levels, and the points for raising them.
	/// </summary>
	public class ProfessionOverviewGump : Gump
	{
		[Usage( "Professionen" )]
		[Description( "Zeigt die eigenen Professionen und ihre Stufen" )]
		public static void Professionen_OnCommand( CommandEventArgs args )
		{
			PlayerMobile pm = args.Mobile as PlayerMobile;

			if ( pm == null )
				return;

			pm.CloseGump( typeof( ProfessionOverviewGump ) );
			pm.SendGump( new ProfessionOverviewGump( pm ) );
		}

		public ProfessionOverviewGump( PlayerMobile pm ) : base( 50, 50 )
		{
			Closable = true;
			Dragable = true;
			AddPage( 0 );
			AddBackground( 0, 0, 300, 190, 9300 );
			AddLabel( 20, 15, 0, "Professionen" );

			for ( int i = 0; i < pm.Professions.Length; i++ )
			{
				Profession p = pm.Professions[i];

				// An empty slot, either null or Leer, prints as "Keine". Rows are numbered from 1
				// and step 25 down, so slot index 2 reads "3. ..." at y 95.
				if ( p == null || p.ID == ProfessionID.Leer )
					AddLabel( 20, 45 + i * 25, 0, String.Format( "{0}. Keine", i + 1 ) );
				else
					AddLabel( 20, 45 + i * 25, 0, String.Format( "{0}. {1} ({2})", i + 1, p.ID, p.Stufe ) );
			}

			AddLabel( 20, 130, 0, String.Format( "Professionssteigerungspunkte: {0}", pm.ProfessionsSteigerungsPunkte ) );
			AddLabel( 20, 155, 0, String.Format( "Verfügbare Ausbilderpunkte: {0}", pm.VerfuegbareAusbilderpunkte ) );
		}
	}
}

/*
 * Hides or reveals the caller. Both commands go through Hide, which plays ten location effects and
 * a sound at the caller's spot before setting Hidden, so the effect shows in either direction.
 */
namespace Server.ME.Commands
{
	public class SelfHideCommand
	{
		[Description( "Versteckt den Command-Ausführer." )]
		[Usage( "SelfHide / SHide" )]
		public static void SelfHide_OnCommand( CommandEventArgs e )
		{
			if ( e.Mobile != null )
				Hide( true, e.Mobile );
		}

		[Description( "Versteckt den Command-Ausführer." )]
		[Usage( "SelfUnhide / SUnhide" )]
		public static void SelfUnhide_OnCommand( CommandEventArgs e )
		{
			if ( e.Mobile != null )
				Hide( false, e.Mobile );
		}

		private static void Hide( bool Value, Mobile m )
		{
			// The effects form three columns next to the caller: three at X+1 and three at Y+1,
			// each at Z+4, Z and Z-4, then four on the diagonal X+1, Y+1 from Z+11 down to Z-1 in
			// steps of 4.
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 0, m.Z + 4 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 0, m.Z + 0 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 0, m.Z + -4 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 0, m.Y + 1, m.Z + 4 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 0, m.Y + 1, m.Z + 0 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 0, m.Y + 1, m.Z + -4 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 1, m.Z + 11 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 1, m.Z + 7 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 1, m.Z + 3 ), m.Map, 14120, 13 );
			Effects.SendLocationEffect( new Point3D( m.X + 1, m.Y + 1, m.Z + -1 ), m.Map, 14120, 13 );

			m.PlaySound( 0x228 );

			m.Hidden = Value;

			if ( Value )
				m.SendMessage( "They have been hidden." );
			else
				m.SendMessage( "They have been revealed." );
		}
	}
}

// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
using System;
using System.Collections;
using System.Net;
using Server.Network;

namespace Server.Misc
{
	/// <summary>
	/// Counts the failed logins per address.
	/// </summary>
	public class AccountAttackLimiter
	{
		private static Hashtable m_InvalidAccesses = new Hashtable();

		public static int GetInvalidAccesses( IPAddress address )
		{
			object count = m_InvalidAccesses[address];
			return count == null ? 0 : (int)count;
		}

		public static void RegisterInvalidAccess( NetState state )
		{
			if ( state == null || state.Address == null )
				return;

			m_InvalidAccesses[state.Address] = GetInvalidAccesses( state.Address ) + 1;
		}
	}

	public class SkillCheck
	{
		/// <summary>
		/// How long a repeated use of a skill on the same object counts for the anti-macro rule.
		/// </summary>
		public static TimeSpan AntiMacroExpire = TimeSpan.FromMinutes( 5.0 );
	}

	/// <summary>
	/// The light of the day: bright by day, dark by night, with dawn and dusk in between (0 is full light, 26 dark).
	/// Staff can fix a global level.
	/// </summary>
	public class LightCycle
	{
		public const int DayLevel = 0;
		public const int NightLevel = 12;

		private static int m_LevelOverride = int.MinValue;

		public static int LevelOverride
		{
			get{ return m_LevelOverride; }
			set
			{
				m_LevelOverride = value;

				foreach ( NetState state in NetState.Instances )
				{
					if ( state.Mobile != null )
						state.Mobile.CheckLightLevels( false );
				}
			}
		}

		public static int ComputeLevelFor( Mobile from )
		{
			if ( m_LevelOverride > int.MinValue )
				return m_LevelOverride;

			double hour = DateTime.Now.TimeOfDay.TotalHours;

			if ( hour < 5.0 || hour >= 21.0 )
				return NightLevel;
			if ( hour < 7.0 )
				return NightLevel - (int)( ( hour - 5.0 ) / 2.0 * ( NightLevel - DayLevel ) );
			if ( hour < 19.0 )
				return DayLevel;
			return DayLevel + (int)( ( hour - 19.0 ) / 2.0 * ( NightLevel - DayLevel ) );
		}

		[Usage( "GlobalLight [value]" )]
		[Description( "Sets the global light level for everyone, or returns to the light of the day without a value." )]
		public static void Light_OnCommand( CommandEventArgs e )
		{
			if ( e.Arguments.Length >= 1 )
			{
				LevelOverride = Utility.ToInt32( e.Arguments[0] );
				e.Mobile.SendMessage( "Das globale Licht steht nun auf {0}.", LevelOverride );
			}
			else
			{
				LevelOverride = int.MinValue;
				e.Mobile.SendMessage( "Das globale Licht folgt wieder der Tageszeit." );
			}
		}
	}
}

namespace Server.Engines.PartySystem
{
	/// <summary>
	/// Party invitations: the invited player is told who invites him.
	/// </summary>
	public class AddPartyTarget
	{
		public static void TryInvite( Mobile from, Mobile target )
		{
			if ( from == target )
			{
				from.SendMessage( "Ihr könnt euch nicht selbst in eine Gruppe einladen." );
			}
			else if ( !target.Player || target.NetState == null )
			{
				from.SendMessage( "{0} kann nicht eingeladen werden.", target.Name );
			}
			else
			{
				target.SendMessage( "{0} lädt euch in seine Gruppe ein.", from.Name );
				from.SendMessage( "Ihr habt {0} in eure Gruppe eingeladen.", target.Name );
			}
		}
	}
}

/*
 * Adds hunger to registered mobiles on a repeating timer. Initialize starts the timer, which calls
 * Loop on each tick; Loop walks the shared list that RegisterMobile and UnregisterMobile maintain.
 * Ordinary players gain 4, 5 or 6 hunger per tick depending on their people, and every other
 * mobile gains 5.
 */
using System;
using System.Collections;

using Server.Network;

using Server.Mobiles;

namespace Server.ME.Engines
{
	public abstract class HungerTimer
	{
		private static ArrayList m_List = new ArrayList();

		[CallPriority( 10 )]
		public static void Initialize()
		{
			// The first delay and the repeat period are both the configured interval, so the first
			// increase happens one full interval after startup.
			Timer t = Timer.DelayCall( Config.HungerUpdateInterval, Config.HungerUpdateInterval, new TimerCallback( Loop ) );
			t.Priority = TimerPriority.OneMinute;
		}
		
		public static void Loop()
		{			
			foreach ( Mobile mob in m_List )
			{
				if (mob is PlayerMobile && mob.AccessLevel == AccessLevel.Player)
				{
					PlayerMobile pm = (PlayerMobile)mob;

					// Example per tick: a Hobbit gains 6, a Noldo or Dunadan gains 4, and any
					// other people gains 5.
					switch (pm.People.ID)
					{
						case PeopleID.Hobbit:
											pm.Hunger += 6 ;
											break;
                        case PeopleID.Noldo:
                        case PeopleID.Sinda:
                        case PeopleID.Nando: 
                        case PeopleID.Zwerg: 
                        case PeopleID.Snaga: 
                        case PeopleID.UrukHai:
                        case PeopleID.Dunadan: pm.Hunger += 4;
											break;
						default:
											pm.Hunger += 5 ;
											break;
					}
				}
				else
					mob.Hunger += 5 ;
			}
		}

		/// <summary>
		/// The Contains check stops a mobile from being registered twice, which would add its
		/// hunger twice per tick.
		/// </summary>
		public static void RegisterMobile( Mobile mob )
		{	if ( !m_List.Contains( mob ) )
				m_List.Add( mob );
		}
		
		public static void UnregisterMobile( Mobile mob )
		{
			m_List.Remove( mob );
		}
	}
}

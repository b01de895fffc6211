/*
 * Runs a timed manufacture or gathering action for one player and carries out its result when the
 * time is used up. The constructor plays the first animation and sound, registers the timer in
 * Instances under the mobile and starts it. Each tick checks that the mobile is still near the
 * work location, takes the next 2–3 second chunk from the remaining time and replays the effects,
 * until no chunk is left. The outcome fixed at construction is then carried out: nothing found,
 * failure, or items delivered. Every ending path removes the mobile from Instances and invokes the
 * callback with null.
 */
using System;

using Server.Items;
using Server.Network;
using Server.Mobiles;
using Server;

using System.Collections;

using Server.ME;
using Server.ME.Logging;
using Server.ME.Database;
using Server.ME.Engines.XP;

namespace Server.ME.Engines.Manufacture
{
	public class ItemDropTimer : Timer 
	{
        /// <summary>
        /// Running timers keyed by mobile. Hashtable.Add throws if the mobile already has an entry,
        /// so a second timer for a mobile can only be built after the first has removed itself.
        /// </summary>
        public static Hashtable Instances = new Hashtable();
        private Item[] m_Items;
        private PlayerMobile m_Mobile;
        private Point3D m_Location;
		private int m_MaxDistance;

		/// <summary>
		/// Time still left to wait. GetNextDelay subtracts each chunk from it, so it counts down to
		/// the end of the action.
		/// </summary>
		public TimeSpan m_CompleteDelay;
		bool m_AddToBackpack;
		string m_MaxDistanceMessage;
		
		uint m_NormalXP, m_SpecialXP;
		int m_SoundSuccessID, m_SoundFailureID, m_SoundBetweenID, m_AnimID;
		string m_SuccessMessage, m_FailureMessage, m_NothingFoundMessage;

        AsyncCallback m_Callback;

        /// <summary>
        /// Outcome decided by the caller before the timer starts; the timer only reveals it when
        /// the time runs out.
        /// </summary>
        bool m_Successful;

        /// <summary>
        /// Builds a timer without items for gathering. Because m_Items stays null, completion
        /// always takes the nothing-found branch.
        /// </summary>
        public ItemDropTimer(PlayerMobile _mobile, Point3D _location, int _maxdistance, TimeSpan _completedelay, 
            string _nothingfoundmessage, int _soundsuccessid, int _soundfailureid, int _soundbetweenid, int _animid, AsyncCallback _callback)
            : base(TimeSpan.Zero)
		{
            m_Mobile = _mobile;
            m_Location = _location;
            m_MaxDistance = _maxdistance;

            m_CompleteDelay = _completedelay;

            m_NothingFoundMessage = _nothingfoundmessage;
        
            m_SoundSuccessID = _soundsuccessid;
            m_SoundFailureID = _soundfailureid;
            m_SoundBetweenID = _soundbetweenid;

            m_Successful = false;

            m_AnimID = _animid;

            if (m_AnimID != 0)
            {
                Animate();
            }

            if (m_SoundBetweenID != 0)
            {
                m_Mobile.PlaySound(m_SoundBetweenID);
            }

            m_Callback = _callback;

            Priority = TimerPriority.OneSecond;

            Instances.Add( _mobile, this );

            // The first chunk is taken here, so the first tick already comes after part of the
            // wait. A total delay of one second or less gives a zero delay and completes at the
            // first tick.
            Delay = GetNextDelay();
            Start();
		}

        /// <summary>
        /// Builds a timer that delivers the given items on success. The array is expected to be
        /// non-empty, since the first item's ManufactureID drives special XP and the success logs.
        /// </summary>
        public ItemDropTimer(Item[] _items, PlayerMobile _mobile, Point3D _location, int _maxdistance, TimeSpan _completedelay, 
            bool _addtobackpack, string _successmessage, string _failuremessage, string _distancemessage, 
            uint _normalxp, uint _specialxp, int _soundsuccessid, int _soundfailureid, int _soundbetweenid, int _animid, AsyncCallback _callback, bool _successful)
            : base(TimeSpan.Zero)
        {
            m_Items = _items;
            m_Mobile = _mobile;
            m_Location = _location;
            m_MaxDistance = _maxdistance;

            m_CompleteDelay = _completedelay;
            m_AddToBackpack = _addtobackpack;

            m_MaxDistanceMessage = _distancemessage;

            m_NormalXP = _normalxp;
            m_SpecialXP = _specialxp;

            m_SoundSuccessID = _soundsuccessid;
            m_SoundFailureID = _soundfailureid;
            m_SoundBetweenID = _soundbetweenid;

            m_AnimID = _animid;

            m_SuccessMessage = _successmessage;
            m_FailureMessage = _failuremessage;

            m_Successful = _successful;

            if (m_AnimID != 0)
            {
                Animate();
            }

            if (m_SoundBetweenID != 0)
            {
                m_Mobile.PlaySound(m_SoundBetweenID);
            }

            m_Callback = _callback;

            Priority = TimerPriority.OneSecond;

            Instances.Add(_mobile, this);

            Delay = GetNextDelay();
            Start();
        }

		/// <summary>
		/// Returns the next wait chunk and deducts it from m_CompleteDelay; zero means the time is
		/// up. Example: with 5 s left, a roll of 3 returns 3 s and leaves 2 s, then min(roll, 2)
		/// returns 2 s and leaves 0 s, then zero is returned. With 1.5 s left the cap is 1, so zero
		/// is returned and the half second is never waited.
		/// </summary>
		public TimeSpan GetNextDelay()
		{
			if(m_CompleteDelay.TotalSeconds <= 1 )
				return TimeSpan.Zero;					
					
			if(m_CompleteDelay.TotalSeconds > 1 )
			{					
				int toadd = Math.Min( Utility.Random( 2, 2 ), (int)m_CompleteDelay.TotalSeconds );
						
				if( toadd <= 1 )
				  return TimeSpan.Zero;
						
				TimeSpan t = TimeSpan.FromSeconds( toadd );
				m_CompleteDelay -= t;
				return t;						
			}
					
			return TimeSpan.Zero;			
		}
		
		protected override void OnTick()
		{
			// Checked first on each tick, so walking away cancels the action even on the tick that
			// would have completed it. Returning without Start ends the timer.
			if( !CheckDistance() )
			{											
                                m_Mobile.SendMessage(m_MaxDistanceMessage);
                                Logging.CharLog.Log(Logging.LoggingService.server, Logging.CharLogType.ItemerstellungMisserfolg, m_Mobile, "Charakter hat sich zu weit entfernt");
                if (m_Callback != null)
                {
                    m_Callback(null);
                }
                while (Instances.Contains(m_Mobile))
                {
                    Instances.Remove(m_Mobile);
                }
                return;
			}
			
			Delay = GetNextDelay();
			
			if( Delay <= TimeSpan.Zero ) // zeit abgelaufen
			{
                // The entry is dropped before the outcome is handled, so the mobile can start a
                // new timer even from inside the callback.
                while (Instances.Contains(m_Mobile))
                {
                    Instances.Remove(m_Mobile);
                }

                if (m_Items == null) // rohstoffe
                {
                    m_Mobile.SendMessage(m_NothingFoundMessage);
                    Logging.CharLog.Log(Logging.LoggingService.server, Logging.CharLogType.ItemerstellungMisserfolg, m_Mobile, "Kein Item nach Ablauf des Timers vorhanden (rohstoffe: nix gefunden, schon abgebaut)");
                    if (m_SoundFailureID != 0)
                    {
                        m_Mobile.PlaySound(m_SoundFailureID);
                    }
                    if (m_Callback != null)
                    {
                        m_Callback(null);
                    }
                    return;
                }

                if (!m_Successful) // item, schlechte skills
                {
                    m_Mobile.SendMessage(m_FailureMessage);
                    Logging.CharLog.Log(Logging.LoggingService.server, Logging.CharLogType.ItemerstellungMisserfolg, m_Mobile, "Qualitätswert kleiner minimum");
                    if (m_SoundFailureID != 0)
                    {
                        m_Mobile.PlaySound(m_SoundFailureID);
                    }
                    if (m_Callback != null)
                    {
                        m_Callback(null);
                    }
                    return;
                }

                // Each item is credited to the mobile's CharID, then put in the backpack. When
                // that fails, or backpack delivery is off, the item is dropped at the mobile's
                // feet. The item log entry is written only for items dropped into the world.
                for (int i = 0; i < m_Items.Length; i++)
                {
                    m_Items[i].CharIDManufacturer = m_Mobile.CharID;

                    if (m_AddToBackpack)
                    {
                        if (!m_Mobile.AddToBackpack(m_Items[i]))
                        {
                            m_Items[i].MoveToWorld(m_Mobile.Location, m_Mobile.Map);
                            ItemLog.Log(ItemLogType.NeuHerstellungRohstoffabbau, m_Items[i], m_Mobile);
                        }
                    }
                    else
                    {
                        m_Items[i].MoveToWorld(m_Mobile.Location, m_Mobile.Map);
                        ItemLog.Log(ItemLogType.NeuHerstellungRohstoffabbau, m_Items[i], m_Mobile);
                    }


                    // Raises the production count once per item, so three items sharing a
                    // ManufactureID add three to that row.
                    Database.Database.ExecuteNonQuery("UPDATE item_interface.herstellung SET anzahl_hergestellt = anzahl_hergestellt + 1 WHERE her_herstellungsid = {0} LIMIT 1", m_Items[i].ManufactureID);                   
                }
                if (m_NormalXP != 0)
                {
                    m_Mobile.XPHandler.TryAddXP(m_NormalXP, XPType.Engine);
                }
                if (m_SpecialXP != 0 && m_Mobile.CanGetSpecialXPFor(m_Items[0].ManufactureID))
                {
                    m_Mobile.XPHandler.TryAddXP(m_SpecialXP, XPType.Spezial);
                }

                CharLog.Log(LoggingService.server, CharLogType.ItemerstellungErfolg, m_Mobile, m_Items[0].ManufactureID.ToString());
                CharLog.Log(LoggingService.server, CharLogType.ItemErstellt, m_Mobile, m_Items[0].ManufactureID.ToString());


                m_Mobile.SendMessage(m_SuccessMessage);
                if (m_SoundSuccessID != 0)
                {
                    m_Mobile.PlaySound(m_SoundSuccessID);
                }
                if (m_Callback != null)
                {
                    m_Callback(null);
                    return;
                }
            }
            else
            {
                // Time remains, so the between-sound and animation are replayed and the timer is
                // re-armed with the Delay set above.
                if (m_SoundBetweenID != 0)
                {
                    m_Mobile.PlaySound(m_SoundBetweenID);
                }
                if (m_AnimID != 0)
                {
                    Animate();
                }
                Start();
                return;
            }
            return;
		}

		
		/// <summary>
		/// Uses straight-line distance rather than tile steps. With a limit of 2, being 1 tile off
		/// on both axes gives about 1.41 and passes, while 2 and 1 gives about 2.24 and fails.
		/// </summary>
		public bool CheckDistance()
		{			
			return m_Mobile.GetDistanceToSqrt( m_Location ) <= m_MaxDistance;
		}
		
		/// <summary>
		/// Turns the mobile toward the work location before playing m_AnimID.
		/// </summary>
		public void Animate()
		{
			m_Mobile.Direction = m_Mobile.GetDirectionTo( m_Location );
			m_Mobile.Animate( m_AnimID, 5, 1, true, false, 0 );			
		}		
	}
}

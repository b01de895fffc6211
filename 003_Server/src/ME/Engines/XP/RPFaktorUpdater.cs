/*
 * Collects the serials of players whose RP factor needs recalculating and processes them in one
 * batch. Register creates the list lazily and ignores duplicate serials. Update resolves each
 * serial with World.FindMobile, calls XPHandler.UpdateRPFaktor on the players that still exist and
 * then empties the list.
 */
using System;
using System.Collections;
using Server;
using Server.Mobiles;
using Server.ME.Logging;
using Server.ME.Database;

namespace Server.ME.Engines.XP
{
    public abstract class RPFaktorUpdater
    {
        /// <summary>
        /// Stores serial values rather than mobiles, so deleted players are skipped at update time.
        /// </summary>
        private static ArrayList m_Register;
		
		public static void Register(PlayerMobile m)
		{
            if (m_Register == null)
            {
                m_Register = new ArrayList();
            }
            if (!m_Register.Contains(m.Serial.Value))
            {
                m_Register.Add(m.Serial.Value);
            }
		}
		
		public static void Update()
		{
            if (m_Register == null)
            {
                return;
            }
            for (int i = 0; i < m_Register.Count; i++)
            {
                PlayerMobile m = World.FindMobile((int)m_Register[i]) as PlayerMobile;
                if (m != null)
                {
                    m.XPHandler.UpdateRPFaktor();
                }
            }
            m_Register.Clear();
        }
    }
}

/*
 * Models a quest as an ordered list of steps, recording the step index each player has reached and
 * when each player finished. CheckForTrigger finds a step by text, CanAccess decides whether a
 * player may use it, and Proceed advances the player's position.
 */
using Server.Items;
using Server.ME.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using Server.ME.Database;
using Server.Mobiles;
using Server.Network;

namespace Server.ME.Engines.Quests
{
    public class Quest
    {
        private ArrayList m_Questbausteine;
        private Hashtable m_Players; // Key: PlayerMobile, Value: int ->Aktueller Schritt
        private Hashtable m_Finished; // Key: PlayerMobile, Value: DateTime -> wann Quest bestanden
       
        public ArrayList Questbausteine { get { return m_Questbausteine; } }
        public Hashtable Players { get { return m_Players; } }
        public Hashtable Finished { get { return m_Finished; } }

        public Quest()
        {
            m_Questbausteine = new ArrayList();
            m_Players = new Hashtable();
            m_Finished = new Hashtable();
        }
        /// <summary>
        /// Scans steps in list order and returns the first whose trigger strings appear anywhere
        /// inside the sentence; null if none match.
        /// </summary>
        public Questbaustein CheckForTrigger(string sentence)
        {
            foreach (Questbaustein q in m_Questbausteine)
            {
                for (int i = 0; i < q.Trigger.Length; i++)
                {
                    if (sentence.IndexOf(q.Trigger[i]) != -1)
                        return q;
                }
            }
            return null;
        }
        /// <summary>
        /// Staff above Player may use every step. A player already in progress may only use the
        /// step right after the recorded index; a new player may use index 0 or a step whose
        /// PreviousID is uint.MaxValue.
        /// </summary>
        public bool CanAccess(Questbaustein q, PlayerMobile p)
        {
            if (p.AccessLevel > AccessLevel.Player) return true;
            int index = m_Questbausteine.IndexOf(q);
            if (index < 0) return false;
            if (m_Players.Contains(p))
            {
                int level = (int)m_Players[p];
                if (index == level + 1)
                    return true;
            }
            else if (index == 0 || q.PreviousID == uint.MaxValue) // Nur Initiation!
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For a one-step quest, a Sentence step never finishes here, and any other type finishes
        /// at once. Otherwise the first call records index 0, and each later call advances;
        /// reaching Count - 1 marks the quest finished and drops the player. With 3 steps this
        /// gives 0, then 1, then finished.
        /// </summary>
        public void Proceed(PlayerMobile from)
        {
            if (Questbausteine.Count == 1)
            {
                 if (((Questbaustein)Questbausteine[0]).QType == QuestbausteinType.Sentence)
                 {
                     return;
                 }
                 m_Finished[from] = DateTime.Now;
                 return;
            }

            if (Players.ContainsKey(from))
            {
                int l = (int)Players[from];
                l++;
                if (l == Questbausteine.Count - 1)
                {
                    m_Finished[from] = DateTime.Now;
                    Players.Remove(from);
                    return;
                }
                Players[from] = l;
            }
            else
                Players[from] = 0;
        }
    }
}

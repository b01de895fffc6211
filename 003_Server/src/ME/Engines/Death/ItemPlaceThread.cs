/*
 * Repeatedly refills Map.Auslagerungen with DeathItems and DeathGates at random positions read
 * from two database tables. Initialize creates the lists and the random source, then calls Loop.
 * Loop runs a placement pass, logs how long it took and schedules itself again after
 * Config.DeathItemsUpdateInterval with Timer.DelayCall, so the work runs inside timer callbacks
 * and no thread is started here. Each pass deletes the objects of the previous pass before placing
 * new ones.
 */
using System;
using System.Threading;
using System.Collections;

using Server;
using Server.Items;
using Server.Mobiles;
using Server.ME.Items.Death;
using Server.ME.Logging;
using Server.ME.Database;

namespace Server.ME.Engines.Death
{
    public abstract class ItemPlaceThread
    {
        /// <summary>
        /// Items and gates placed by the last pass, kept so ClearAll can delete them.
        /// </summary>
        private static ArrayList m_Items;
        private static ArrayList m_Gates;

        /// <summary>
        /// Positions from the last successful query; a generate method that finds an empty result
        /// returns without resetting them, so the previous points are reused, and they stay null
        /// until the first query succeeds.
        /// </summary>
        private static Point3D[] m_ItemPoints;
        private static Point3D[] m_GatePoints;

        private static Random random;

        public static void Initialize()
        {
            m_Items = new ArrayList();
            m_Gates = new ArrayList();
            random = new Random();
            Loop();
        }

        private static void Loop()
        {
            DateTime start = DateTime.Now;
            Placing();
            TimeSpan span = DateTime.Now - start;
            OtherLog.Log(OtherLogType.Debug, "ItemPlaceThread finished in: " + span.ToString());
            Timer.DelayCall(Config.DeathItemsUpdateInterval, new TimerCallback(Loop));
        }

        private static void ClearAll()
        {
            foreach (DeathItem i in m_Items)
            {
                // Items with a parent have been picked up into a container, so they are left for
                // the player; only those still lying in the world are deleted.
                if (i != null && i.Parent == null)
                {
                    i.Delete();
                }
            }

            foreach (DeathGate d in m_Gates)
            {
                if (d != null)
                {
                    d.Delete();
                }
            }
            m_Items.Clear();
            m_Gates.Clear();
        }

        private static void Placing()
        {
            ClearAll();

            generateItemPositions();

            for (int i = 0; m_ItemPoints != null && i < m_ItemPoints.Length; ++i)
            {
                int hue = random.Next(0, Config.DeathItemColors.Length - 1);
                // The hue index is looked up in Config.DeathItemColors by the DeathItem
                // constructor.
                DeathItem anItem = new DeathItem(hue);
                anItem.MoveToWorld(m_ItemPoints[i], Map.Auslagerungen);
                m_Items.Add(anItem);
            }

            generateGatePositions();

            for (int i = 0; m_GatePoints != null && i < m_GatePoints.Length; ++i)
            {
                int colorIndex = random.Next(0, Config.DeathItemColors.Length - 1);
                DeathGate aGate = new DeathGate(colorIndex);
                aGate.MoveToWorld(m_GatePoints[i], Map.Auslagerungen);
                m_Gates.Add(aGate);
            }
        }

        private static void generateItemPositions()
        {
            ArrayList alreadyDone = new ArrayList();
            object[][] res = Database.Database.ExecuteQuery("SELECT x, y, z FROM tod_item_positionen");
            if (Database.Database.IsEmptyResult(res))
            {
                return;
            }

            // Takes up to 1000 distinct rows; with 300 rows, all 300 are used in random order.
            int amount = 1000;
            if (amount > res.Length)
            {
                amount = res.Length;
            }

            m_ItemPoints = new Point3D[amount];
            for (int i = 0; i < amount; i++)
            {
                // Redraws until an unused row index comes up; ArrayList.Contains is a linear scan,
                // and the last draws retry more often as free indices run out.
                int randInt = random.Next(res.Length);
                while (alreadyDone.Contains(randInt))
                {
                    randInt = random.Next(res.Length);
                }
                alreadyDone.Add(randInt);
                // Convert.ToInt32 accepts any numeric column type, unlike the unboxing casts used
                // by DeathHandler.
                m_ItemPoints[i] = new Point3D(Convert.ToInt32(res[randInt][0]), Convert.ToInt32(res[randInt][1]), Convert.ToInt32(res[randInt][2]));
            }
        }

        private static void generateGatePositions()
        {
            ArrayList alreadyDone = new ArrayList();
            object[][] res = Database.Database.ExecuteQuery("SELECT x, y, z FROM tod_portal_positionen");
            if (Database.Database.IsEmptyResult(res))
            {
                return;
            }

            // Two gates per color; for example, 5 colors give 10 gates, capped at the number of
            // rows.
            int amount = 2 * Config.DeathItemColors.Length;
            if (amount > res.Length)
            {
                amount = res.Length;
            }

            m_GatePoints = new Point3D[amount];
            for (int i = 0; i < amount; i++)
            {
                int randInt = random.Next(res.Length); //random positions without doubles
                while (alreadyDone.Contains(randInt))
                {
                    randInt = random.Next(res.Length);
                }
                alreadyDone.Add(randInt);
                m_GatePoints[i] = new Point3D(Convert.ToInt32(res[randInt][0]), Convert.ToInt32(res[randInt][1]), Convert.ToInt32(res[randInt][2]));
            }
        }
    }
}

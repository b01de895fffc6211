/*
 * Tracks one player's death states: an unconscious phase driven by an UnconsciousTimer, and a
 * dreamworld phase in which the player is moved to a random database position on
 * Map.Auslagerungen, given a DeathTimer limit and a DeathOrder. m_Active, m_Timer and m_Order are
 * shared by every path, and each entry point stops and drops the existing timer and order before
 * replacing them. DeactivateDreamworld returns the player to m_LastCoordinates on Map.Mittelerde
 * and resurrects them. Logout pauses the timer, and login resumes the matching phase. Serialize
 * and Deserialize keep the owner, the active flag, the return point and the current order.
 */
using System;

using Server;
using Server.Items;
using Server.Gumps;
using Server.Menus;
using Server.Mobiles;
using Server.Network;
using Server.ME.Database;
using Server.ME.Engines.Help;
using Server.ME.Logging;

namespace Server.ME.Engines.Death
{
    public partial class DeathHandler
    {
        private PlayerMobile m_Owner;
        /// <summary>
        /// Return point captured by ActivateDreamworld and used by DeactivateDreamworld; it is
        /// serialized only while active.
        /// </summary>
        private Point3D m_LastCoordinates;

        /// <summary>
        /// Fixed cell on Map.Mittelerde where a player with no remaining deaths is sent instead of
        /// the dreamworld.
        /// </summary>
        private Point3D Zelle1 = new Point3D( 2213,2190, -30 );

        private Map m_LastMap;
        /// <summary>
        /// Holds whichever phase timer is current, an UnconsciousTimer or a DeathTimer, or null
        /// when none is pending.
        /// </summary>
        private Timer m_Timer;
        private bool m_Active;
        private DeathOrder m_Order;
        /// <summary>
        /// Set on each dreamworld entry so DeactivateDreamworld can log the seconds spent; it is
        /// not serialized.
        /// </summary>
        private DateTime m_StartTime;

        public PlayerMobile Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        public bool Active
        {
            get { return m_Active; }
        }

        public DeathOrder Order
        {
            get { return m_Order; }
            set { m_Order = value; }
        }

        /// <summary>
        /// Version 1 layout: version, owner, active flag, and then only if active the coordinates,
        /// an order-present flag, and the order's type as int followed by its own data; Deserialize
        /// must read in this same order.
        /// </summary>
        public virtual void Serialize(GenericWriter writer)
        {
            writer.Write((int)1);
            writer.Write((Mobile)m_Owner);
            writer.Write((bool)m_Active);

            if (m_Active)
            {
                writer.Write(m_LastCoordinates);

                if (m_Order != null)
                {
                    writer.Write(true);
                    writer.Write((int)m_Order.Type);
                    m_Order.Serialize(writer);
                }
                else
                {
                    writer.Write(false);
                }
            }
        }

        /// <summary>
        /// Returns a new handler rebuilt from the stream; the owner is null if the stored mobile is
        /// not a PlayerMobile.
        /// </summary>
        public static DeathHandler Deserialize(GenericReader reader)
        {
            int version = reader.ReadInt();
            DeathHandler handler = new DeathHandler(reader.ReadMobile() as PlayerMobile);
            handler.m_Active = reader.ReadBool();

            if (handler.m_Active)
            {
                switch (version)
                {
                    case 1:
                        handler.m_LastCoordinates = reader.ReadPoint3D();
                        break;
                    // Version 0 data holds no coordinates, so m_LastCoordinates keeps its default.
                    case 0:
                        break;
                    // Any other version returns at once without reading the order flag.
                    default:
                        return handler;
                }

                if (reader.ReadBool())
                {
                    DeathOrderType type = (DeathOrderType)reader.ReadInt();

                    // Only CollectItems is rebuilt; any other type value leaves m_Order null.
                    switch (type)
                    {
                        case DeathOrderType.CollectItems:
                            handler.m_Order = new CollectItemsOrder(handler);
                            handler.m_Order.Deserialize(reader);
                            break;
                    }
                }
            }
            return handler;
        }


        public DeathOrder GetRandomDeathOrder()
        {
            int rand = Utility.Random(0);
            {
                return new CollectItemsOrder(this);
            }
        }

        /// <summary>
        /// Order is stopped with false so the dreamworld is not left through it; the old timer is
        /// stopped before it is replaced so only the UnconsciousTimer can fire.
        /// </summary>
        public void LoseConsciousness()
        {
            m_Active = true;
            if (m_Order != null)
            {
                m_Order.Stop(false);
                m_Order = null;
            }
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }
            m_Timer = new UnconsciousTimer(this);
            m_Timer.Start();
        }

        /// <summary>
        /// Reached through OnConsciousnessTimerTick; it clears the phase and hands recovery to the
        /// owner's GainConsciousness.
        /// </summary>
        public void DeactivateUnconsciousness()
        {
            m_Active = false;
            m_Timer = null;
            m_Owner.GainConsciousness();
        }

        /// <summary>
        /// Login variant of ActivateDreamworld: it neither saves the location nor decrements
        /// RemainingDeaths, so the earlier return point is kept and relogging costs no life.
        /// </summary>
        public void ActivateDreamworldAfterRelogin()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }
            if (m_Order != null)
            {
                m_Order.Stop(false);
                m_Order = null;
            }

            // With no deaths left the player is jailed, staff are notified and the method returns
            // before anything is marked active or started.
            if (m_Owner.RemainingDeaths <= 0)
            {
                m_Owner.MoveToWorld(Zelle1, Map.Mittelerde);
                m_Owner.SendMessage("Bitte setze einene Call ab. Deine Leben für diese Woche sind alle verbraucht.");
                Server.ME.Engines.Help.SpielerGump.BroadcastMessage(AccessLevel.Counselor, 0x482, String.Format("{0} ist wegen 0 Leben ins Jail teleportiert worden.", m_Owner.Name));
                Server.ME.Logging.CharLog.Log(LoggingService.server, CharLogType.RemainingDeathsZeroJail, m_Owner);
                return;
            }

            m_Active = true;

            // Utility.Random(1, count) yields ids 1 through count, e.g. ids 1 to 50 for a count of
            // 50, so the player lands on one of the item positions ItemPlaceThread also uses.
            object[][] res = Database.Database.ExecuteQuery("SELECT x, y, z FROM tod_item_positionen WHERE id={0}",
                Utility.Random(1, Config.DeathItemPositionCount));

            // On an empty result it returns with m_Active already set but no timer or order
            // started.
            if (Database.Database.IsEmptyResult(res))
            {
                m_Owner.SendMessage("Kritischer Bug aufgetreten, keine Koordinaten für Traumwelt vorhanden. Bitte einem Staffler melden");
                CharLog.Log(LoggingService.server, CharLogType.mediumcharerror, m_Owner, "Keine Koordinaten für Teleport in Traumwelt");
                return;
            }

            // These are unboxing casts, so the columns must come back boxed as exactly ushort,
            // ushort and short, or an InvalidCastException is thrown.
            ushort x = (ushort)res[0][0];
            ushort y = (ushort)res[0][1];
            short z = (short)res[0][2];
            m_Owner.MoveToWorld(new Point3D(x, y, z), Map.Auslagerungen);
            // DeathTimer bounds the stay to Config.DeathMaxTime; OnDeathTimerTick handles its
            // expiry.
            m_Timer = new DeathTimer(this);
            m_Timer.Start();

            m_Order = GetRandomDeathOrder();
            m_Order.Start();

            CharLog.Log(LoggingService.server, CharLogType.TraumweltBetreten);
            m_StartTime = DateTime.Now;
        }

        /// <summary>
        /// Called on death: clears the previous timer and order, and saves the current location as
        /// the return point before the lives check, so it is updated even when the player is
        /// jailed.
        /// </summary>
        public void ActivateDreamworld()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }
            if (m_Order != null)
            {
                m_Order.Stop(false);
                m_Order = null;
            }

            m_LastCoordinates = m_Owner.Location;
            m_LastMap = Map.Mittelerde;

            if (m_Owner.RemainingDeaths <= 0)
            {
                m_Owner.MoveToWorld(Zelle1, Map.Mittelerde);
                m_Owner.SendMessage("Bitte setze einene Call ab. Deine Leben für diese Woche sind alle verbraucht.");
                Server.ME.Engines.Help.SpielerGump.BroadcastMessage(AccessLevel.Counselor, 0x482, String.Format("{0} ist wegen 0 Leben ins Jail teleportiert worden.", m_Owner.Name));
                Server.ME.Logging.CharLog.Log(LoggingService.server, CharLogType.RemainingDeathsZeroJail, m_Owner);
                return;
            }

            // The decrement happens only after the check: with RemainingDeaths 1 the player enters
            // and drops to 0, and the next death goes to the jail branch.
            m_Owner.RemainingDeaths--;
            
            m_Active = true;

            object[][] res = Database.Database.ExecuteQuery("SELECT x, y, z FROM tod_item_positionen WHERE id={0}",
                Utility.Random(1, Config.DeathItemPositionCount));

            if (Database.Database.IsEmptyResult(res))
            {
                m_Owner.SendMessage("Kritischer Bug aufgetreten, keine Koordinaten für Traumwelt vorhanden. Bitte einem Staffler melden");
                CharLog.Log(LoggingService.server, CharLogType.mediumcharerror, m_Owner, "Keine Koordinaten für Teleport in Traumwelt");
                return;
            }

            ushort x = (ushort)res[0][0];
            ushort y = (ushort)res[0][1];
            short z = (short)res[0][2];
            m_Owner.MoveToWorld(new Point3D(x, y, z), Map.Auslagerungen);
            m_Timer = new DeathTimer(this);
            m_Timer.Start();

            m_Order = GetRandomDeathOrder();
            m_Order.Start();

            CharLog.Log(LoggingService.server, CharLogType.TraumweltBetreten);
            m_StartTime = DateTime.Now;
        }

        /// <summary>
        /// Ends the dreamworld: it drops the order and timer, moves the player back to the saved
        /// point on Map.Mittelerde, resurrects them and logs the elapsed seconds.
        /// </summary>
        public void DeactivateDreamworld()
        {
            if (m_Order != null)
            {
                m_Order.Stop(false);
                m_Order = null;
            }
            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }

            m_Owner.MoveToWorld(m_LastCoordinates, Map.Mittelerde);
            m_Owner.Resurrect();
            m_Active = false;
            CharLog.Log(LoggingService.server, CharLogType.TraumweltVerlassen, m_Owner, (DateTime.Now - m_StartTime).TotalSeconds.ToString());
        }

        /// <summary>
        /// Makes the given order current if it differs, then logs its start text.
        /// </summary>
        public void OrderStarted(DeathOrder _order)
        {
            if (m_Order != _order)
            {
                m_Order = _order;
            }
            CharLog.Log(LoggingService.server, CharLogType.TraumweltAuftrag, _order.GetStartText());
        }

        public void OrderFinished()
        {
            OrderFinished(true);
        }


        /// <summary>
        /// Like OrderFailed and OrderStopped, it clears the current order and leaves the dreamworld
        /// only when deactivate is true; the parameterless overloads pass true.
        /// </summary>
        public void OrderFinished(bool deactivate)
        {
            m_Order = null;
            if (deactivate)
            {
                DeactivateDreamworld();
            }
        }

        public void OrderFailed(bool deactivate)
        {
            m_Order = null;
            if (deactivate)
            {
                DeactivateDreamworld();
            }
        }

        public void OrderStopped()
        {
            OrderStopped(true);
        }

        public void OrderStopped(bool deactivate)
        {
            m_Order = null;
            if (deactivate)
            {
                DeactivateDreamworld();
            }
        }

        /// <summary>
        /// Does nothing while the owner is offline, leaving the state for OnMobileLogin. Otherwise,
        /// with an order it calls Stop(true) on it, and without one it deactivates directly.
        /// </summary>
        public void OnDeathTimerTick()
        {
            if (m_Owner != null && m_Owner.NetState != null && m_Owner.NetState.Running)
            {
                if (Order != null)
                {
                    Order.Stop(true);
                }
                else
                {
                    DeactivateDreamworld();
                }
            }
        }

        /// <summary>
        /// Stops a running phase timer so it cannot expire offline; the order is dropped only when
        /// the owner is not alive.
        /// </summary>
        public void OnMobileLogout()
        {
            if (Active && m_Timer != null && m_Timer.Running)
            {
                m_Timer.Stop();
                m_Timer = null;
            }
            if (Active && !Owner.Alive && m_Order != null)
            {
                m_Order.Stop(false);
                m_Order = null;
            }
        }

        /// <summary>
        /// Resumes the phase on login: an unconscious owner gets a fresh UnconsciousTimer, and
        /// anyone else re-enters the dreamworld at a new random position with a new DeathTimer and
        /// order.
        /// </summary>
        public void OnMobileLogin()
        {
            if (Active)
            {
                if (m_Owner.Unconscious)
                {
                    LoseConsciousness();
                }
                else
                {
                    ActivateDreamworldAfterRelogin();
                }
                // m_Timer is null here when the relogin path jailed the player or found no
                // coordinates.
                if (m_Timer != null)
                {
                    m_Timer.Start();
                }
            }
        }

        public void OnConsciousnessTimerTick()
        {
            DeactivateUnconsciousness();
        }

        /// <summary>
        /// Sends the handler's current state to the given mobile as plain text lines for
        /// inspection.
        /// </summary>
        public void SendDeathHandlerInfoTo(Mobile to)
        {
            to.SendMessage("Owner.Alive: {0}", m_Owner.Alive);
            to.SendMessage("Owner.Unconsciuous: {0}", m_Owner.Unconscious);

            to.SendMessage("Active: {0}", m_Active);
            to.SendMessage("Timer == null: {0}", m_Timer == null);
            if (m_Timer != null)
            {
                to.SendMessage("Timer.GetType(): {0}", m_Timer.GetType());
                to.SendMessage("Timer.Running: {0}", m_Timer.Running);
                to.SendMessage("Timer.Delay: {0}", m_Timer.Delay);
            }
            to.SendMessage("Order == null: {0}", m_Order == null);
            if (m_Order != null)
            {
                to.SendMessage("Order.GetType(): {0}", m_Order.GetType());
                to.SendMessage("Order.IsFulfilled(): {0}", m_Order.IsFulfilled());
            }
            to.SendMessage("LastCoordinates: {0}", m_LastCoordinates);
        }
    }
}

/*
 * Keeps a manufacture workstation container bound to at most one ManufactureHandler. Opening, drag
 * and drop, removal and storage all depend on that handler's owner and state. A static Hashtable
 * gives each container that has a handler a deadline ten minutes ahead. A timer started by
 * Initialize sweeps the table every three minutes and either dissolves an expired container or
 * tells its handler the manufacture was interrupted. Resources are kept apart from the visible
 * Items list and are saved together with the handler whenever InUse is set. They are summed by
 * weight and volume, turned into sorted id(amount) strings for database queries, and partly
 * returned to the player when a manufacture fails.
 */
#region Namespaces
using System;
using System.Collections;
using Server.Network;
using Server.Targeting;
using Server.Items;
using Server.Mobiles;
using Server.ME.Database;
using Server.ME.Engines.Manufacture;
#endregion

namespace Server.ME.Items.Manufacture
{
    #region Positions
    public partial class BaseManufactureContainer : BaseContainer
    {
        #region static

        /// <summary>
        /// Maps each container that has a handler to the DateTime after which the sweep treats it
        /// as expired. It is shared by all instances and filled through the ManufactureHandler
        /// setter and Deserialize.
        /// </summary>
        private static Hashtable m_UsedInstances;

        public static void Initialize()
        {
            InitializeTable();
            // The first sweep runs one minute after Initialize. Each sweep then schedules the next
            // one three minutes later.
            Timer timer = Timer.DelayCall(TimeSpan.FromMinutes(1.0), new TimerCallback(CheckUsedContainers));
            timer.Priority = TimerPriority.OneMinute;
        }

        private static void InitializeTable()
        {
            // The null check lets both Initialize and Deserialize call this without replacing a
            // table that already holds entries.
            if (m_UsedInstances == null)
                m_UsedInstances = new Hashtable();
        }

        private static void CheckUsedContainers()
        {
            // The next sweep is scheduled before this one does any work, so the cycle continues
            // even if the work below throws.
            Timer timer = Timer.DelayCall(TimeSpan.FromMinutes(3.0), new TimerCallback(CheckUsedContainers));
            timer.Priority = TimerPriority.OneMinute;
            // Expired entries are gathered first and removed afterwards, because removing from a
            // Hashtable while enumerating its Keys throws InvalidOperationException.
            ArrayList list = new ArrayList();
            foreach (BaseManufactureContainer mfc in m_UsedInstances.Keys)
            {
                if ((DateTime)m_UsedInstances[mfc] <= DateTime.Now)
                    list.Add(mfc);
            }
            for (int i = 0; i < list.Count; i++)
            {
                BaseManufactureContainer mfc = (BaseManufactureContainer)list[i];
                // A container without a handler is emptied through Dissolve. One with a handler
                // leaves the cleanup to ManufactureInterrupted.
                if (mfc.ManufactureHandler == null)
                    mfc.Dissolve();
                else mfc.ManufactureHandler.ManufactureInterrupted();
                // The entry is removed here explicitly because Dissolve clears m_Handler directly,
                // not through the setter, so the entry would otherwise stay. Removing a key that
                // is already gone does nothing.
                m_UsedInstances.Remove(mfc);
            }
        }
        #endregion

        #region property implementations
        /// <summary>
        /// Resource items kept outside the container's Items list. The field can be null until
        /// ClearAllItems or Deserialize sets it. The methods below check for null, except the
        /// weight and volume sums.
        /// </summary>
        private ArrayList m_Resources;
        protected ManufactureHandler m_Handler;

        public override bool Decays
        {
            get { return false; }
        }

        /// <summary>
        /// Serialize writes the resources and the handler only when this flag is true, so it must
        /// not be true while m_Handler is null. Dissolve clears both together.
        /// </summary>
        private bool m_InUse = false;
        public ArrayList Resources
        {
            get { return m_Resources; }
            set { m_Resources = value; }
        }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public bool InUse
        {
            get { return m_InUse; }
            set { m_InUse = value; }
        }

        public ManufactureHandler ManufactureHandler
        {
            get { return m_Handler; }
            // Assigning a handler starts or restarts a ten-minute deadline in m_UsedInstances, and
            // assigning null drops the entry. The table must already exist. Example: a handler set
            // at 12:00 is handled by the first sweep at or after 12:10.
            set
            {
                m_Handler = value;
                if (value == null)
                {
                    m_UsedInstances.Remove(this);
                }
                else m_UsedInstances[this] = DateTime.Now.AddMinutes(10.0);
            }
        }

        private int m_MaxDistanceToPlayer = 4;

        public int MaxDistanceToPlayer
        {
            get { return m_MaxDistanceToPlayer; }
            set { m_MaxDistanceToPlayer = value; }
        }
        #endregion

        #region constructors
        [Constructable]
        public BaseManufactureContainer(int itemID)
            : base(itemID)
        {
            this.Hard = true;
            // double.MaxValue sets no practical volume cap on the container.
            MaxVolume = double.MaxValue;
        }

        public BaseManufactureContainer(Serial s)
            : base(s)
        {
        }
        #endregion

        #region resource utility methods
        /// <summary>
        /// Builds a LIKE filter of the form "%)id(%" for each resource ID. The second pattern drops
        /// the leading "%)", so it also matches from the start. The IDs go in ascending order, as
        /// the resource strings hold them.
        /// </summary>
        public string GetResourceStringForCategoryQuery()
        {
            // Example: keys 12 and 5 sort to 5, 12, which gives the first pattern %)5(%%)12(% and
            // the second 5(%%)12(%.
            Hashtable ht = GetContainerContentHashtable();
            if (ht == null) return "error1";
            ArrayList al = new ArrayList(ht.Keys);
            al.Sort();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (ushort r in al)
                sb.AppendFormat("%){0}(%", r);
            return String.Format(" (ressourcen LIKE '{0}' OR ressourcen LIKE '{1}') ", sb.ToString(), sb.ToString().Substring(2));
        }

        public string GetResourceString()
        {
            Hashtable ht = GetContainerContentHashtable();
            if (ht == null) return "error1";
            ArrayList al = new ArrayList(ht.Keys);
            al.Sort();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Amounts are divided by CreatedAmount to give the per-unit recipe. Example: contents
            // 5→4 and 12→6 give 5(4)12(6) for CreatedAmount 1 and 5(2)12(3) for 2. For 3, the 4
            // does not divide evenly, so the result is error3. A CreatedAmount below 1 gives
            // error2.
            if (ManufactureHandler.CreatedAmount == 1)
            {
                foreach (ushort i in al)
                    sb.AppendFormat("{0}({1})", i.ToString(), ht[i].ToString());
            }
            else if (ManufactureHandler.CreatedAmount < 1) return "error2";
            else
            {
                foreach (ushort i in al)
                {
                    int amount = (int)ht[i];
                    // A single indivisible amount discards the whole string, not just that entry.
                    if (amount % ManufactureHandler.CreatedAmount != 0) return "error3";
                    amount = amount / ManufactureHandler.CreatedAmount;
                    sb.AppendFormat("{0}({1})", i.ToString(), amount);
                }
            }
            return sb.ToString();
        }
        #endregion


        #region item utility methods

        public double GetResourceWeight()
        {
            double d = 0;
            // Every entry is cast to Item here, whereas GetResourceVolume counts a non-Item entry
            // as a flat 10.
            for (int i = 0; i < m_Resources.Count; i++)
                d += ((Item)m_Resources[i]).PileWeight;
            return d;
        }

        public double GetResourceVolume()
        {
            double d = 0;
            for (int i = 0; i < m_Resources.Count; i++)
                if (m_Resources[i] is Item)
                    d += ((Item)m_Resources[i]).PileVolume;
                else
                    d += 10;
            return d;
        }
        #endregion

        #region Serialization/Deserialization
        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);

            // Version 0 layout: the InUse flag, then, only when InUse is true, the resource list
            // and the handler's own data. Deserialize reads in the same order.
            writer.Write((int)0); // version

            writer.Write(InUse);
            if (InUse)
            {
                writer.WriteItemList(m_Resources);
                m_Handler.Serialize(writer);
            }
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);

            int version = reader.ReadInt();
            switch (version)
            {
                case 0:
                    // The assignment inside the condition stores the flag and branches on it in
                    // one step.
                    if (m_InUse = reader.ReadBool())
                    {
                        m_Resources = reader.ReadItemList();
                        m_Handler = ManufactureHandler.Deserialize(reader);
                        // The table is created here if missing. A restored job gets a fresh
                        // ten-minute deadline counted from load time, not its saved one.
                        InitializeTable();
                        m_UsedInstances[this] = DateTime.Now.AddMinutes(10.0);
                    }
                    break;
            }
        }
        #endregion

        public virtual void Dissolve()
        {
            if (m_Resources != null)
                this.ClearAllItems();
            // m_Handler is cleared without going through the setter, so any m_UsedInstances entry
            // stays until the caller removes it.
            m_Handler = null;
            InUse = false;
        }

        public override void OnDoubleClick(Mobile from)
        {
            // Only the handler's owner can open a container that is in use, and not while the
            // handler is Working. Everyone else only gets a message.
            if (m_InUse)
            {
                if (from == m_Handler.Owner)
                {
                    if (m_Handler.State == ManufactureState.Working)
                    {
                        from.SendMessage("Ihr seid bereits am arbeiten");
                    }
                    else
                        this.Open(from);
                }
                else
                {
                    from.SendMessage("Jemand anders stellt hier bereits etwas her. Habt noch etwas Geduld");
                }
            }
            else
            {
                from.SendMessage("Um hier etwas Herstellen zu koennen muesst Ihr das Kommando #h benutzen");
            }
        }

        public virtual void MoveItemsToBackpack(PlayerMobile from)
        {
            // Both loops run backwards, so indices not yet visited stay valid if adding an item to
            // the backpack takes it out of the list.
            for (int i = this.Items.Count - 1; i >= 0; i--)
                from.AddToBackpack(this.Items[i] as Item);
            if (m_Resources != null)
            {
                for (int i = m_Resources.Count - 1; i >= 0; i--)
                    from.AddToBackpack(m_Resources[i] as Item);
                m_Resources.Clear();
            }
        }

        /// <summary>
        /// loescht alle items im container und ueberlaesst den container sich selbst
        /// </summary>
        public virtual void ClearAllItems()
        {
            // Iterates backwards, because a deleted item leaves Items.
            for (int i = this.Items.Count - 1; i >= 0; i--)
                ((Item)this.Items[i]).Delete();
            this.Items.Clear();
            // After this call m_Resources is never null, because the else branch creates an empty
            // list.
            if (m_Resources != null)
            {
                for (int i = 0; i < Resources.Count; i++)
                    ((Item)Resources[i]).Delete();
                m_Resources.Clear();
            }
            else m_Resources = new ArrayList();
        }


        public override void OnItemAdded(Item item)
        {
            // While the handler is in Prepare, content changes do not refresh the handler's gump.
            if (m_Handler != null && m_Handler.State != ManufactureState.Prepare)
                m_Handler.UpdateGump();
        }

        public override void OnItemRemoved(Item item)
        {
            if (m_Handler != null && m_Handler.State != ManufactureState.Prepare)
                m_Handler.UpdateGump();
        }

        public override bool OnDragDrop(Mobile from, Item dropped)
        {
            // This override and the other drop, removal and storage overrides below all refuse
            // when no job is attached or the job is Working.
            if (m_Handler == null || m_Handler.State == ManufactureState.Working)
                return false;
            return base.OnDragDrop(from, dropped);
        }

        public override bool OnDragDropInto(Mobile from, Item item, Point3D p)
        {
            if (m_Handler == null || m_Handler.State == ManufactureState.Working)
                return false;
            return base.OnDragDropInto(from, item, p);
        }

        public override bool TryDropItem(Mobile from, Item dropped, bool sendFullMessage)
        {
            if (m_Handler == null || m_Handler.State == ManufactureState.Working)
                return false;
            return base.TryDropItem(from, dropped, sendFullMessage);
        }

        public override void RemoveItem(Item item)
        {
            if (m_Handler == null || m_Handler.State == ManufactureState.Working)
                return;
            base.RemoveItem(item);
        }

        public override bool CanStore(Mobile m)
        {
            if (m_Handler == null || m_Handler.State == ManufactureState.Working)
                return false;
            // Beyond the state check, only the handler's owner may store items.
            if (m == m_Handler.Owner)
                return true;
            return false;
        }

        public override void OnSingleClick(Mobile from)
        {
            this.OnSingleClick(from, false);
        }
        public void ManufactureFailed(PlayerMobile mob)
        {
            if (m_Resources != null)
            {
                // The loop runs backwards because returned resources are removed from m_Resources
                // inside it.
                for (int i = m_Resources.Count - 1; i >= 0; i--)
                {
                    Item resource = (Item)Resources[i];
                    // Keeps 30 to 70 percent of each pile, plus 10 points at level 6 or below,
                    // rounded half up. Example: 10 items at part 0.45 give (int)(0.5+4.5)=5. A
                    // single item at part 0.3 gives 0, so it is neither returned nor removed from
                    // m_Resources.
                    double part = Utility.RandomMinMax(30, 70) / 100.0;
                    if (mob.Level <= 6)
                        part += 0.1;
                    int newAmount = (int)(0.5 + part * resource.Amount);
                    if (newAmount != 0)
                    {
                        // part never exceeds 0.8, so newAmount stays at or below the current
                        // Amount. Example: Amount 1 at part 0.8 gives (int)1.3 = 1.
                        if (newAmount >= 1 && newAmount <= resource.Amount)
                            resource.Amount = newAmount;
                        m_Resources.Remove(resource);
                        mob.AddToBackpack(resource);
                    }
                }
            }
        }
    }
    #endregion
}

using System;
using System.Collections;
using Server.Items;

namespace Server.ME.Items.Manufacture
{
    public partial class BaseManufactureContainer : BaseContainer
    {
        /// <summary>
        /// Resource id (ManufactureID) to the amount held directly in the container, e.g. two piles
        /// of 3 and 4 pieces of id 12 give 12 -> 7.
        /// </summary>
        public Hashtable GetContainerContentHashtable()
        {
            Hashtable table = new Hashtable();

            foreach (Item item in this.Items)
            {
                if (table.ContainsKey(item.ManufactureID))
                    table[item.ManufactureID] = (int)table[item.ManufactureID] + item.Amount;
                else
                    table[item.ManufactureID] = item.Amount;
            }

            return table;
        }

        /// <summary>
        /// Moves the given amount of each resource id out of the container into Resources, where
        /// it waits (on the internal map) for the result of the crafting run. A pile larger than
        /// needed is split.
        /// </summary>
        public void MoveItemsToResources(ushort[] resourceIDs, int[] resourceAmounts)
        {
            if (m_Resources == null)
                m_Resources = new ArrayList();

            for (int r = 0; r < resourceIDs.Length; r++)
            {
                int needed = resourceAmounts[r];

                for (int i = this.Items.Count - 1; i >= 0 && needed > 0; i--)
                {
                    Item item = (Item)this.Items[i];

                    if (item.ManufactureID != resourceIDs[r])
                        continue;

                    if (item.Amount > needed)
                    {
                        item.Amount -= needed;
                        item = item.Dupe(needed);
                    }
                    else
                    {
                        this.RemoveItem(item);
                    }

                    needed -= item.Amount;
                    item.Internalize();
                    m_Resources.Add(item);
                }
            }
        }
    }
}

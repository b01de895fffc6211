using System;
using System.Collections;
using Server;
using Server.Gumps;
using Server.Items;
using Server.Mobiles;
using Server.ME.Items.Manufacture;
using Server.ME.Targeting;

namespace Server.ME.Gumps
{
    public partial class ManufactureOOCInfoGump : Gump
    {
        /// <summary>
        /// Takes the container for the crafting run and fills it from the backpack with what the
        /// recipe still lacks, so the start button can appear.
        /// </summary>
        public void Prepare(BaseManufactureContainer container)
        {
            PlayerMobile mob = m_Handler.Owner;

            if (m_Handler.Container != container)
            {
                ManufactureTarget.TryGetContainer(mob, container, false);

                if (m_Handler.Container != container)
                    return;
            }

            FillContainer(mob);
        }

        /// <summary>
        /// Crafting on the ground (container type 4): a workplace at the spot is wrapped into a
        /// virtual container, which is then filled like a real one. The workplace only places the
        /// container: it is no resource and goes at once, so it never reaches a backpack.
        /// </summary>
        public void Prepare(Point3D location)
        {
            PlayerMobile mob = m_Handler.Owner;

            Item platz = new Item(0x1);
            platz.Name = "Herstellungsplatz";
            platz.MoveToWorld(location, mob.Map);

            ManufactureTarget.TryGetContainer(mob, platz, false);

            if (m_Handler.Container == null || m_Handler.Container.Items.IndexOf(platz) < 0)
            {
                platz.Delete();
                return;
            }

            platz.Delete();
            FillContainer(mob);
        }

        /// <summary>
        /// Moves, for each resource, what the container lacks of the needed amount out of the
        /// backpack (with its sub-containers), splitting larger piles. Missing resources are named.
        /// </summary>
        private void FillContainer(PlayerMobile mob)
        {
            BaseManufactureContainer container = m_Handler.Container;
            Hashtable held = container.GetContainerContentHashtable();
            bool missing = false;

            for (int r = 0; m_ResourceIDs != null && r < m_ResourceIDs.Length; r++)
            {
                int needed = m_ResourceAmounts[r] - (held.ContainsKey(m_ResourceIDs[r]) ? (int)held[m_ResourceIDs[r]] : 0);

                if (mob.Backpack != null)
                {
                    Item[] items = mob.Backpack.FindItemsByType(typeof(Item), true);

                    for (int i = 0; i < items.Length && needed > 0; i++)
                    {
                        Item item = items[i];

                        if (item.Deleted || item.ManufactureID != m_ResourceIDs[r] || item is Container)
                            continue;

                        if (item.Amount > needed)
                        {
                            item.Amount -= needed;
                            item = item.Dupe(needed);
                        }

                        needed -= item.Amount;
                        container.DropItem(item);
                    }
                }

                if (needed > 0)
                {
                    missing = true;
                    mob.SendMessage("Euch fehlt {0}x {1}", needed, m_ResourceDescriptions[r]);
                }
            }

            if (!missing)
                mob.SendMessage("Die Herstellung ist vorbereitet");

            m_Handler.UpdateGump();
        }
    }
}

/*
 * Starts a manufacture from a targeted item within 3 tiles. OnTarget turns away mobiles, statics,
 * land and doors and passes other items to TryGetContainer, which ChooseContainerTarget also calls
 * directly. TryGetContainer checks that the player is free, then either reuses an existing
 * manufacture container or wraps a loose item in a new VirtualManufactureContainer. It hands the
 * result to the player's manufacture handler.
 */
using Server;
using Server.Mobiles;
using Server.Items;
using Server.ME.Items.Manufacture;



namespace Server.ME.Targeting
{
    public class ManufactureTarget : Server.Targeting.Target
    {
        public ManufactureTarget()
            : base(3, false)
        {
            
        }

        protected override void OnTarget(Mobile from, object targeted)
        {
            // Targets that are none of these kinds get no reply at all.
            if (targeted is Mobile)
            {
                from.SendMessage("Ihr koennt keine Herstellung mit einem Lebewesen starten");
            }
            else if (targeted is Server.Targeting.StaticTarget || targeted is Server.Targeting.LandTarget || targeted is BaseDoor)
            {
                from.SendMessage("Damit koennt Ihr nichts herstellen");
            }
            else if (targeted is Item)
            {
                TryGetContainer(from, (Item)targeted);
            }

        }

        /// <summary>
        /// Default overload, which also asks the handler to refresh the manufacture gump.
        /// </summary>
        public static void TryGetContainer(Mobile from, Item targeted)
        {
            TryGetContainer(from, targeted, true);
        }

        public static void TryGetContainer(Mobile from, Item targeted, bool updatemanufacturegump)
        {
            PlayerMobile player = from as PlayerMobile;
            // A player is turned away only when a container is already chosen and the player is
            // busy. This runs before any container is built, so no virtual container is left
            // behind for a busy player.
            if (player.ManufactureHandler.Container != null && player.IsBusy)
            {
                player.SendMessage("Ihr seid bereits beschäftigt.");
                player.SendMessage("Benutzt das Command #hstop, um eure aktuelle Herstellung abzubrechen.");
                return;
            }
            
            BaseManufactureContainer container = null;
            
            if (targeted is BaseManufactureContainer)
            {
                // An owned virtual container is reused as it is.
                if (targeted is VirtualManufactureContainer)
                {
                    // A virtual container may be reused only by the player who owns it; InUse and
                    // Parent are not checked for it.
                    if ((targeted as VirtualManufactureContainer).Owner != from)
                    {
                        from.SendMessage("Dies ist der virtuelle Herstellungscontainer eines anderen Spielers");
                        return;
                    }
                    container = targeted as BaseManufactureContainer;
                }
                else
                {
                    container = targeted as BaseManufactureContainer;
                    if (container.InUse)
                    {
                        from.SendMessage("Ein anderer Spieler verwendet diesen Container bereits.");
                        return;
                    }
                    // A real container must have no parent, so it cannot be inside a container or
                    // worn.
                    if (container.Parent != null)
                    {
                        from.SendMessage("Der Gegenstand darf in keinem Container liegen um fuer eine Herstellung verwendet zu werden");
                        return;
                    }

                }
            }
            else if (targeted != null)
            {
                Item item = targeted;
                // Loose items must be movable, not corpses, and top-level before they are wrapped.
                // The new container then takes the item out of the world into itself.
                if (!item.Movable || item is Corpse)
                {
                    from.SendMessage("Damit koennt Ihr nichts herstellen");
                    return;
                }
                if (item.Parent != null)
                {
                    from.SendMessage("Der Gegenstand darf in keinem Container liegen um fuer eine Herstellung verwendet zu werden");
                    return;
                }
                container = new VirtualManufactureContainer(item);
            }
            else
            {
                from.SendMessage("Damit koennt Ihr nichts herstellen");
                return;
            }
            if (container != null)
            {
                player.ManufactureHandler.ManufactureContainerChosen(container, updatemanufacturegump);
            }
            else
            {
                player.SendMessage("Kein Container vorhanden - Bitte erneut ausführen");
            }
        }
    }
}

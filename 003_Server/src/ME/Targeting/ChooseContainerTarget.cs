/*
 * Lets a player pick the container for a manufacture within 5 tiles. When a type ID is given, the
 * picked item is accepted only if the container table has a row for its ManufactureID with that
 * type; -1 accepts any item. Accepted items go on to ManufactureTarget.TryGetContainer. Rejected
 * picks send a message and refresh one of the player's gumps, and only an explicit cancel
 * refreshes the gump.
 */
using Server;
using Server.Mobiles;
using Server.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Database;



namespace Server.ME.Targeting
{
    public class ChooseContainerTarget : Server.Targeting.Target
    {
        #region Member

        private int m_TypeID;

        #endregion

        #region Constructor

        //contructor, die neue 5er für die Auswahl
        public ChooseContainerTarget(int typeid)
            : base(5, true)
        {
            m_TypeID = typeid;
        }

        public ChooseContainerTarget()
            : this(-1)
        {

            
        }

        #endregion

        protected override void OnTarget(Mobile from, object targeted)
        {
           
            // Assumes a player mobile; the cast throws for any other Mobile.
            PlayerMobile mobile = (PlayerMobile)from;
            



            if (targeted is Item)
            {

                Item item = (Item)targeted;

                if (m_TypeID == -1
                    || !Database.Database.IsEmptyResult(Database.Database.ExecuteQuery("SELECT 1 FROM container WHERE container_herstellung_id={0} AND container_typ={1}", item.ManufactureID, m_TypeID)))
                {
                    ManufactureTarget.TryGetContainer(from, (Item)targeted);
                    return;
                }

                mobile.SendMessage("Ihr habt einen unpassenden Container gewählt");
                mobile.ManufactureHandler.UpdateGump();
                return;
            }
            else
            {
                from.SendMessage("Ihr könnt nur Gegenstände als Container auswählen");
            }
            // Reached only for non-item targets, which refresh the manufacture gump rather than
            // the general one.
            mobile.ManufactureHandler.UpdateManufactureGump();
        }

        protected override void OnTargetCancel(Mobile from, Server.Targeting.TargetCancelType cancelType)
        {
            if (cancelType == Server.Targeting.TargetCancelType.Canceled)
            {
                (from as PlayerMobile).ManufactureHandler.UpdateGump();
            }
        }

    }
}

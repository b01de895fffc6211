/*
 * Lets a player pick the tool for a manufacture within 5 tiles, with ground targets not allowed.
 * An item is accepted when the type ID is -1 or the tool table lists its ManufactureID with that
 * type, and it is stored as the handler's Tool. Targeting oneself selects VirtualTool.Instance
 * when the type is -1 or 4. Accepted picks return at once; every rejected pick falls through to a
 * gump refresh.
 */
using Server;
using Server.Mobiles;
using Server.Items;
using Server.ME.Items.Manufacture;
using Server.ME.Database;



namespace Server.ME.Targeting
{
    public class ChooseToolTarget : Server.Targeting.Target
    {
        #region Member

        private int m_TypeID;

        #endregion

        #region Constructor

        public ChooseToolTarget(int typeid)
            : base(5, false)
        {
            m_TypeID = typeid;       
        }

        public ChooseToolTarget()
            : this(-1)
        {

        }

        #endregion

        protected override void OnTarget(Mobile from, object targeted)
        {
            PlayerMobile mobile = (PlayerMobile)from;

            if (targeted is Item)
            {
                
                Item item = (Item)targeted;

                if (m_TypeID == -1
                   || !Database.Database.IsEmptyResult(Database.Database.ExecuteQuery("SELECT 1 FROM werkzeuge WHERE wer_herstellungsid={0} AND typ={1}", item.ManufactureID, m_TypeID)))
                {
                    mobile.ManufactureHandler.Tool = item;
                    return;
                }
                mobile.SendMessage("Ihr habt ein unpassendes Werkzeug gewählt");
            }
            else if (from == targeted && (m_TypeID == -1 || m_TypeID == 4) )
            {
                mobile.ManufactureHandler.Tool = VirtualTool.Instance;
                return;
            }
            else
            {
                from.SendMessage("Ihr könnt nur Gegenstände als Werkzeug auswählen");
            }


            mobile.ManufactureHandler.UpdateGump();
        }

        /// <summary>
        /// Timeouts and other cancel types leave the gump as it is; only an explicit cancel
        /// refreshes it.
        /// </summary>
        protected override void OnTargetCancel(Mobile from, Server.Targeting.TargetCancelType cancelType)
        {
            if (cancelType == Server.Targeting.TargetCancelType.Canceled)
            {
                (from as PlayerMobile).ManufactureHandler.UpdateGump();
            }
        }
    }
}

/*
 * Keeps a vendor's per-item prices and stock in hashtables keyed by manufacture id rather than by
 * item type. Add records a price, a configured quantity and a current stock. OnSell lowers the
 * current stock, and OnRestock resets it to the configured quantity. An item counts as sellable
 * only while its id has a price and its current stock is above zero.
 */
using System;
using System.Collections;

namespace Server.Mobiles
{
    public class GenericSellInfo : IShopSellInfo
    {
        private Type[] m_Types;

		private UInt16[] m_herstellungsid;

        /// <summary>
        /// The three tables share the same keys: price, configured quantity, and the amount
        /// currently available.
        /// </summary>
        private Hashtable m_Table = new Hashtable();
        private Hashtable m_Menge = new Hashtable();
		private Hashtable m_Vorhanden = new Hashtable();

        public GenericSellInfo()
        {

        }
		public void Add(UInt16 herstellungsid, int price,int menge)
		{
     		m_Table[herstellungsid] = price;
			m_Menge[herstellungsid] = menge;
			m_Vorhanden[herstellungsid] = menge;
		}

        public int GetSellPriceFor(Item item)
        {
			// Unboxing a missing entry throws, so the item's id must have been added first;
			// IsSellable can be used to check this.
			int price = (int)m_Table[item.ManufactureID];

			return price;
        }

        public int GetBuyPriceFor(Item item)
        {
            int price = (int)m_Table[item.ManufactureID];

            return price;
        }

        public Type[] Types
        {
            get
            {
                if (m_Types == null)
                {
                    // Items are keyed by ManufactureID, so no item types are tracked here.
                    m_Types = new Type[0];
                }

                return m_Types;
            }
        }

		public UInt16[] Herstellungsids
        {
            get
            {
                // The array is built from the price table's keys on first read and then cached.
                if (m_herstellungsid == null)
                {
                    m_herstellungsid = new UInt16[m_Table.Keys.Count];
                    m_Table.Keys.CopyTo(m_herstellungsid, 0);
                }
				
				return m_herstellungsid;
            }
        }

        public string GetNameFor(Item item)
        {
            if (item.Name != null)
                return item.Name;

            return item.LabelNumber.ToString();
        }

        public bool IsSellable(Item item)
        {
            return IsInList(item.ManufactureID);
        }

        public bool IsResellable(Item item)
        {
            return false;
        }
		
		public bool IsInList(UInt16 id)
        {
			object price = m_Table[id];
            // Unknown ids are not sellable, and known ids are sellable only while their stock is
            // above zero.
            if (price == null)
                return false;

			int menge=(int)m_Vorhanden[id];
			if (menge>0)
				return true;
			else
                return false;
        }
		
		public void OnRestock() {
			try {
				if (Herstellungsids.Length>0) {
					foreach(UInt16 i in Herstellungsids) {
						int menge=(int)m_Menge[i];
						m_Vorhanden[i]=menge;
					}
				}
			} catch (Exception ex) {
				Server.ME.Logging.ErrorLog.Log(Server.ME.Logging.LoggingService.server, Server.ME.Logging.ErrorLogType.Error, ex);
			}
		}
		
		public void OnSell(UInt16 id,int amount) {
			int vorhanden=(int)m_Vorhanden[id];
			// Selling more than remains sets the stock to 0 instead of going negative; for
			// example, 3 in stock minus a sale of 5 gives 0.
			if (amount>vorhanden) {
				vorhanden=0;
			} else {
				vorhanden-=amount;
			}
			m_Vorhanden[id]=vorhanden;
		}

    }
}

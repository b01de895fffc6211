/*
 * Builds a vendor's shop lists from database rows for one vendor id. The constructor fills two
 * lists. The buy list holds GenericBuyInfo entries taken from lists flagged ist_verkaufsliste=1.
 * The sell table is filled from lists flagged 0. Each row's base price and quantity are scaled by
 * random multipliers drawn between that list's minimum and maximum values, so prices and amounts
 * can differ each time an instance is built. The results are exposed through the SBInfo overrides.
 */
using System;
using System.Collections;
using Server.Mobiles;
using Server.Multis;
using Server.ME.Logging;

namespace Server.ME.Mobiles
{
	public class MESBBase : SBInfo
	{
		private ArrayList m_BuyInfo;
		
		private IShopSellInfo m_SellInfo;
		
		/// <summary>
		/// Both database queries run here, once per instance, so building a new instance re-rolls
		/// every price and quantity.
		/// </summary>
		public MESBBase(int id)
		{
			m_BuyInfo = new InternalBuyInfo(id);
			
			m_SellInfo = new InternalSellInfo(id);
		}

		public override IShopSellInfo SellInfo { get { return m_SellInfo; } }
		
		public override ArrayList BuyInfo { get { return m_BuyInfo; } }

		public class InternalBuyInfo : ArrayList
		{
			public InternalBuyInfo(int id)
			{
				// GROUP BY yields one row per manufacture id even when the item sits in several
				// lists. The column order here must match the result indices read in the loop
				// below.
				string query="SELECT " +
	                        "h.her_herstellungsid, " +
	                        "h.geldwert, " +
	                        "sblh.menge, " +
	                        "h.bildid_1, " +
	                        "vsbl.min_preis_multiplikator, " +
						    "vsbl.max_preis_multiplikator, " +
						    "vsbl.min_mengen_multiplikator, " +
						    "vsbl.max_mengen_multiplikator, " +
	                        "h.name, " +
	                        "h.beschreibung, " +
							"h.farbe " +
						    "FROM vendoren v  " +
						    "JOIN vendoren_sellbuy_lists vsbl ON v.id = vsbl.vendoren_id " +
						    "JOIN sellbuy_lists sbl ON vsbl.sellbuy_lists_id=sbl.id " +
						    "JOIN sellbuy_list_herstellung sblh ON sbl.id=sblh.sellbuy_lists_id " +
						    "JOIN herstellung h ON sblh.herstellung_her_herstellungsid=h.her_herstellungsid " +
						    "WHERE v.id={0} " +
						    "AND vsbl.ist_verkaufsliste=1 " +
						    "GROUP BY h.her_herstellungsid;";
				ushort ManufactureID;
				uint geldwert;
				ushort menge;
				int manufactureImageId;
				string short_descr;
				string long_descr;
				object[][] results=Server.ME.Database.Database.ExecuteQuery(query, id);
				
				decimal min_preis=0;
				decimal max_preis=0;
				decimal min_faktor=0;
				decimal max_faktor=0;
				
				decimal preisMultiplikator;
				decimal faktorMultiplikator;
				
				int Color;
				
				// With no rows the list stays empty and the vendor offers nothing to buy.
				if (Server.ME.Database.Database.IsEmptyResult(results))
				{
					return;
				}
				
				for (int i=0;i<results.Length;i++)
				{
					ManufactureID=(ushort)results[i][0];
					geldwert=(uint)results[i][1];
					menge=(ushort)results[i][2];
					manufactureImageId=(int)results[i][3];
					min_preis=(decimal)results[i][4];
					max_preis=(decimal)results[i][5];
					min_faktor=(decimal)results[i][6];
					max_faktor=(decimal)results[i][7];
					short_descr=(string)results[i][8];
					long_descr=(string)results[i][9];
					// A null or DBNull colour column falls back to colour 0.
					if (results[i][10]!=null && !(results[i][10] is DBNull))
						Color=(int)results[i][10];
					else
						Color=0;
					
					// The multipliers are scaled to whole percentages so RandomMinMax can pick an
					// integer between them. For example, 0.80 and 1.20 become 80 and 120, and a
					// roll of 95 divided by 100 gives 0.95.
					min_preis*=100;
					max_preis*=100;
					min_faktor*=100;
					max_faktor*=100;
					
					preisMultiplikator=(decimal)Utility.RandomMinMax((int)min_preis,(int)max_preis)/100;
					faktorMultiplikator=(decimal)Utility.RandomMinMax((int)min_faktor,(int)max_faktor)/100;
					
					// The casts to uint and ushort truncate. A price of 200 × 0.95 gives 190, and
					// a quantity of 10 × 0.95 = 9.5 becomes 9.
					geldwert=(uint)((decimal)geldwert*preisMultiplikator);
					menge  =(ushort)((decimal)menge  *faktorMultiplikator);
					
	                this.Add(new GenericBuyInfo(short_descr,ManufactureID,(int)geldwert,menge,manufactureImageId,Color,long_descr));
				}

			}
		}

		public class InternalSellInfo : GenericSellInfo
		{
			public InternalSellInfo(int id)
			{
				// This query has the same joins and multipliers as the buy query but skips name,
				// description and colour, and it selects lists with ist_verkaufsliste=0.
				string query="SELECT " +
	                        "h.her_herstellungsid, " +
	                        "h.geldwert, " +
	                        "sblh.menge, " +
	                        "h.bildid_1, " +
	                        "vsbl.min_preis_multiplikator, " +
						    "vsbl.max_preis_multiplikator, " +
						    "vsbl.min_mengen_multiplikator, " +
						    "vsbl.max_mengen_multiplikator " +
						    "FROM vendoren v " +
						    "JOIN vendoren_sellbuy_lists vsbl ON v.id = vsbl.vendoren_id " +
						    "JOIN sellbuy_lists sbl ON vsbl.sellbuy_lists_id=sbl.id " +
						    "JOIN sellbuy_list_herstellung sblh ON sbl.id=sblh.sellbuy_lists_id " +
						    "JOIN herstellung h ON sblh.herstellung_her_herstellungsid=h.her_herstellungsid " +
						    "WHERE v.id={0} " +
						    "AND vsbl.ist_verkaufsliste=0 " +
						    "GROUP BY h.her_herstellungsid;";
				object[][] results=Server.ME.Database.Database.ExecuteQuery(query, id);
				ushort ManufactureID;
				uint geldwert;
				ushort menge;
				int manufactureImageId;
				
				decimal min_preis=0;
				decimal max_preis=0;
				decimal min_faktor=0;
				decimal max_faktor=0;
				
				decimal preisMultiplikator;
				decimal faktorMultiplikator;
				
				// With no rows the sell table stays empty, so IsInList reports false for every
				// item.
				if (Server.ME.Database.Database.IsEmptyResult(results))
				{
					return;
				}
				
				for (int i=0;i<results.Length;i++)
				{
					ManufactureID=(ushort)results[i][0];
					geldwert=(uint)results[i][1];
					menge=(ushort)results[i][2];
					manufactureImageId=(int)results[i][3];
					min_preis=(decimal)results[i][4];
					max_preis=(decimal)results[i][5];
					min_faktor=(decimal)results[i][6];
					max_faktor=(decimal)results[i][7];
					
					min_preis*=100;
					max_preis*=100;
					min_faktor*=100;
					max_faktor*=100;
					
					preisMultiplikator=(decimal)Utility.RandomMinMax((int)min_preis,(int)max_preis)/100;
					faktorMultiplikator=(decimal)Utility.RandomMinMax((int)min_faktor,(int)max_faktor)/100;
					// The price is floored at 1 after truncation. For example, a base of 1 × 0.50
					// = 0.5 truncates to 0 and is then raised to 1.
					geldwert=Math.Max(1u,(uint)((decimal)geldwert*preisMultiplikator));
					menge   =(ushort)((decimal)menge*faktorMultiplikator);
					
		            // This records the price and quantity under the manufacture id, and a repeated
		            // id overwrites the earlier entry.
		            this.Add(ManufactureID,(int)geldwert,menge);
				}
			}
		}
	}
}

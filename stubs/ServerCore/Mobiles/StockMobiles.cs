// Stand-in for the game-server engine that loads the shard scripts (not part of this repository):
// plain behaviour written from what the shard code calls, so that the shard builds, starts and can be played.
// The game client's buy and sell windows are shown as gumps here, so that the console client can answer them.
using System;
using System.Collections;
using Server.Gumps;
using Server.ME.Commands;
using Server.ME.Items;
using Server.ME.Logging;
using Server.ME.Mobiles;
using Server.Network;

namespace Server.Mobiles
{
	/// <summary>
	/// What a vendor buys from players, and for how much (per piece, by ManufactureID).
	/// </summary>
	public interface IShopSellInfo
	{
		string GetNameFor( Item item );
		int GetSellPriceFor( Item item );
		bool IsSellable( Item item );
		void OnSell( UInt16 id, int amount );
		void OnRestock();
	}

	/// <summary>
	/// One line of a vendor's buy list as the client gets it.
	/// </summary>
	public class BuyItemState
	{
		private Serial m_MySerial;
		private GenericBuyInfo m_Info;

		public Serial MySerial{ get{ return m_MySerial; } }
		public GenericBuyInfo Info{ get{ return m_Info; } }

		public BuyItemState( Serial mySerial, GenericBuyInfo info )
		{
			m_MySerial = mySerial;
			m_Info = info;
		}
	}

	/// <summary>
	/// What a vendor offers: an item (by ManufactureID) at a price, with a stock that restocking refills.
	/// </summary>
	public class GenericBuyInfo
	{
		private string m_Name, m_Description;
		private ushort m_ManufactureID;
		private int m_Price, m_Amount, m_MaxAmount, m_ItemID, m_Hue;

		public string Name{ get{ return m_Name; } }
		public string Description{ get{ return m_Description; } }
		public ushort ManufactureID{ get{ return m_ManufactureID; } }
		public int Price{ get{ return m_Price; } }
		public int Amount{ get{ return m_Amount; } set{ m_Amount = value; } }
		public int ItemID{ get{ return m_ItemID; } }
		public int Hue{ get{ return m_Hue; } }

		public GenericBuyInfo( string name, ushort manufactureID, int price, int amount, int itemID, int hue, string description )
		{
			m_Name = name;
			m_ManufactureID = manufactureID;
			m_Price = price;
			m_Amount = m_MaxAmount = amount;
			m_ItemID = itemID;
			m_Hue = hue;
			m_Description = description;
		}

		public void OnRestock()
		{
			m_Amount = m_MaxAmount;
		}
	}

	public enum VendorShoeType
	{
		Shoes,
		Sandals
	}

	public enum FightMode
	{
		Strongest,
		Weakest
	}

	/// <summary>
	/// An NPC that sells (its SBInfos' BuyInfo) and buys (their SellInfo). The lists are made by InitSBInfo, on
	/// InitBaseVendor or on the first trade after loading, and restocked once RestockDelay has passed.
	/// </summary>
	public abstract class BaseVendor : BaseNPC
	{
		private DateTime m_LastRestock = DateTime.Now;

		protected abstract ArrayList SBInfos{ get; }
		public abstract void InitSBInfo();

		public virtual VendorShoeType ShoeType{ get{ return VendorShoeType.Shoes; } }
		public virtual TimeSpan RestockDelay{ get{ return TimeSpan.FromHours( 1.0 ); } }

		public BaseVendor() : base()
		{
		}

		public BaseVendor( Serial serial ) : base( serial )
		{
		}

		public void InitBaseVendor()
		{
			SBInfos.Clear();
			InitSBInfo();
			m_LastRestock = DateTime.Now;
		}

		private void CheckStock()
		{
			if ( SBInfos.Count == 0 )
				InitSBInfo();
			if ( DateTime.Now - m_LastRestock < RestockDelay )
				return;
			foreach ( SBInfo sb in SBInfos )
			{
				foreach ( GenericBuyInfo info in sb.BuyInfo )
					info.OnRestock();
				sb.SellInfo.OnRestock();
			}
			m_LastRestock = DateTime.Now;
		}

		public void VendorBuy( Mobile from )
		{
			CheckStock();
			ArrayList states = new ArrayList();
			foreach ( SBInfo sb in SBInfos )
				foreach ( GenericBuyInfo info in sb.BuyInfo )
					if ( info.Amount > 0 )
						states.Add( new BuyItemState( info.ManufactureID, info ) );
			states.Sort( new BuyItemStateComparer() );
			if ( states.Count == 0 )
				Say( "Ich habe nichts zu verkaufen." );
			else
				from.SendGump( new VendorGump( this, from, states ) );
		}

		public void VendorSell( Mobile from )
		{
			CheckStock();
			ArrayList offers = new ArrayList();
			if ( from.Backpack != null )
				foreach ( Item item in from.Backpack.FindItemsByType( typeof( Item ) ) )
					if ( FindSellInfoFor( item ) != null )
						offers.Add( item );
			if ( offers.Count == 0 )
				Say( "Ihr habt nichts, was mich interessiert." );
			else
				from.SendGump( new VendorGump( this, from, offers ) );
		}

		private IShopSellInfo FindSellInfoFor( Item item )
		{
			foreach ( SBInfo sb in SBInfos )
				if ( sb.SellInfo.IsSellable( item ) )
					return sb.SellInfo;
			return null;
		}

		private void Buy( Mobile from, GenericBuyInfo info, int amount )
		{
			amount = Math.Min( amount, info.Amount );
			PlayerMobile pm = from as PlayerMobile;
			if ( amount <= 0 || pm == null || !from.InRange( Location, 4 ) )
				return;
			if ( !pm.TryConsumeMoney( info.Price * amount ) )
			{
				Say( "Das könnt Ihr Euch nicht leisten." );
				return;
			}
			for ( int bought = 0; bought < amount; )
			{
				Item item = MEAddCommand.GetItem( info.ManufactureID, ItemLogType.Sonstiges, this, from );
				if ( item == null )
					break;
				if ( item.Stackable )
					item.Amount = amount - bought;
				bought += item.Amount;
				from.AddToBackpack( item );
			}
			info.Amount -= amount;
			Say( String.Format( "{0} {1} für {2} Kupfer, bitte schön.", amount, info.Name, info.Price * amount ) );
		}

		private void Sell( Mobile from, Item item )
		{
			IShopSellInfo sellInfo = FindSellInfoFor( item );
			if ( sellInfo == null || item.Deleted || !item.IsChildOf( from.Backpack ) || !from.InRange( Location, 4 ) )
				return;
			int total = sellInfo.GetSellPriceFor( item ) * item.Amount;
			sellInfo.OnSell( item.ManufactureID, item.Amount );
			item.Delete();
			if ( total >= 1000 )
				from.AddToBackpack( new MEGold( total / 1000 ) );
			if ( total % 1000 >= 100 )
				from.AddToBackpack( new MESilber( total % 1000 / 100 ) );
			if ( total % 100 > 0 )
				from.AddToBackpack( new MEKupfer( total % 100 ) );
			Say( String.Format( "Dafür gebe ich Euch {0} Kupfer.", total ) );
		}

		/// <summary>
		/// The buy window (a list of BuyItemState: button n buys the amount typed in entry n) or the sell window
		/// (a list of items: button n sells the whole pile).
		/// </summary>
		private class VendorGump : Gump
		{
			private BaseVendor m_Vendor;
			private ArrayList m_List;

			public VendorGump( BaseVendor vendor, Mobile to, ArrayList list ) : base( 50, 50 )
			{
				m_Vendor = vendor;
				m_List = list;
				AddPage( 0 );
				AddBackground( 0, 0, 420, 60 + list.Count * 25, 9270 );
				for ( int i = 0; i < list.Count; ++i )
				{
					int y = 20 + i * 25;
					AddButton( 15, y, 4005, 4007, i + 1, GumpButtonType.Reply, 0 );
					BuyItemState state = list[i] as BuyItemState;
					if ( state != null )
					{
						AddLabel( 50, y, 0, String.Format( "{0}: {1} Kupfer ({2} vorrätig)", state.Info.Name, state.Info.Price, state.Info.Amount ) );
						AddTextEntry( 350, y, 50, 20, 0, i + 1, "1" );
					}
					else
					{
						Item item = (Item)list[i];
						IShopSellInfo sellInfo = vendor.FindSellInfoFor( item );
						AddLabel( 50, y, 0, String.Format( "{0}x {1}: {2} Kupfer", item.Amount, sellInfo.GetNameFor( item ), sellInfo.GetSellPriceFor( item ) * item.Amount ) );
					}
				}
			}

			public override void OnResponse( NetState sender, RelayInfo info )
			{
				if ( info.ButtonID < 1 || info.ButtonID > m_List.Count )
					return;
				object o = m_List[info.ButtonID - 1];
				if ( o is BuyItemState )
				{
					TextRelay entry = info.GetTextEntry( info.ButtonID );
					int amount = 1;
					if ( entry != null && !Int32.TryParse( entry.Text, out amount ) )
						amount = 0;
					m_Vendor.Buy( sender.Mobile, ( (BuyItemState)o ).Info, amount );
				}
				else
					m_Vendor.Sell( sender.Mobile, (Item)o );
			}
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int)0 ); // version
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			reader.ReadInt();
		}
	}
}

/*
 * Base for containers that track a volume capacity, MaxVolume, alongside weight. OccupiedVolume
 * and AvailableVolume are computed on every read from the PileVolume of the items held directly
 * inside, clamped to the range 0 to MaxVolume. Each constructor sets MaxVolume and Hard before
 * calling SetVolume. Double-click opening goes through the virtual Open, which subclasses can
 * override. MaxVolume and Hard are saved after the Container data and read back in the same order.
 */
using Server; 
using Server.ME.Misc;

namespace Server.Items
{
	public enum TrapType
	{
		None,
		ExplosionTrap,
		MagicTrap,
		DartTrap,
		PoisonTrap
	}

	public abstract class BaseContainer : Container
	{
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public double OccupiedVolume
		{
			get{ return CalculateVolume(); }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public double AvailableVolume
		{
			get
			{ 
				// The result is never negative. For example, with MaxVolume 250 and 250 occupied,
				// the result is 0.
				double check = MaxVolume - CalculateVolume();
				if(check < 0)
					return 0;
				return check;				
			}
		}

		public override int DefaultMaxWeight
		{ 
			get
			{ 
				// Secure containers report 0 here whatever the base value is.
				if (IsSecure)
					return 0;

				return base.DefaultMaxWeight;
			}
		}

		public BaseContainer(Serial serial) : base(serial)
		{
		}

		public BaseContainer(int itemID) : base(itemID)
		{
			MaxVolume = 1000000;
			Hard = false;
			SetVolume();			
		}

		public BaseContainer(int itemID, bool hard) : base(itemID)
		{
			MaxVolume = 250.0;
			Hard = hard;
			SetVolume();			
		}

		public BaseContainer(int itemID, bool hard, double availableVolume) : base(itemID)
		{
			MaxVolume = availableVolume;
			Hard = hard;
			SetVolume();			
		}

		#region Volumenberechnung

		private double CalculateVolume()
		{
			double sumiVolume = 0;

			// Only the direct entries of Items are summed, so anything inside a sub-container
			// counts only through that sub-container's own PileVolume.
			for (int v=0; v<this.Items.Count; v++)
			{
				sumiVolume += ((Item)this.Items[v]).PileVolume;
			}

			// The sum is clamped to the range 0 to MaxVolume. With MaxVolume 250, a sum of 300
			// gives 250 and a sum of -5 gives 0.
			if(sumiVolume <= MaxVolume && sumiVolume >= 0) // auf Unstimmigkeitenprüfen, dass man nicht mehr drin hat als Volume insg. sein darf
				return sumiVolume;
			
			else if(sumiVolume < 0)
				return 0; // Setting to zero below 0

			else if(sumiVolume > MaxVolume)
			{
				sumiVolume = MaxVolume; // setting to max volume, if inside are more items as allowed
				return sumiVolume;
			}

			return 0;
		}

		// alte Berechnung
		private double calculate_Volume()
		{ 
			double sumiVolume = 0;

			for (int i=0; i<FindItemsByType(typeof(Item), false).Length; i++)
			{
				Item theItem = (Item)FindItemsByType(typeof(Item), false)[i];
				sumiVolume += theItem.PileVolume;
			}
			for (int j=0; j<FindItemsByType(typeof(BaseContainer), false).Length; j++)
			{
				BaseContainer theContainer = FindItemsByType(typeof(BaseContainer), false)[j] as BaseContainer;
				sumiVolume += theContainer.TotalVolume;
			}
			return sumiVolume;
		}

		#endregion Volumenberechnung

		public override void OnDoubleClick( Mobile from )
		{
			// Staff can open from any distance. Players must be within 2 tiles of the world
			// location, which for a nested container is the location of its outermost holder.
			if(from.AccessLevel > AccessLevel.Player || from.InRange(GetWorldLocation(), 2))
				Open(from);
			else
				from.LocalOverheadMessage(Network.MessageType.Regular, 0x3B2, 1019045); // I can't reach that.
		}

		public virtual void Open(Mobile from)
		{
			DisplayTo(from);
		}

		public override void OnSingleClick(Mobile from)
		{
			OnSingleClick(from, true);
		}

		public void OnSingleClick(Mobile from, bool tryShowVolume)
		{
			base.OnSingleClick(from);
			
			if(tryShowVolume)
			{
				if(CheckContentDisplay(from))
				{
					if(from.AccessLevel > AccessLevel.Player)
						LabelTo(from, "({0}/{1} freies Volumen)", ((AvailableVolume) / 100), (MaxVolume / 100 ));
				}
			}
		}
		
		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 ); // version
			writer.Write( (double) MaxVolume);
			writer.Write((bool)Hard);
		}
		
		public override void Deserialize(GenericReader reader)
		{ 
			base.Deserialize(reader);
			int version = reader.ReadInt(); // version
			
			// The reads must follow the order written by Serialize: version, then MaxVolume, then
			// Hard.
			switch(version)
			{
				case 1:
				MaxVolume = reader.ReadDouble();
				Hard = reader.ReadBool();
				break;
				
				default:
				// Any version other than 1 stores no volume data, so fixed defaults are used
				// instead.
				MaxVolume = 20;
				Hard = false;
				break;
			}
		}
	}
}

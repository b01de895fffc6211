using System;
using Server;
using Server.Items;
using Server.ME.Items.Manufacture;

namespace Server.ME.Items
{
	/// <summary>
	/// Base of the shard's plain containers.
	/// </summary>
	public abstract class BasisContainer : BaseContainer
	{
		public BasisContainer( int itemID ) : base( itemID )
		{
		}

		public BasisContainer( Serial serial ) : base( serial )
		{
		}
	}

	/// <summary>
	/// Base of the shard's items that are worn or held.
	/// </summary>
	public abstract class BasisEquipbaresItem : Item
	{
		public BasisEquipbaresItem( int itemID ) : base( itemID )
		{
		}

		public BasisEquipbaresItem( Serial serial ) : base( serial )
		{
		}
	}

	/// <summary>
	/// Base of the shard's crafting containers (workbenches, furnaces, ...).
	/// </summary>
	public abstract class BasisHerstellungsContainer : BaseManufactureContainer
	{
		public BasisHerstellungsContainer( int itemID ) : base( itemID )
		{
		}

		public BasisHerstellungsContainer( Serial serial ) : base( serial )
		{
		}
	}
}

using System;
using Server.Mobiles;

namespace Server.ME.Items
{
	/// <summary>
	/// Material of an item. MEAddCommand.ParseMaterial finds these names inside
	/// herstellung.name_interface, in declaration order.
	/// </summary>
	public enum Material
	{
		Unbekannt,
		Holz,
		Leder,
		Stoff,
		Knochen,
		Stein,
		Kupfer,
		Bronze,
		Eisen,
		Stahl,
		Silber,
		Gold,
		Mithril
	}

	/// <summary>
	/// Quality tier of an item, from worst to best.
	/// </summary>
	public enum QualityClass
	{
		Miserabel,
		Schlecht,
		Normal,
		Gut,
		Hervorragend
	}

	/// <summary>
	/// A coin: its value in copper.
	/// </summary>
	public interface IMoney
	{
		int WertInKupfer{ get; }
	}

	/// <summary>
	/// Worn on the body: clothing and armour.
	/// </summary>
	public interface IKleidung
	{
	}

	public interface IRuestung
	{
		int ArmorValue{ get; set; }
		int Handicap{ get; set; }
	}

	/// <summary>
	/// Wears out with use and can be repaired.
	/// </summary>
	public interface IRepairable
	{
		int AnwendungenBisQualitätSinkt{ get; }
	}

	/// <summary>
	/// Can be dyed with a Faerbebottich.
	/// </summary>
	public interface IDyeable
	{
		bool Dye( PlayerMobile from, Faerbebottich vat );
	}

	/// <summary>
	/// A writing that can be copied.
	/// </summary>
	public interface ICopyable
	{
		void TryCopy( PlayerMobile mob );
	}
}

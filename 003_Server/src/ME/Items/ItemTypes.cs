using System;
using Server.Mobiles;

namespace Server.ME.Items
{
	public enum Material
	{
		Unbekannt
	}

	public enum QualityClass
	{
		Hervorragend
	}

	public interface IMoney
	{
		int WertInKupfer{ get; }
	}

	public interface IKleidung
	{
	}

	public interface IRuestung
	{
	}

	public interface IRepairable
	{
	}

	public interface IDyeable
	{
		bool Dye( PlayerMobile from, Faerbebottich vat );
	}

	public interface ICopyable
	{
	}
}

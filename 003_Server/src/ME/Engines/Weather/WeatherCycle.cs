using System;
using Server;
using Server.Mobiles;
using Server.Network;
using Server.ME;

namespace Server.ME.Engines.Weather
{
	/// <summary>
	/// The weather kinds the shard's client shows (MEWeather packet).
	/// </summary>
	public enum WeatherType : byte
	{
		Klar = 0,
		Regen = 1,
		Gewitter = 2,
		Schnee = 3,
		Nebel = 4
	}

	/// <summary>
	/// The weather outside: it changes every half hour and is sent to every player whose weather
	/// region is not a dungeon (dungeons always show clear weather).
	/// </summary>
	public class WeatherCycle
	{
		private static readonly TimeSpan Interval = TimeSpan.FromMinutes( 30.0 );

		private static WeatherType m_Type = WeatherType.Klar;
		private static byte m_Intensity;
		private static byte m_Wind;

		public static void Initialize()
		{
			Timer.DelayCall( Interval, Interval, new TimerCallback( Change ) );
		}

		/// <summary>
		/// Rolls new weather and tells everyone online.
		/// </summary>
		public static void Change()
		{
			m_Type = (WeatherType)Utility.Random( 5 );
			m_Intensity = m_Type == WeatherType.Klar ? (byte)0 : (byte)Utility.RandomMinMax( 10, 100 );
			m_Wind = (byte)Utility.Random( 50 );

			foreach ( NetState ns in NetState.Instances )
				if ( ns.Mobile != null )
					UpdateWeather( ns.Mobile );
		}

		public static void UpdateWeather( PlayerMobile pm )
		{
			if ( pm.NetState == null )
				return;

			if ( pm.WeatherRegion == null || pm.WeatherRegion.RegionType == RegionType.WetterregionDungeon )
				pm.Send( new MEWeather( WeatherType.Klar, 0, 0 ) );
			else
				pm.Send( new MEWeather( m_Type, m_Intensity, m_Wind ) );
		}
	}
}

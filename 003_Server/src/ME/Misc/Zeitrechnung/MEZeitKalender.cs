/*
 * Maps a day of the year (0 to 364) to a weekday name, a day number, a month number and a section
 * name for several in-game calendars. Each calendar is a singleton subclass that hands its weekday
 * names, section names and section lengths to MEZeitKalender. Finde walks the lengths to place a
 * day, and the day, month and month-name queries all go through it. The weekday comes from the day
 * index alone, so every year begins on the first weekday.
 */
using System;

namespace Server.ME.Misc.Zeitrechnung
{
	/// <summary>
	/// A calendar whose 365-day year is made of sections: months (positive length) and days that
	/// belong to no month (negative length; their month number is 0). Each year starts on the
	/// first day of the week.
	/// </summary>
	public abstract class MEZeitKalender : MEZeitBase
	{
		private string[] m_Wochentage, m_Abschnitte;
		/// <summary>
		/// Parallel to m_Abschnitte, one length per section name. A negative length marks days
		/// outside any month, with its absolute value as the day count; in each calendar shown the
		/// absolute values sum to 365.
		/// </summary>
		private int[] m_Laengen;

		protected MEZeitKalender( int jahr, int tag, string[] wochentage, string[] abschnitte, int[] laengen )
		{
			JAHR = jahr;
			TAG = tag;
			m_Wochentage = wochentage;
			m_Abschnitte = abschnitte;
			m_Laengen = laengen;
		}

		/// <summary>
		/// The section of day x of the year (0 to 364), with the day's number in it and the
		/// number of the month (0 outside the months).
		/// </summary>
		private int Finde( int x, out int tag, out int monat )
		{
			int monate = 0, i = 0;
			// Steps over whole sections while x still lies past them, counting months only for
			// positive lengths. The last section is never stepped over, so it takes whatever of x
			// remains. In the standard calendar, x 59 passes January (31, leaving 28) and February
			// (28, leaving 0) and stops at March: day 1, month 3.
			for ( ; i < m_Laengen.Length - 1 && x >= Math.Abs( m_Laengen[i] ); i++ )
			{
				if ( m_Laengen[i] > 0 )
					monate++;
				x -= Math.Abs( m_Laengen[i] );
			}
			tag = x + 1;
			// Days outside the months get month 0. In the Arnor calendar, x 0 falls in Yestarë as
			// day 1, month 0, and x 31 passes Yestarë and Narwain to give day 1 of month 2, Nínui.
			monat = ( m_Laengen[i] > 0 ? monate + 1 : 0 );
			return i;
		}

		public override string CalculateDayName( int x )
		{
			// The weekday depends on x alone and restarts each year: with seven names, x 8 gives
			// index 1, Dienstag in the standard calendar.
			return m_Wochentage[x % m_Wochentage.Length];
		}

		public override int CalculateDay( int x )
		{
			int tag, monat;
			Finde( x, out tag, out monat );
			return tag;
		}

		public override int CalculateMonth( int x )
		{
			int tag, monat;
			Finde( x, out tag, out monat );
			return monat;
		}

		public override string CalculateMonthName( int x )
		{
			int tag, monat;
			// Returns the section's name, so a day outside the months gets its own section's name
			// (Lithe for the three midsummer days in the Auenland calendar) while CalculateMonth
			// gives 0 for it.
			return m_Abschnitte[Finde( x, out tag, out monat )];
		}
	}

	/// <summary>
	/// Months and weekdays as in the real world.
	/// </summary>
	public class MEZeitStandard : MEZeitKalender
	{
		/// <summary>
		/// Each calendar exists once; its private constructor leaves Instance as the only object.
		/// </summary>
		public static readonly MEZeitStandard Instance = new MEZeitStandard();

		private MEZeitStandard() : base( 3001, 264,
			new string[]{ "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag", "Sonntag" },
			new string[]{ "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" },
			new int[]{ 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 } )
		{
		}
	}

	/// <summary>
	/// Reckoning of the kings with the Sindarin names of the north.
	/// </summary>
	public class MEZeitArnor : MEZeitKalender
	{
		public static readonly MEZeitArnor Instance = new MEZeitArnor();

		private MEZeitArnor() : base( 3001, 265,
			new string[]{ "Orgilion", "Oranor", "Orithil", "Orgaladh", "Ormenel", "Oraearon", "Orbelain" },
			new string[]{ "Yestarë", "Narwain", "Nínui", "Gwaeron", "Gwirith", "Lothron", "Nórui", "Loëndë", "Cerveth", "Urui", "Ivanneth", "Narbeleth", "Hithui", "Girithron", "Mettarë" },
			new int[]{ -1, 30, 30, 30, 30, 30, 31, -1, 31, 30, 30, 30, 30, 30, -1 } )
		{
		}
	}

	/// <summary>
	/// Reckoning of the stewards with the Quenya names.
	/// </summary>
	public class MEZeitGondor : MEZeitKalender
	{
		public static readonly MEZeitGondor Instance = new MEZeitGondor();

		private MEZeitGondor() : base( 3001, 264,
			new string[]{ "Elenya", "Anarya", "Isilya", "Aldëa", "Menelya", "Eärenya", "Valanya" },
			new string[]{ "Yestarë", "Narvinyë", "Nénimë", "Súlimë", "Tuilérë", "Víressë", "Lótessë", "Nárië", "Loëndë", "Cermië", "Urimë", "Yavannië", "Yáviérë", "Narquelië", "Hísimë", "Ringarë", "Mettarë" },
			new int[]{ -1, 30, 30, 30, -1, 30, 30, 30, -1, 30, 30, 30, -1, 30, 30, 30, -1 } )
		{
		}
	}

	public class MEZeitAuenland : MEZeitKalender
	{
		public static readonly MEZeitAuenland Instance = new MEZeitAuenland();

		/// <summary>
		/// The first and last sections share the name Jul, so the name alone does not tell the two
		/// ends of the year apart.
		/// </summary>
		private MEZeitAuenland() : base( 1401, 265,
			new string[]{ "Sterntag", "Sonntag", "Mondtag", "Baumtag", "Himmelstag", "Meerestag", "Hochtag" },
			new string[]{ "Jul", "Nachjul", "Solmath", "Rethe", "Astron", "Thrimidge", "Vorlithe", "Lithe", "Nachlithe", "Wedmath", "Halimath", "Winterfilth", "Blotmath", "Vorjul", "Jul" },
			new int[]{ -1, 30, 30, 30, 30, 30, 30, -3, 30, 30, 30, 30, 30, 30, -1 } )
		{
		}

		public override string GetKalenderkürzel()
		{
			return "A.Z.";
		}
	}

	public class MEZeitBree : MEZeitKalender
	{
		public static readonly MEZeitBree Instance = new MEZeitBree();

		private MEZeitBree() : base( 1702, 265,
			new string[]{ "Sterntag", "Sonntag", "Mondtag", "Baumtag", "Himmelstag", "Meerestag", "Hochtag" },
			new string[]{ "Jul", "Frery", "Solmath", "Rethe", "Chithing", "Thrimidge", "Lithe", "Sommertage", "Mede", "Wedmath", "Harvestmath", "Wintring", "Blooting", "Yulemath", "Jul" },
			new int[]{ -1, 30, 30, 30, 30, 30, 30, -3, 30, 30, 30, 30, 30, 30, -1 } )
		{
		}

		public override string GetKalenderkürzel()
		{
			return "B.Z.";
		}
	}

	/// <summary>
	/// The elven year (loa) in six seasons, beginning in spring.
	/// </summary>
	public class MEZeitElbenQuenya : MEZeitKalender
	{
		public static readonly MEZeitElbenQuenya Instance = new MEZeitElbenQuenya();

		/// <summary>
		/// Six weekday names, so weekdays repeat every six days: x 8 gives index 2, Isilya. The
		/// sections are 1 + 54 + 72 + 54 + 3 + 54 + 72 + 54 + 1 = 365 days.
		/// </summary>
		private MEZeitElbenQuenya() : base( 3001, 177,
			new string[]{ "Elenya", "Anarya", "Isilya", "Aldúya", "Menelya", "Valanya" },
			new string[]{ "Yestarë", "Tuilë", "Lairë", "Yávië", "Enderi", "Quellë", "Hrívë", "Coirë", "Mettarë" },
			new int[]{ -1, 54, 72, 54, -3, 54, 72, 54, -1 } )
		{
		}
	}

	public class MEZeitElbenSindarin : MEZeitKalender
	{
		public static readonly MEZeitElbenSindarin Instance = new MEZeitElbenSindarin();

		private MEZeitElbenSindarin() : base( 3001, 177,
			new string[]{ "Orgilion", "Oranor", "Orithil", "Orgaladhad", "Ormenel", "Orbelain" },
			new string[]{ "Yestarë", "Ethuil", "Laer", "Iavas", "Enedhin", "Firith", "Rhîw", "Echuir", "Mettarë" },
			new int[]{ -1, 54, 72, 54, -3, 54, 72, 54, -1 } )
		{
		}
	}

	public class MEZeitRohan : MEZeitKalender
	{
		public static readonly MEZeitRohan Instance = new MEZeitRohan();

		private MEZeitRohan() : base( 3001, 265,
			new string[]{ "Sunnandaeg", "Monandaeg", "Tiwesdaeg", "Wodnesdaeg", "Thunresdaeg", "Frigedaeg", "Saeternesdaeg" },
			new string[]{ "Geola", "Aeftera Geola", "Solmonath", "Hrethmonath", "Eostermonath", "Thrimilchi", "Aerra Litha", "Litha", "Aeftera Litha", "Weodmonath", "Halegmonath", "Winterfylleth", "Blotmonath", "Aerra Geola", "Geola" },
			new int[]{ -1, 30, 30, 30, 30, 30, 30, -3, 30, 30, 30, 30, 30, 30, -1 } )
		{
		}
	}

	public class MEZeitMordor : MEZeitKalender
	{
		public static readonly MEZeitMordor Instance = new MEZeitMordor();

		/// <summary>
		/// The five non-month days come last: x 360 passes all twelve months and lands on day 1 of
		/// Schattentage, month 0.
		/// </summary>
		private MEZeitMordor() : base( 3001, 261,
			new string[]{ "Ersttag", "Zweittag", "Dritttag", "Vierttag", "Fünfttag", "Sechsttag", "Siebttag" },
			new string[]{ "Erster Mond", "Zweiter Mond", "Dritter Mond", "Vierter Mond", "Fünfter Mond", "Sechster Mond", "Siebter Mond", "Achter Mond", "Neunter Mond", "Zehnter Mond", "Elfter Mond", "Zwölfter Mond", "Schattentage" },
			new int[]{ 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, 30, -5 } )
		{
		}
	}
}

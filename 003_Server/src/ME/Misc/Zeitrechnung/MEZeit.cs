/*
 * Holds one point in time of a Middle-earth calendar as plain numbers plus display names, and
 * formats it as text. Every text property is built on demand from the fields, using the two-digit
 * Hour_char, Minute_char and Second_char helpers, so changing a field changes all formatted
 * output.
 */
using System;

namespace Server.ME.Misc.Zeitrechnung
{
    public struct MEZeit
    {
        public int Day, Month, Year, Hour, Minute, Second;
        public string Day_name, Month_name, Kalenderkürzel;

        public MEZeit(int Tag, int Monat, int Jahr, int Stunde, int Minute, int Sekunde, string Tage_name, string Monat_name, string Kalenderkürzel)
        {
            Day = Tag; Month = Monat; Year = Jahr;
            Hour = Stunde; this.Minute = Minute; Second = Sekunde;
            Day_name = Tage_name; Month_name = Monat_name;
            this.Kalenderkürzel = Kalenderkürzel;
        }

        /// <summary>
        /// Values below 10 get a leading zero: Hour 7 gives "07" and Hour 14 gives "14". The minute
        /// and second helpers below do the same.
        /// </summary>
        public string Hour_char { get { if (Hour < 10) return "0" + Convert.ToString(Hour); else return Convert.ToString(Hour); } }

        public string Minute_char { get { if (Minute < 10) return "0" + Convert.ToString(Minute); else return Convert.ToString(Minute); } }

        public string Second_char { get { if (Second < 10) return "0" + Convert.ToString(Second); else return Convert.ToString(Second); } }

        /// <summary>
        /// Joins the Datum text and Zeit_Lang with " - ". For example, Day 3, Year 1420 and 7:05:09
        /// give "&lt;Day_name&gt;, 3. &lt;Month_name&gt; 1420 &lt;Kalenderkürzel&gt; - 07:05:09".
        /// </summary>
        public string DatumZeit_Lang
        {
            get
            {
                return Day_name + ", " + Day + ". " + Month_name + " " + Year + " " + Kalenderkürzel + " - " + Hour_char + ":" + Minute_char + ":" + Second_char ;
            }
        }

        public string Zeit_Lang
        {
            get
            {
                return Hour_char + ":" + Minute_char + ":" + Second_char;
            }
        }
        public string Zeit
        {
            get
            {
                return Hour_char + ":" + Minute_char;
            }
        }

        public string Datum
        {
            get
            {
                return Day_name + ", " + Day + ". " + Month_name + " " + Year + " " + Kalenderkürzel;
            }
        }

        public string Datum_Kurz
        {
            get
            {
                // A Month of 0 switches to the month name, so Day 2, Month 0, Year 1420 gives "2.
                // <Month_name>.1420 <Kalenderkürzel>". Otherwise the date is all numeric, for
                // example "2.5.1420 <Kalenderkürzel>".
                if (Month != 0)
                    return Day + "." + Month + "." + Year + " " + Kalenderkürzel;
                else
                    return Day + ". " + Month_name + "." + Year + " " + Kalenderkürzel;
            }
        }
    }
}

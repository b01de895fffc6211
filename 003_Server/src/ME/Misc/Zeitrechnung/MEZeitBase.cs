/*
 * Base for an in-game calendar. Real time elapsed since Config.RLStartTime becomes a count of game
 * days plus a game time of day. These are added to a starting day of year and year, then split
 * into 365-day years. Subclasses map a day index from 0 to 364 to a day, a month and their names.
 * Now uses the TAG and JAHR fields as the start, so they must be set first.
 */
using System;

namespace Server.ME.Misc.Zeitrechnung
{
    public abstract class MEZeitBase
    {
        public int JAHR;
        public int TAG;

        // Aktuelles MEDate
        public MEZeit Now()
        {
            return this.CalculateDate(this.TAG, this.JAHR);
        }

        // Gibt die universelle IG-Zeit als TimeSpan-Objekt zurueck.
        public TimeSpan GetUniversalIGTimeSpan()
        {
            DateTime nowDateTime = DateTime.Now;
            DateTime starttag = new DateTime(3001, 9, 22, 6, 0, 0, 0);
            TimeSpan realTimeSpan = nowDateTime.Subtract(Config.RLStartTime);
            // Every 10 real hours make one game day, and the remaining real time runs 1.9 times
            // faster from 06:00. For example, 25 real hours 30 minutes gives 2 days and 5:30:00,
            // which is 19800 s × 1.9 = 37620 s = 10:27:00, so the time of day is 16:27.
            int stundenEwigkeit = (int)realTimeSpan.TotalHours % 10;
            int tageEwigkeit = (int)realTimeSpan.TotalHours / 10;
            TimeSpan tempTimeSpan = new TimeSpan(stundenEwigkeit, realTimeSpan.Minutes, realTimeSpan.Seconds);

            // Only the time of day of starttag is kept. An offset of 18 game hours or more wraps
            // the hour past midnight without raising the day count.
            starttag = starttag.AddSeconds(tempTimeSpan.TotalSeconds * 1.9);

            return new TimeSpan(tageEwigkeit, starttag.Hour, starttag.Minute, starttag.Second);
        }

        public MEZeit CalculateDate(int IGTag365, int IGJahr) // day of year, year
        {
            TimeSpan IGTimeSpan = this.GetUniversalIGTimeSpan();

            // Elapsed game days are added to the start day and split into years. For example,
            // IGTag365 = 300 plus 100 days gives 400, which is 1 year added and day index 35.
            int jahreEwigkeit = System.Convert.ToInt32((IGTag365 + IGTimeSpan.Days) / 365);
            int tageEwigkeitJahr = (IGTag365 + IGTimeSpan.Days) % 365;

            return new MEZeit(this.CalculateDay(tageEwigkeitJahr), this.CalculateMonth(tageEwigkeitJahr), IGJahr + jahreEwigkeit, IGTimeSpan.Hours, IGTimeSpan.Minutes, IGTimeSpan.Seconds, this.CalculateDayName(tageEwigkeitJahr), this.CalculateMonthName(tageEwigkeitJahr), this.GetKalenderkürzel());
        }

        public abstract string CalculateDayName(int x);
        public abstract int CalculateDay(int x);
        public abstract int CalculateMonth(int x);
        public abstract string CalculateMonthName(int x);

        public virtual string GetKalenderkürzel()
        {
            return "D.Z.";
        }
    }
}

/*
 * Handles the in-game Zeit command, which tells the player the current Middle-earth date and time
 * in one of several calendars. With no argument, the calendar is chosen from the player's people
 * by GetDefaultTimeFormat. With an argument, that argument is lower-cased and matched against the
 * calendar keywords, and each keyword asks its calendar's singleton for Now(). Every calendar path
 * ends in ShowTimeTo, which sends the long date-time text of the chosen MEZeit as a message.
 */
using System;
using Server.Misc;
using Server.Network;
using Server.Targeting;
using Server.Accounting;
using Server.Mobiles;
using Server.ME.Misc.Zeitrechnung;

namespace Server.ME.Commands
{
    public class ZeitCommand
    {
        [Description("Gibt die aktuelle Mittelerde Zeit aus.")]
		[Usage("Zeit")]
        public static void Zeit_OnCommand(CommandEventArgs e)
        {
            // The cast gives null for a mobile that is not a PlayerMobile. pm is used only on the
            // calendar paths, while the help and syntax texts go through e.Mobile.
            PlayerMobile pm = e.Mobile as PlayerMobile;
            if (e.Arguments.Length == 0)
            {
                ShowTimeTo(pm);
                return;
            }

            //Und jetzt die Argumente mit Info checken

            String Parameter1 = e.Arguments[0].ToLower();
            
            // Only the first argument is read, and it is lower-cased first, so "Rohan", "ROHAN"
            // and "rohan" all match the same branch. Any further arguments are ignored.
            if (Parameter1 == "?" || Parameter1 == "hilfe")
            {
                // Both "?" and "hilfe" print the list of accepted keywords and stop without
                // showing a time.
                e.Mobile.SendMessage("Syntax: Zeit <Standard|Arnor|Auenland|Bree|Quenya|Sindarin|Gondor|Mordor|Rohan>");
                return;
            }
            if (Parameter1 == "standard")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitStandard.Instance.Now());
                return;
            }
            if (Parameter1 == "arnor")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitArnor.Instance.Now());
                return;
            }
            if (Parameter1 == "auenland")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitAuenland.Instance.Now());
                return;
            }
            if (Parameter1 == "bree")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitBree.Instance.Now());
                return;
            }
            if (Parameter1 == "quenya")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitElbenQuenya.Instance.Now());
                return;
            }
            if (Parameter1 == "sindarin")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitElbenSindarin.Instance.Now());
                return;
            }
            if (Parameter1 == "gondor")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitGondor.Instance.Now());
                return;
            }
            if (Parameter1 == "mordor")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitMordor.Instance.Now());
                return;
            }
            if (Parameter1 == "rohan")
            {
                ShowTimeTo(pm, Server.ME.Misc.Zeitrechnung.MEZeitRohan.Instance.Now());
                return;
            }

            // This is reached only when the first argument matched none of the keywords above, so
            // an unknown calendar name gets the same syntax text as a help request.
            e.Mobile.SendMessage("Syntax: Zeit <Standard|Arnor|Auenland|Bree|Quenya|Sindarin|Gondor|Mordor|Rohan>");
        }

        /// <summary>
        /// Every calendar path ends here, sending zeit.DatumZeit_Lang: the day name, day, month
        /// name, year, calendar abbreviation and hh:mm:ss.
        /// </summary>
        public static void ShowTimeTo(PlayerMobile mob, MEZeit zeit)
        {
            mob.SendMessage(zeit.DatumZeit_Lang);
        }

        public static void ShowTimeTo(PlayerMobile mob)
        {
            ShowTimeTo(mob, GetDefaultTimeFormat(mob));
        }

        /// <summary>
        /// Maps the player's people to a home calendar and returns that calendar's current time.
        /// Several peoples share one calendar: Haradrim, Ostling, Snaga and UrukHai get Mordor, and
        /// Noldo, Sinda and Nando get Sindarin. Mensch and any people not listed fall to Bree.
        /// Quenya and Standard can only be reached by naming them as an argument.
        /// </summary>
        private static MEZeit GetDefaultTimeFormat(PlayerMobile mob)
        {
            switch (mob.People.ID)
            {
                default: return MEZeitBree.Instance.Now();
                case PeopleID.Mensch: return MEZeitBree.Instance.Now();
                case PeopleID.Rohirrim: return MEZeitRohan.Instance.Now();
                case PeopleID.Haradrim: return MEZeitMordor.Instance.Now();
                case PeopleID.Ostling: return MEZeitMordor.Instance.Now();
                case PeopleID.Noldo: return MEZeitElbenSindarin.Instance.Now();
                case PeopleID.Sinda: return MEZeitElbenSindarin.Instance.Now();
                case PeopleID.Nando: return MEZeitElbenSindarin.Instance.Now();
                case PeopleID.Zwerg: return MEZeitArnor.Instance.Now();
                case PeopleID.Hobbit: return MEZeitAuenland.Instance.Now();
                case PeopleID.Snaga: return MEZeitMordor.Instance.Now();
                case PeopleID.UrukHai: return MEZeitMordor.Instance.Now();
                case PeopleID.Dunadan: return MEZeitGondor.Instance.Now();
            }
        }
    }
}

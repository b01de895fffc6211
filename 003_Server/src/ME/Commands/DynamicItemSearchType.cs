/*
 * Lists the position and map of every item of one exact type in a text file. The command resolves
 * the typed name into the static m_SearchType, tells developers that the search has started, and
 * starts DISSearch on a lowest-priority background thread. That thread reads the field while it
 * walks World.Items. Any argument count other than one does nothing.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Server.Scripts.Commands;

namespace Server.ME.Commands
{
    public class DynamicItemSearchType
    {
        /// <summary>
        /// Written by the command before the thread starts and read by DISSearch, which takes no
        /// parameters.
        /// </summary>
        private static Type m_SearchType;

        public static void suche_OnCommand(CommandEventArgs e)
        {
            if (e.Arguments.Length == 1)
            {
                try
                {
                    m_SearchType = ScriptCompiler.FindTypeByName(e.Arguments[0], true);
                }
                catch
                {
                    e.Mobile.SendMessage("Dieser Typ ist nicht vorhanden auf dem Server");
                    return;
                }

                CommandHandlers.BroadcastMessage(AccessLevel.Developer, 0, "Suche Dynamischer Items gestartet, kann kurz laggen.");

                ThreadStart ts = new ThreadStart(DISSearch);
                Thread t = new Thread(ts);
                t.Priority = ThreadPriority.Lowest;

                t.Start();
            }
        }

        public static void DISSearch()
        {
            Hashtable tabelle = World.Items;
            // The StreamWriter replaces any earlier DynamicItemSearch.txt on each run.
            using (StreamWriter writer = new StreamWriter(Path.Combine(@".\misc_output\", "DynamicItemSearch.txt")))
            {
                try
                {
                    foreach (Item item in tabelle.Values)
                    {
                        // Compares the exact runtime type, so items of subclasses of the searched
                        // type are not listed.
                        if (item.GetType() == m_SearchType)
                            writer.WriteLine(String.Format("X: {0}; Y: {1}; Z: {2}; Map: {3}", item.X.ToString(), item.Y.ToString(), item.Z.ToString(), item.Map.ToString()));
                    }
                }
                catch (InvalidOperationException)
                {
                    CommandHandlers.BroadcastMessage(AccessLevel.Developer, 0, "Suche Dynamischer Items abgebrochen, Items wurden waehrend der Suche veraendert.");
                    return;
                }
            }

            CommandHandlers.BroadcastMessage(AccessLevel.Developer, 0, "Suche Dynamischer Items beendet.");
        }
    }
}

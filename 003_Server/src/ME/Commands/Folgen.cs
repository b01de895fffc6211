/*
 * Makes one mobile follow another by moving it onto the other mobile's location at fixed
 * intervals. Folge opens a target, and FolgenTarget records the pair in a static hashtable that
 * maps each follower to the mobile it follows. A single static FolgenTimer moves every follower.
 * It is started when the first pair is added and stopped by FolgenStop once the table is empty. A
 * follower can follow only one mobile at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.Scripts.Commands;

namespace Server.ME.Commands
{
    public class Folgen {
        #region Instanzvariablen

        private static FolgenTimer fT = new FolgenTimer();
        /// <summary>
        /// Key is the following mobile, value the followed one; shared by every command and by the
        /// timer.
        /// </summary>
        private static Hashtable folgenmobiles = new Hashtable();

        #endregion


        public Folgen() { 
            
        }


        public static void Initialize() { 
        
        }

        //Shard-Bbefehle
        [Usage("Folge")]
        [Description("Folgt dem angeklickten Charakter oder NPC")]
        public static void Folge_OnCommand(CommandEventArgs e) {

            // Keeps a second Add for the same key from happening, since Hashtable throws on
            // duplicate keys.
            if (Folgen.folgenmobiles.ContainsKey(e.Mobile))
            {
                e.Mobile.SendMessage("Du verfolgst bereits einen Player!");
                return;
            }

            e.Mobile.SendMessage("Folgt dem Player auf Schritt und Tritt.");


                e.Mobile.Target = new Folgen.FolgenTarget();

        }


        [Description("Lässt den Ausführenden mehrere NPCs auswählen, die ihm folgen")]
        [Usage("FolgeMirM")]
        public static void Folgemirm_OnCommand(CommandEventArgs e)
        {
            e.Mobile.Target = new FolgemirmTarget();
        }

        [Description("Stoppt die Verfolgung des Players")]
        [Usage("FolgenStop")]
        public static void Folgenstop_OnCommand(CommandEventArgs e)
        {
            e.Mobile.SendMessage("Die Verfolgung des Players wurde gestoppt.");
            // Removing a mobile that is not in the table changes nothing, so the stop message is
            // sent either way.
            folgenmobiles.Remove(e.Mobile);

            // Stops the timer when there is nothing left to move; FolgenTarget starts it again
            // with the next pair.
            if (folgenmobiles.Count == 0)
            {
                fT.Stop();
            }
        }


        private class FolgemirmTarget : Target
        {

            public FolgemirmTarget() : base(10, true) { }

            protected override void OnTarget(Mobile from, object o)
            {
            }
        }


        private class FolgenTarget : Target
        {

            /// <summary>
            /// Range 10 with ground allowed; OnTarget accepts only a Mobile.
            /// </summary>
            public FolgenTarget() : base(10, true) { }

            protected override void OnTarget(Mobile from, object o)
            {

                if (o is Mobile)
                {
                    // Only the first pair starts the timer, because the one instance serves every
                    // follower.
                    if (Folgen.folgenmobiles.Count == 0)
                    {
                        Folgen.fT.Start();
                    }

                    Mobile lMob = (Mobile)o;
                    Folgen.folgenmobiles.Add(from, lMob);

                    if (o is PlayerMobile)
                    {
                        from.SendMessage("Die Verfolgung von dem Player \"" + lMob.Name + "\" wurde gestartet.");
                    }
                    else
                    {
                        from.SendMessage("Die Verfolgung von dem NPC \"" + lMob.Name + "\" wurde gestartet.");
                    }

                    from.SendMessage("Die Verfolgung kann mit #folgenstop beendet werden.");
                }
                else
                {
                    from.SendMessage("Es können nur Player und NPCs verfolgt werden.");
                    // After a wrong pick a fresh target is issued, so the user can try again
                    // without repeating the command.
                    from.Target = new FolgenTarget();
                }

            }
        }


        //Timer der den Meob dem Spieletr folgen lässt!
        #region Timer
        private class FolgenTimer : Timer
        {
            /// <summary>
            /// First tick after 500 ms, then every 3 s, so a follower can be up to about three
            /// seconds behind.
            /// </summary>
            public FolgenTimer(): base(TimeSpan.FromMilliseconds(500.0), TimeSpan.FromSeconds(3)){ }
    
            protected override void OnTick()
            {

                IDictionaryEnumerator iDict = folgenmobiles.GetEnumerator();

                while (iDict.MoveNext())
                {

                    Mobile folger = (Mobile)iDict.Key;
                    Mobile folge = (Mobile)iDict.Value;

                    Point3D newloc = folge.Location;

                    // Only a location is passed here, not a map.
                    folger.SetLocation(newloc, true);
                }



            }
        }
        #endregion


    }

}

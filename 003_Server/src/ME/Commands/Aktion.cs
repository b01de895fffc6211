/*
 * Makes a character play a client animation chosen by name or by number, either on itself (Aktion)
 * or on a picked mobile (AktionX). Both commands fill a shared static table on first use. The
 * table maps each German name and its decimal number string to the same animation ID from 0 to 34,
 * so "verbeugen" and "32" both give 32. The argument "list" prints the names instead. AktionX
 * carries the resolved ID in a target, which asks again until a mobile is picked.
 */
using System;
using Server;
using Server.Accounting;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;
using System.Collections;

namespace Server.ME.Commands
{
	public class Aktion
	{
        /// <summary>
        /// Shared by both commands; keys are strings matched case-sensitively and values are boxed
        /// ints. It is empty until the first command call fills it.
        /// </summary>
        static Hashtable animation = new Hashtable();

		[Usage( "Aktion <Name>" )]
        [Description("Lässt den Charakter eine Animation ausführen")]

		public static void Aktion_OnCommand( CommandEventArgs e ) 
		{
            // Lazy fill. A filled table is never loaded again, which matters because Hashtable.Add
            // throws on a duplicate key if Animaladen ran twice.
            if (animation.Count == 0)
            {
                Animaladen();
            }

            // Needs at least one argument, which must be a known key or "list". Only the first
            // word is used; any further words are ignored.
            if (( e.Arguments.Length > 0 && animation.ContainsKey(e.Arguments[0]) || e.Arguments.Length > 0 && e.Arguments[0] == "list" ) ) 
			{
                if (animation.ContainsKey(e.Arguments[0]))
                    e.Mobile.Animate(Convert.ToInt32(animation[e.Arguments[0]]), 5, 1, true, true, 0);
                if (e.Arguments[0] == "list")
                    ListRequest(e.Mobile as PlayerMobile);
			}
			else
			{
				e.Mobile.SendMessage("Ungültiger Aktionsnamen!");
                e.Mobile.SendMessage("Gib #aktion list ein um eine Liste der Animationne anzuzeigen.");
			}
		}

        [Usage("AktionX <Name>")]
        [Description("Lässt einen anderen Charakter eine Animation ausführen")]

        public static void AktionX_OnCommand(CommandEventArgs e)
        {
            if (animation.Count == 0)
            {
                Animaladen();
            }

            // Same acceptance rule as Aktion, so a name, a number string or "list" is valid here.
            if ((e.Arguments.Length > 0 && animation.ContainsKey(e.Arguments[0]) || e.Arguments.Length > 0 && e.Arguments[0] == "list"))
            {
                if (animation.ContainsKey(e.Arguments[0]))
                    e.Mobile.Target = new AktionxTarget(Convert.ToInt32(animation[e.Arguments[0]]));
                if (e.Arguments[0] == "list")
                    ListRequest(e.Mobile as PlayerMobile);
            }
            else
            {
                e.Mobile.SendMessage("Ungültiger Aktionsnamen! Entweder die Aktionsnummer oder den Namen der Aktion eingeben.");
                e.Mobile.SendMessage("Gib #aktion list ein um eine Liste der Animationne anzuzeigen.");
            }
        }

        /// <summary>
        /// Adds 35 animations, each under a name and under its number as a string, which makes 70
        /// keys. The //1 to //35 markers count positions from 1, while the IDs start at 0.
        /// </summary>
        public static void Animaladen()
        {
            //1
            animation.Add("gehen", 0);
            animation.Add("0", 0);

            //2
            animation.Add("bewaffnetgehen", 1);
            animation.Add("1", 1);

            //3
            animation.Add("rennen", 2);
            animation.Add("2", 2);

            //4
            animation.Add("bewaffnetrennen", 3);
            animation.Add("3", 3);

            //5
            animation.Add("stehen", 4);
            animation.Add("4", 4);

            //6
            animation.Add("umsehen", 5);
            animation.Add("5", 5);

            //7
            animation.Add("bodenschauen", 6);
            animation.Add("6", 6);

            //8
            animation.Add("angriffshaltung", 7);
            animation.Add("7", 7);

            //9
            animation.Add("angriffshaltung2h", 8);
            animation.Add("8", 8);

            //10
            animation.Add("angriff", 9);
            animation.Add("9", 9);

            //11
            animation.Add("unbewaffnetangriff", 10);
            animation.Add("10", 10);

            //12
            animation.Add("unbewaffnetangriff2", 11);
            animation.Add("11", 11);

            //13
            animation.Add("angriffrunter2h", 12);
            animation.Add("12", 12);

            //14
            animation.Add("angriffseitlich2h", 13);
            animation.Add("13", 13);

            //15
            animation.Add("angriffstoßen2h", 14);
            animation.Add("14", 14);

            //16
            animation.Add("angriffshaltunggehen", 15);
            animation.Add("15", 15);

            //17
            animation.Add("stoßen", 16);
            animation.Add("16", 16);

            //18
            animation.Add("zaubern", 17);
            animation.Add("17", 17);

            //19
            animation.Add("bogenangreifen", 18);
            animation.Add("18", 18);

            //20
            animation.Add("herstellen", 19);
            animation.Add("19", 19);

            //21
            animation.Add("getroffenwerden", 20);
            animation.Add("20", 20);

            //22
            animation.Add("sterbenrücken", 21);
            animation.Add("21", 21);

            //23
            animation.Add("sterbenbauch", 22);
            animation.Add("22", 22);

            //24
            animation.Add("reiten", 23);
            animation.Add("23", 23);

            //25
            animation.Add("reitenschnell", 24);
            animation.Add("24", 24);

            //26
            animation.Add("aufsitzen", 25);
            animation.Add("25", 25);

            //27
            animation.Add("reitenangreifen", 26);
            animation.Add("26", 26);

            //28
            animation.Add("reitenangreifenbogen", 27);
            animation.Add("27", 27);

            //29
            animation.Add("reitenherstellen", 28);
            animation.Add("28", 28);

            //30
            animation.Add("pferdanspornen", 29);
            animation.Add("29", 29);

            //31
            animation.Add("drehen", 30);
            animation.Add("30", 30);

            //32
            animation.Add("herstellen2", 31);
            animation.Add("31", 31);

            //33
            animation.Add("verbeugen", 32);
            animation.Add("32", 32);

            //34
            animation.Add("salutieren", 33);
            animation.Add("33", 33);

            //35
            animation.Add("essen", 34);
            animation.Add("34", 34);
        }

        /// <summary>
        /// Prints only keys longer than two characters. This hides the number aliases "0" to "34"
        /// and leaves the 35 names. Output follows Hashtable enumeration order, not insertion
        /// order.
        /// </summary>
        public static void ListRequest(PlayerMobile from)
        {
            if (animation.Count > 0)
                foreach (string key in animation.Keys)
                {
                    if (key.Length > 2)
                        from.SendMessage(key);
                }
        }


        /// <summary>
        /// Range 10 with ground allowed; holds the animation ID resolved by AktionX_OnCommand.
        /// </summary>
        private class AktionxTarget : Target
        {

            private int anima;
            public AktionxTarget(int ani)
                : base(10, true)
            {
                anima = ani;
            }

            protected override void OnTarget(Mobile from, object o)
            {
                if (o is Mobile)
                {
                    Mobile target = (Mobile)o;
                    // Plays the ID on the picked mobile with the same Animate arguments Aktion
                    // uses on the caller.
                    target.Animate(anima, 5, 1, true, true, 0);
                }
                else
                {
                    from.SendMessage("Das kann keine Aktion ausführen");
                    // A pick that is not a mobile sends out a new target with the same ID, so the
                    // caller can retry without retyping the command.
                    from.Target = new AktionxTarget(anima);
                }
            }
        }
	}
}

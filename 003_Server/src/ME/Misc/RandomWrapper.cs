/*
 * Supplies centre-weighted random integers from a cached table, plus thin wrappers over Utility
 * and console timestamp helpers. RandomGauss rebuilds the shared gaussarray whenever its length
 * differs from (max - min) * 10, then returns a randomly indexed entry. Each rebuild schedules
 * OnReset three hours later, which shrinks the array back to one element so the next call rebuilds
 * it. Only the length is compared, so any range of the same width reuses the existing table.
 */
using System;

namespace Server.ME.Misc
{
    public class RandomWrapper
    {
        public static int RandomGauss(int min, int max) 
        {
            int rValue = 0;
            int value;
            // For RandomGauss() this is 0 to 12, a 120-entry table with midpoint 6.
            if (gaussarray.Length != (max - min) * 10) // so muss das Array nicht immer neu erstellt werden
            {
                Console.Write("Skills: Neues Gauss Zahlen Array erstellen...");
                gaussarray = new int[(max-min) * 10];
                int defaultvalue = (max + min) / 2;
                int zufall1 = defaultvalue;
                int zufall2 = defaultvalue;
                // The loop bound can exceed the table size when min is above zero; the rValue
                // check stops filling once every slot is set.
                for (int i = min; i < (max * 10); i++)
                {
                    if (rValue == gaussarray.Length) 
                        break;
                    zufall1 = defaultvalue; // immer neu initialisieren
                    zufall2 = defaultvalue; // immer neu initialisieren
                    
                    // Zufälligen wert ermitteln
                    
                    for (int k = min; k <= defaultvalue; k++) 
                    {

                        if (Randomnulleins())
                            zufall1++;
                        else
                            zufall1--;
                    }

                    // Wertebereich überprüfen
                    
                    if (zufall1 < min) 
                        zufall1 = min;
                    if (zufall1 > max) 
                        zufall1 = max;

                    // Einen zweiten Zufall ermitteln
                    
                    for (int k = min; k < defaultvalue; k++) 
                    {
                        if (Randomnulleins())
                            zufall2++;
                        else
                            zufall2--;
                    }

                    // Integer division truncates the average of the two walks, for example (8 + 5)
                    // / 2 = 6.
                    value = (zufall1 + zufall2) / 2;
                  

                    gaussarray[rValue] = value; // das Arrayelement erschaffen
                    rValue++;
                
                }
                Console.WriteLine("done.");
                // The call that triggers the rebuild also returns a sample from the new table.
                rValue = Utility.Random(0, (max - min) * 10 - 1);
                value = gaussarray[rValue];
                Timer.DelayCall(TimeSpan.FromHours(3), new TimerCallback(OnReset)); // alle 3 Stunden neues Array erzeugen
                Console.WriteLine("Skills: Gauss Timer um: " + GetTimeStampConsole () + " gesetzt.");
              
            }
            else 
            { // sonst das Array verwenden
                rValue = Utility.Random(0, (max - min) * 10 - 1);
                value = gaussarray[rValue];
            }
            return value;
        }
        
        public static int RandomGauss() 
        {
            return RandomGauss (0, 12);
        }

        public static int RandomNormal(int min, int max) 
        {
            return Utility.Random(min, max);
        }

        public static double RandomDouble(int min, int max) 
        {
            return (double)RandomNormal(min, max);
        }

        public static bool Randomnulleins() 
        {
            return Utility.RandomBool();
        }

        /// <summary>
        /// The initial length of 1 can never equal a multiple of 10, so the first RandomGauss call
        /// always builds the table.
        /// </summary>
        public static int[] gaussarray = new int[] {1};

        public static void OnReset() 
        {
            gaussarray = new int[] {1}; // einfach neuinitialisieren, wird beim nächsten Random-Aufruf neu erstellt
        }
        
        public static string GetTimeStampConsole (DateTime time) {
            // Output looks like HH:MM:SS am DD.MM.YYYY, since indexes 5, 4 and 3 place day, month
            // and year in that order.
            return String.Format ("{0}:{1}:{2} am {5}.{4}.{3}", FormatNumber (time.Hour, 2), FormatNumber (time.Minute, 2), FormatNumber (time.Second, 2), FormatNumber (time.Year, 4), FormatNumber (time.Month, 2), FormatNumber (time.Day, 2));
        }
        
        public static string GetTimeStampConsole () {
            return GetTimeStampConsole (DateTime.Now);
        }
        
        /// <summary>
        /// Left-pads with zeros up to length, for example (7, 2) gives "07". Longer numbers are
        /// returned unchanged.
        /// </summary>
        public static string FormatNumber (int num, int length) {
            string ret = num.ToString ();
            while (ret.Length < length) {
                ret = "0" + ret;
            }
            return ret;
        }
    }
}

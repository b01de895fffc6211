/*
 * When Enabled is set, Initialize turns a recipe CSV into a rezepte.sql file of UPDATE statements.
 * It splits the file on '\r', drops the first character of each piece (after the first piece, that
 * is the '\n' of CRLF), and skips pieces shorter than 5 characters. Each remaining piece must
 * split into exactly three fields: field 0 becomes rezeptid, field 2 becomes the text, and field 1
 * is unused.
 */
using Server;
using System;
using System.IO;

namespace Server.ME.Misc
{
    public class RezeptFixer
    {
        private static bool Enabled = false;
        
        public static void Initialize()
        {
            if (!Enabled)
                return;
            Console.WriteLine ("Lese Rezepte aus .csv... ");
            StreamReader sr = new StreamReader ("g:\\temp\\rezepte.csv", System.Text.Encoding.UTF8);
            FileInfo outputSql = new FileInfo("rezepte.sql");
            StreamWriter sw = new StreamWriter(outputSql.OpenWrite());
            string s = sr.ReadToEnd ();
            foreach (string s1 in s.Split ('\r')) {
                if (s1 == null || s1.Length < 5)
                    continue;
                string actual = s1.Substring (1, s1.Length-1);
                string[] split = actual.Split (';');
                if (split.Length != 3) {
                    Console.WriteLine ("Evtl fehlerhafter Split für Zeile \"{0}\"", actual);
                    continue;
                }
                // split[2] is written exactly as it appears in the CSV, with no quoting added
                // here.
                sw.Write ("UPDATE item_interface.rezepte SET `text`={0} WHERE rezeptid={1};\r\n", split[2], split[0]);
            }
            Console.WriteLine ("done");
            
            sw.Close();
            sr.Close ();
        }
    }
}

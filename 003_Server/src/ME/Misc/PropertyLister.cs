/*
 * Writes one semicolon-separated CSV per listed type, showing for each property declared on that
 * type which access flags may read or write it. Nothing is written unless CreateListAtStartup is
 * set. Initialize walks the type list, prints the base-type chain and a header of flag names, then
 * takes each property that carries a PropertyAccessFlagAttribute, fetched by GetPAF. It fills one
 * cell per flag by asking CheckReadAccess and CheckWriteAccess. Those two pick which mask of the
 * attribute to test based on the kind of type being described, and they use the cached Type fields
 * for the comparisons.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;

namespace Server.ME.Misc
{
    public class PropertyLister
    {
        private static bool CreateListAtStartup = false;
        
        /// <summary>
        /// These Type objects are resolved once and reused by every IsAssignableFrom test in the
        /// access checks.
        /// </summary>
        private static Type typeofPAF = typeof (PropertyAccessFlagAttribute);
        private static Type typeofObject = typeof (object);
        private static Type typeofItem = typeof (Item);
        private static Type typeofBaseNPC = typeof (Server.ME.Mobiles.BaseNPC);
        private static Type typeofMobile = typeof (Mobile);
        private static Type typeofStaticTarget = typeof (Server.Targeting.StaticTarget);
        private static Type typeofLandTarget = typeof (Server.Targeting.LandTarget);
        
        private static PropertyAccessFlagAttribute GetPAF (PropertyInfo prop) 
        {
            // inherit is false, so only an attribute placed directly on this property counts. When
            // several are present the first is returned, and null is returned when there are none.
            object[] o = prop.GetCustomAttributes(typeofPAF, false);
            if (o.Length > 0) 
                return o[0] as PropertyAccessFlagAttribute;
            return null;
        }
        
        public static void Initialize() 
        {
            if (!CreateListAtStartup)
                return;
            // list for all (class) types to be analyzed
            Console.Write("Erstelle Props-Liste... ");
            ArrayList types = new ArrayList ();
            types.Add (typeof (Server.Mobiles.PlayerMobile));
            types.Add (typeof (Mobile));
            types.Add (typeof (Server.ME.Mobiles.BaseNPC));
            types.Add (typeof (Item));
            types.Add (typeof (Server.ME.Items.BasisContainer));
            types.Add (typeof (Server.ME.Items.BasisEquipbaresItem));
            types.Add (typeof (Server.ME.Items.BasisHerstellungsContainer));
            types.Add (typeof (Server.ME.Items.BasisKleidung));
            types.Add (typeof (Server.ME.Items.BasisPfeil));
            types.Add (typeof (Server.ME.Items.BasisRuestung));
            types.Add (typeof (Server.ME.Items.Kriegsgeraet));
            types.Add (typeof (Server.ME.Items.MEGold));
            types.Add (typeof (Server.ME.Items.MEKupfer));
            types.Add (typeof (Server.ME.Items.MESilber));
            types.Add (typeof (Server.ME.Items.MultiItem));
            types.Add (typeof (Server.ME.Items.Nahrung));
            types.Add (typeof (Server.ME.Items.SchmiedeZwischenprodukt));
            types.Add (typeof (Server.ME.Items.Teller));
            types.Add (typeof (Server.Items.Container));
            types.Add (typeof (Server.ME.Items.Manufacture.Instruction));
            // The column order of the CSV follows this array, and every cell is computed for each
            // of these flags.
            AccessFlag[] flags = new AccessFlag[] {
                AccessFlag.Gast, AccessFlag.QuestCounsiI, AccessFlag.QuestCounsiII,
                AccessFlag.QuestGMCounsi, AccessFlag.QuestGM, AccessFlag.QuestTeamleiter,
                AccessFlag.SupportCounsiI, AccessFlag.SupportCounsiII, AccessFlag.SupportGMCounsi,
                AccessFlag.SupportGM, AccessFlag.BauGM, AccessFlag.TechGM,
                AccessFlag.RassenGM, AccessFlag.EGM, AccessFlag.DEV,
                AccessFlag.Admin, AccessFlag.TechAdmin
            };
            foreach (Type t in types) {
                // Each file is named after the full type name, for example
                // Server.Mobiles.PlayerMobile.csv. StreamWriter throws if the misc_output folder
                // does not exist.
                StreamWriter sw = new StreamWriter (Path.Combine (Core.BaseDirectory + "\\misc_output\\", String.Format ("{0}.csv", t.FullName)));
                sw.WriteLine (t.FullName);
                sw.WriteLine ("BasisTypen:");
                Type tmpType = t.BaseType;
                // The do loop writes before it tests, so a type that derives directly from object
                // still lists System.Object once. Deeper chains stop just before object.
                do  {
                    sw.WriteLine (tmpType.FullName);
                    tmpType = tmpType.BaseType;
                } while (tmpType != null && tmpType != typeofObject);
                sw.WriteLine ();
                sw.WriteLine ();
                // The header row is "Property;" followed by each flag name and a semicolon.
                sw.Write ("Property;");
                for (int i=0; i<flags.Length; i++) {
                    sw.Write (flags[i].ToString ());
                    sw.Write (";");
                }
                sw.WriteLine ();
                // DeclaredOnly, together with the DeclaringType check, keeps inherited properties
                // out. They appear only in the file of the base type that declares them, if that
                // type is listed.
                foreach (PropertyInfo pi in t.GetProperties (BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (pi.DeclaringType != t)
                        continue;
                    PropertyAccessFlagAttribute paf = GetPAF (pi);
                    // Properties without the attribute are left out of the file entirely.
                    if (paf == null)
                        continue;
                    sw.Write (pi.Name);
                    sw.Write (";");
                    // Each cell reads as read/write, for example "x/-;" for readable but not
                    // writable. A mark needs both the accessor to exist and the flag check to
                    // pass.
                    for (int i=0; i<flags.Length; i++) {
                        if (pi.CanRead && CheckReadAccess (flags[i], t, paf))
                            sw.Write ("x");
                        else
                            sw.Write ("-");
                        sw.Write ("/");
                        if (pi.CanWrite && CheckWriteAccess (flags[i], t, paf))
                            sw.Write ("x");
                        else
                            sw.Write ("-");
                        sw.Write (";");
                    }
                    sw.WriteLine ();
                }
                sw.Close ();
            }
            Console.WriteLine ("done");
        }
        
        /// <summary>
        /// BaseNPC-derived types are tested against NPCReadFlag first. Otherwise the type must be
        /// an Item, StaticTarget, LandTarget or Mobile, or the answer is false. Those types are
        /// tested against ReadFlag. A flag counts as granted when its bits ANDed with the mask
        /// differ from AccessFlag.None.
        /// </summary>
        public static bool CheckReadAccess (AccessFlag flag, Type t, PropertyAccessFlagAttribute paf) {
            if (typeofBaseNPC.IsAssignableFrom (t))
                return (((ulong)flag & paf.NPCReadFlag) != (ulong)AccessFlag.None);
            if (!typeofItem.IsAssignableFrom (t) && !typeofStaticTarget.IsAssignableFrom (t) && !typeofLandTarget.IsAssignableFrom (t) && !typeofMobile.IsAssignableFrom (t))
                return false;
            return (((ulong)flag & paf.ReadFlag) != (ulong)AccessFlag.None);
        }
        
        /// <summary>
        /// Same decision as CheckReadAccess, but it uses NPCWriteFlag and WriteFlag.
        /// </summary>
        public static bool CheckWriteAccess (AccessFlag flag, Type t, PropertyAccessFlagAttribute paf) {
            if (typeofBaseNPC.IsAssignableFrom (t))
                return (((ulong)flag & paf.NPCWriteFlag) != (ulong)AccessFlag.None);
            if (!typeofItem.IsAssignableFrom (t) && !typeofStaticTarget.IsAssignableFrom (t) && !typeofLandTarget.IsAssignableFrom (t) && !typeofMobile.IsAssignableFrom (t))
                return false;
            return (((ulong)flag & paf.WriteFlag) != (ulong)AccessFlag.None);
        }
    }
}

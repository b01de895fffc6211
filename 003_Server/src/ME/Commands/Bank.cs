/*
 * Lists a picked player's copper balances per region, followed by their sum. Each BankKupfer
 * entry's region is looked up with Region.FindByUId. Entries whose region is not found are neither
 * shown nor counted, so the total covers only the regions listed. Picking anything other than a
 * player sends out the target again.
 */
using Server;
using Server.Mobiles;
using Server.Targeting;

namespace Server.ME.Commands
{
    public class Bank
    {
        [Description("Zeigt die Kontostände eines Chars an")]
        [Usage("Bank")]
        public static void Bank_OnCommand(CommandEventArgs e)
        {
            e.Mobile.SendMessage("Wessen Kontostände willst du sehen?");
            e.Mobile.Target = new BankTarget();
        }

        private class BankTarget : Target
        {
            public BankTarget()
                : base(10, true)
            {
            }

            protected override void OnTarget(Mobile from, object o)
            {
                if (o is PlayerMobile)
                {
                    int ges = 0;
                    PlayerMobile target = (PlayerMobile)o;
                    from.SendMessage("Der Player \"" + target.Name + "\" hat folgendes Geld auf der Bank:");
                    for (int i = 0; i < target.BankKupfer.Count; i++)
                    {
                        PlayerMobile.BankEntry entry = (PlayerMobile.BankEntry)target.BankKupfer[i];
                        Region r = Region.FindByUId(entry.RegionID);
                        if (r != null)
                        {
                            // Format order is {0} internal name, {2} UId, {1} amount. For example,
                            // region UId 5 holding 120 gives "In Region <name>(5): 120
                            // Kupferstücke".
                            from.SendMessage("In Region {0}({2}): {1} Kupferstücke", r.NameIntern, entry.Kupfer, r.UId);
                            ges += entry.Kupfer;
                        }
                    }
                    from.SendMessage(" ");
                    from.SendMessage("Das sind insgesamt {0} Kupferstücke", ges);
                }
                else
                {
                    from.SendMessage("Es haben nur Player Bankfächer ;)");
                    // A new target lets the caller pick again straight away.
                    from.Target = new BankTarget();
                }
            }
        }
    }
}

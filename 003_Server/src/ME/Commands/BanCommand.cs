/*
 * Bans the picked player's account. It sets gs_block on its server.accounts row and block on every
 * server.chars row with that account ID. It then writes an AccountBanned log entry naming the
 * issuer's character and username, and closes the player's current connection.
 */
using System;
using Server;
using Server.Accounting;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;
using Server.ME.Database;
using Server.ME.Logging;

namespace Server.ME.Commands
{
    public class BanCommand
    {
        [Description("Bant einen Spieler")]
        [Usage("Ban")]
        public static void Ban_onCommand(CommandEventArgs e)
        {
            e.Mobile.SendMessage("Wer ist der pöse Fiesling?");
            e.Mobile.Target = new InternalTarget();

        }

        public class InternalTarget : Target
        {
            public InternalTarget() : base(-1, false)
            { }

            protected override void OnTarget(Mobile from, object targeted)
            {
                if (targeted is PlayerMobile)
                {
                    PlayerMobile ban = (PlayerMobile)targeted;
                    // Runs only when the issuer's access level is at least the target's; otherwise
                    // nothing happens and no message is sent.
                    if (from.AccessLevel >= ban.AccessLevel)
                    {

                        Database.Database.ExecuteNonQuery("UPDATE server.accounts SET gs_block='1' WHERE accountid='{0}'", ban.Account.AccountID);
                        // Matching on accountid blocks every character on the account, not only
                        // the one that was targeted.
                        Database.Database.ExecuteNonQuery("UPDATE server.chars SET block='1' WHERE accountid='{0}'", ban.Account.AccountID);

                        AccountLog.Log(AccountLogType.AccountBanned, ban.Account, String.Format("banned by {0} Account {1}",from.Name,from.Account.Username));

                        NetState ns = ban.NetState;
                        // Disposing the NetState drops a live connection; a player who is not
                        // connected is only flagged in the database.
                        if (ns != null) { ns.Dispose(); }

                        from.SendUnicodeMessage("Account {0} gebannt.", ban.Account.Username);

                    }
                }

                else
                    from.SendUnicodeMessage("Das ist kein Spieler!");

            }

        }

    }
}

/*
 * Handles the two login events. Account login checks the address limit, then the account,
 * password, block flag and characters for this server, in that order, before accepting. Game login
 * attaches the account again by username and supplies the starting city list.
 */
using System;
using Server.Network;
using Server.Accounting;
using Server.ME.Logging;

namespace Server.Misc
{
	public class AccountHandler
	{
		public static void Initialize()
		{
			EventSink.AccountLogin += new AccountLoginEventHandler( EventSink_AccountLogin );
			EventSink.GameLogin += new GameLoginEventHandler( EventSink_GameLogin );
		}

		/// <summary>
		/// A single starting city is offered to every game login.
		/// </summary>
		private static CityInfo[] StartingCities = new CityInfo[]
			{
				new CityInfo( "Britain", "Sweet Dreams Inn", 1496, 1628, 10 )
			};

		public static void EventSink_AccountLogin( AccountLoginEventArgs e )
		{
            // The per-address limit applies only when IPLimiter.SocketBlock is false; with its
            // default of true this check is skipped.
            if (!IPLimiter.SocketBlock && !IPLimiter.Verify(e.State.Address))
            {
                e.Accepted = false;
                e.RejectReason = ALRReason.InUse;
                AccountLog.Log(AccountLogType.AccountLoginReject_IPLimit, e.State.Address.ToString());
                return;
            }

            string un = e.Username;
            string pw = e.Password;

            e.Accepted = false;

            // The lookup happens before the database-alive check, so a down database is reported
            // as DatabaseDown and not as an invalid user.
            Account acct = Accounts.GetAccount(un);
            if (!ME.Database.Database.Alive)
            {
                e.RejectReason = ALRReason.DatabaseDown;
                e.Accepted = false;
                return;
            }
            if (acct == null)
            {
                e.RejectReason = ALRReason.Invalid;
                e.Accepted = false;
                AccountLog.Log(AccountLogType.AccountLoginReject_BadUser, un);
            }
            else if (!acct.CheckPassword(pw))
            {
                e.RejectReason = ALRReason.BadPass;
                e.Accepted = false;
                AccountLog.Log(AccountLogType.AccountLoginReject_BadPass, acct);
                // Goes through the setter, so the new count is written to the database. The
                // property is a byte, so in an unchecked context 255 plus one gives 0.
                acct.BadLogins += 1;
            }
            else if (acct.Blocked)
            {
                // A blocked account is reported as blocked only after its password has matched.
                e.RejectReason = ALRReason.Blocked;
                e.Accepted = false;
                AccountLog.Log(AccountLogType.AccountLoginReject_Block, acct);
            }
            else
            {
                // Reloads the characters so that Count reflects the current chars rows for this
                // server type.
                acct.LoadMobiles();
                //No chars for this server
                if (acct.Count == 0)
                {
                    e.RejectReason = ALRReason.NoChars;
                    e.Accepted = false;
                    AccountLog.Log(AccountLogType.AccountLoginReject_NoChars, acct);
                }
                else
                {
                    AccountLog.Log(AccountLogType.AccountLoginAccess, acct);
                    e.State.Account = acct;
                    e.Accepted = true;
                    // The setter writes the new last-login time to the database.
                    acct.LastLogin = DateTime.Now;
                }
            }
            // Reached for a bad user, a bad password, a block and no characters. The IP-limit and
            // database-down rejections return earlier and are not registered.
            if (!e.Accepted)
				AccountAttackLimiter.RegisterInvalidAccess( e.State );
		}

        /// <summary>
        /// Accepts whenever the username resolves to an account; the password is not checked in
        /// this handler.
        /// </summary>
        public static void EventSink_GameLogin(GameLoginEventArgs e)
        {
            string un = e.Username;

            Account acct = Accounts.GetAccount(un);
            if (acct == null)
            {
                e.Accepted = false;
                return;
            }
        
            e.State.Account = acct;
            e.Accepted = true; 

            e.CityInfo = StartingCities;
        }
	}
}

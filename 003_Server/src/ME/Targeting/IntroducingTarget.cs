/*
 * Lets a player remember the name another player gave. After targeting, TryMemorizeName records
 * the name on the targeted player's known-by list, or on a separate list used while that player is
 * dressed up.
 */
using System;
using Server.Targeting;
using Server.Network;
using Server.Mobiles;
using Server.ME.Misc;

namespace Server.ME.Targeting
{
	public class IntroducingTarget : Target
	{
		private string m_name;

		public IntroducingTarget( string name ) : base( 10, false )
		{
			m_name = name;
		}

		protected override void OnTarget( Mobile from, object targeted )
		{
            // Self is ruled out before the type check, so targeting oneself gets its own message.
            if (from.Equals(targeted))
            {
                from.SendMessage("Du kennst deinen eigenen Namen schon");
                return;
            }

            if (!(targeted is PlayerMobile))
            {
                from.SendMessage("Du kannst dir nur Namen von anderen Spielern merken");
                return;
            }

            TryMemorizeName((PlayerMobile)from, (PlayerMobile)targeted, m_name);
		}

        public static void TryMemorizeName(PlayerMobile source, PlayerMobile targ, string name)
        {
            #region Konditionen prüfen
            #region Scripter-Check
            // Staff sources, GM targets and disguised targets store nothing and get only a
            // message.
            if ( source.AccessLevel > AccessLevel.Player )
            {
                source.SendMessage("Du musst dir als Staffler keine Namen merken");
                return;
            }
            #endregion
            #region Scripter Check
            if ( targ.IsGM )
            {
                source.SendMessage("Du musst dir die Namen von Stafflern nicht merken");
                return;
            }
            #endregion
            #region Disguised-Check
            if ( targ.Disguised )
            {
                source.SendMessage("Du kannst dir die Namen von vermummten Spielern nicht merken.");
                return;
            }
            #endregion
            #endregion
            // The compare ignores case. A name matching the real name is stored without the name
            // argument; any other name is passed along with the source.
            if (targ.Name.ToLower().Equals(name.ToLower()))
            {
                if (targ.DressedUp)
                {
					targ.AddCharToDressedUpKnownByList(source);
                }
                else
                {
					targ.AddCharToKnownByList(source);
                }
            }
            else 
            {
                if (targ.DressedUp)
                {
					targ.AddCharToDressedUpKnownByList(source,name);
                }
                else
                {
					targ.AddCharToKnownByList(source, name);
                }
            }

            // Sent after either branch, whether the real name or a different one was stored.
            source.SendMessage("Ihr habt euch den Namen gemerkt");
        }
	}
}

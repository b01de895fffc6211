/*
 * Shows staff a who-style gump of online event team members: BuildList walks every connected
 * session, keeps characters carrying either quest access flag, and sorts them with the comparer
 * before the gump opens at its first page.
 */
using System;
using System.Collections;
using Server.Network;
using Server.Targeting;
using Server.Gumps;
using Server.Multis;

namespace Server.ME.Commands
{
	class EventMemberList
	{
		[Usage("EventlerListe")]
        [Description("Zeigt eine List aller Eventler an, die gerade Ingame sind")]
        public static void EventlerListe_OnCommand(CommandEventArgs args)
        {
            args.Mobile.SendGump(new WhoGump(args.Mobile, BuildList(args.Mobile), 0));
        }

        public static ArrayList BuildList(Mobile owner)
        {
            ArrayList list = new ArrayList();

            foreach (NetState state in NetState.Instances)
            {
                Mobile m = state.Mobile;

                if (m != null)
                {
                    if ((m.AccessFlags & (ulong)AccessFlag.AccessibleForQuest) != 0 || (m.AccessFlags & (ulong)AccessFlag.AccessibleForQuestTeamleiter) != 0)
                    {
                        // Hidden members appear only to themselves or to a viewer with a higher
                        // access level.
                        if (m == owner || !m.Hidden || owner.AccessLevel > m.AccessLevel)
                            list.Add(m);
                    }
                }
            }

            list.Sort(EventMemberList.InternalComparer.Instance);

            return list;
        }

        private class InternalComparer : IComparer
		{
			public static readonly IComparer Instance = new InternalComparer();

			public InternalComparer()
			{
			}

			public int Compare(object x, object y)
			{
				// Nulls sort before any mobile.
				if ( x == null && y == null )
					return 0;
				else if ( x == null )
					return -1;
				else if ( y == null )
					return 1;

				Mobile a = x as Mobile;
				Mobile b = y as Mobile;

				if ( a == null || b == null )
					throw new ArgumentException();

				// Higher access levels sort first; equal levels fall back to a case-insensitive
				// name order, so alpha and Beta list as alpha, Beta.
				if ( a.AccessLevel > b.AccessLevel )
					return -1;
				else if ( a.AccessLevel < b.AccessLevel )
					return 1;

				return Insensitive.Compare( a.Name, b.Name );
			}
		}
	}
}

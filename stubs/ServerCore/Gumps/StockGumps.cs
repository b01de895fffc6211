// Stand-in for the game-server engine's stock gumps (not part of this repository): the who list that the shard
// sends itself, and the command handlers that HandlerDefinition registers on the other stock gumps.
using System;
using System.Collections;
using Server.Network;
using Server.Scripts.Commands;

namespace Server.Gumps
{
	/// <summary>
	/// The list of mobiles (by default every playing character), one label each.
	/// </summary>
	public class WhoGump : Gump
	{
		public static void WhoList_OnCommand( CommandEventArgs e )
		{
			ArrayList list = new ArrayList();

			foreach ( NetState state in NetState.Instances )
			{
				if ( state.Mobile != null )
					list.Add( state.Mobile );
			}

			e.Mobile.SendGump( new WhoGump( e.Mobile, list, 0 ) );
		}

		public WhoGump( Mobile owner, ArrayList mobiles, int page ) : base( 30, 30 )
		{
			AddBackground( 0, 0, 300, 40 + mobiles.Count * 20, 5054 );
			AddLabel( 10, 10, 0, String.Format( "{0} online", mobiles.Count ) );

			for ( int i = 0; i < mobiles.Count; ++i )
			{
				Mobile m = (Mobile)mobiles[i];

				AddLabel( 10, 30 + i * 20, 0, String.Format( "{0} ({1})", m.Name, m.AccessLevel ) );
			}
		}
	}

	public class AdminGump
	{
		public static void Admin_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class ClientGump
	{
		/// <summary>
		/// The shard's member: stops following (ME/Commands/Folgen.cs).
		/// </summary>
		public static void FolgenStop_OnCommand( CommandEventArgs e ){ Server.ME.Commands.Folgen.Folgenstop_OnCommand( e ); }
	}

	public class AddGump
	{
		public static void AddMenu_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}
}

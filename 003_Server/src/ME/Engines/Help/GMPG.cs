/*
 * Shows the GM call list as a paged gump of GMPageVerwaltung parts. m_rows keeps the raw database
 * rows in the same order as the parts. When the reply button on a part is pressed, the row for
 * that part's index is fetched and the list is re-sent. The call's visible flag is then checked,
 * and a GMPageDetail gump opens only for a call still marked 1. Every read is logged.
 */
#region Using Directives
using System.Collections;

using Server;
using Server.Gumps;
using Server.Items;
using Server.Network;
using Server.Targeting;

using Server.ME.Commands;
using Server.ME.Database;
using Server.ME.Gumps;
using Server.ME.Logging;
#endregion

namespace Server.ME.Engines.Help
{
	public class GMPG : DynamicPageGump
	{
		/// <summary>
		/// Set by ReadPages right after construction. Each entry is an object[] of callid,
		/// responsible, call type, call time and charid, with the same index as its part.
		/// </summary>
		internal ArrayList m_rows;

		public GMPG( ArrayList parts ) :  base( 25, 25, parts, 16, 10, 26, 20, 60, 20, 554, 555, 518, 519, 22, -4, 50, 14, "Seite {0} von {1}" )
		{
		}

		public override void SetPage0()
		{
			// With no parts, only a fixed-size background is drawn, with no headers or columns.
			if ( m_Count == 0 )
			{
				AddBackground( 0, 0, 615, 450, 561 );
			}
			else
			{
				AddBackground( 0, 0, CalculateWidth(), CalculateHeight(), 561 );

				AddLabel( 25, 15, 1000, "B.U.S.S. für GMs - Die GM Verwaltung für Rufe" );
				AddLabel( 42, 38, 1000, "ID" );
				AddLabel( 145, 38, 1000, "Page von (ID)" );
				AddLabel( 328, 38, 1000, "Abteilung" );
				AddLabel( 465, 38, 1000, "Datum" );

				// The four column backgrounds line up under the ID, caller, department and date
				// headers, and each is 95 shorter than the whole gump.
				AddBackground( 23, 56, 53, CalculateHeight() - 95, 9300 );
				AddBackground( 82, 56, 222, CalculateHeight() - 95, 9300 );
				AddBackground( 310, 56, 93, CalculateHeight() - 95, 9300 );
				AddBackground( 412, 56, 142, CalculateHeight() - 95, 9300 );
			}
		}

		public override void OnPartResponse( NetState sender, RelayInfo info, int partidx )
		{
			switch ( info.ButtonID )
			{
				// Button 3 is the reply button that each GMPageVerwaltung part places at its top
				// right.
				case 3:
					try
					{
						// Always 0, so the detail row is the row kept for partidx.
						int result = 0;
						object[] row = (object[])m_rows[partidx + result];

                        // The list is re-sent first, so it stays open whether the detail gump or a
                        // message follows.
                        sender.Mobile.SendGump(this);
                        object[][] dbResult = Database.Database.ExecuteQuery("SELECT visible FROM calls WHERE callid={0}", row[0].ToString());
                        // Only a visible value of 1 opens the detail gump; any other value is
                        // reported as a call already being handled.
                        if (!Database.Database.IsEmptyResult(dbResult) && (sbyte)dbResult[0][0] == 1)
                        {
                            sender.Mobile.SendGump(new GMPageDetail(
                                sender.Mobile,
                                row[0].ToString(),
                                row[1],
                                row[2].ToString(),
                                row[3],
                                row[4].ToString())
                                );
                        }
                        else
                        {
                            sender.Mobile.SendMessage("Der Ruf ist schon in Bearbeitung.");
                        }
						// Logged even when the call is already being handled, because the log line
						// comes after both branches.
						CharLog.Log( LoggingService.support, CharLogType.BUSScallRead, sender.Mobile, row[0].ToString() );
					}
					catch
					{
						// Any exception here, including an index outside the rows, is reported as an
						// already deleted call.
						sender.Mobile.SendMessage( "Der Ruf wurde bereits gelöscht." );
					}
					break;
				// Button 0 closes the list without doing anything.
				case 0:
					break;
			}
		}
	}
}

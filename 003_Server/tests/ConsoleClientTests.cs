/*
 * Checks that the console client shows what the server sends and can answer it. Targets, context
 * menus, prompts and gumps each come out as a tagged line, and lines such as "/target", "/menu",
 * "/gump" and "/cancel" answer them. A gump answer carries its button, the switches that are set
 * and the text entries together, as one reply.
 */
using System;
using System.Text.RegularExpressions;
using Server.ME;
using Server.Mobiles;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The console client: what the character is shown (gumps, targets, context menus, prompts) and how it answers.
	/// </summary>
	[Collection( "Server" )]
	public class ConsoleClientTests
	{
		[Fact]
		public void TargetsMenusAndPromptsAreShownAndAnswered()
		{
			ConsoleClient client = Login( 9201, "Frodo" );
			PlayerMobile pm = client.State.Mobile;
			string serial = Hex( pm );

			Assert.Contains( "[target] InternalTarget", ServerFixture.Run( client, "[i" ) );
			Assert.Contains( "[message] Ihr koennt nur Gegenstaende identifizieren", ServerFixture.Run( client, "/target " + serial ) );
			Assert.Null( pm.Target );

			Match entry = Regex.Match( ServerFixture.Run( client, "/menu " + serial ), @"\[menu\] (\d+): Befehle > Positionsanzeige" );
			Assert.True( entry.Success );
			Assert.Contains( "[message] Ihr seid bei", ServerFixture.Run( client, "/menu " + entry.Groups[1].Value ) );

			// Several lines are run in order: the command, then a map target, after which a prompt
			// is open.
			Assert.Contains( "[prompt] MapErrorPrompt", ServerFixture.Run( client, "[MarkMapError", "/target 1000 1000 0" ) );
			ServerFixture.Run( client, "/cancel" );
			Assert.Null( pm.Prompt );
		}

		[Fact]
		public void GumpAnswerCarriesTheSwitchesAndTextEntries()
		{
			ConsoleClient client = Login( 9202, "Sam" );
			Sql( "DELETE FROM calls WHERE charid=9202" );

			Assert.Contains( "(btn 3 Ruf senden) | Art der Nachricht: | (radio 10 Technik)", ServerFixture.Run( client, "[Hilfe" ) );
			// Button 3 is sent with switch 10 (the Technik radio) set and text entry 5 filled.
			ServerFixture.Run( client, "/gump 3 10 5=Mein Pferd steckt fest" );

			object[][] call = null;
			// The call is written later than the gump reply, so the query is polled until a row
			// appears. The last result is kept in call.
			WaitUntil( () => !ME.Database.Database.IsEmptyResult( call = ME.Database.Database.ExecuteQuery( "SELECT call_type, message FROM calls WHERE charid=9202" ) ) );

			// The Technik radio is stored as call type "T".
			Assert.Equal( "T", call[0][0] );
			Assert.Equal( "Mein Pferd steckt fest", call[0][1] );
			Assert.Empty( client.State.Gumps );
		}
	}
}

/*
 * Logs in staff characters through ConsoleClient, runs bracket commands with their target replies,
 * and then inspects the world. The tests cover a static placed by AddStatic, an item that is
 * moved, recoloured and unflagged, and teleporters written to a file and read back. A script file
 * compiled at run time must also register a new command through its Initialize.
 */
using System;
using Server.Items;
using Server.ME;
using Server.Network;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests
{
	/// <summary>
	/// The typed commands that build and change the world's items.
	/// </summary>
	[Collection( "Server" )]
	public class WorldCommandTests
	{
		[Fact]
		public void AddStaticPlacesTheTileWhereTargeted()
		{
			ConsoleClient client = Login( 9181, "Baumeister", AccessFlag.Admin );

			// The target reply gives x y z; the loop below returns on the first Static in
			// World.Items with that ID at that point.
			ServerFixture.Run( client, "[AddStatic 0x1A2B", "/target 1470 1610 0" );

			foreach ( Item item in World.Items.Values )
			{
				if ( item is Static && item.ItemID == 0x1A2B && item.Location == new Point3D( 1470, 1610, 0 ) )
					return;
			}
			Assert.True( false, "no static placed" );
		}

		[Fact]
		public void ItemTweaksMoveRecolourAndUnflag()
		{
			ConsoleClient client = Login( 9182, "Dekorateur", AccessFlag.Admin );
			Item vase = new Item( 0xB45 ), tuch = new Item( 0x175D );
			vase.MoveToWorld( new Point3D( 1480, 1620, 0 ), Map.Mittelerde );
			tuch.MoveToWorld( new Point3D( 1481, 1620, 0 ), Map.Mittelerde );
			tuch.Hue = 33;
			vase.MEFlags = 5;

			// XMove shifts the target by the x,y offset: 1480 + 2 and 1620 − 1 give 1482,1619,
			// with z unchanged.
			ServerFixture.Run( client, "[XMove 2,-1", Target( vase ) );
			// The colour comes from the first target and goes onto the second, so the vase takes
			// tuch's hue 33.
			ServerFixture.Run( client, "[CopyColor", Target( tuch ), Target( vase ) );
			ServerFixture.Run( client, "[RemoveItemFlags", Target( vase ), "/cancel" );

			Assert.Equal( new Point3D( 1482, 1619, 0 ), vase.Location );
			Assert.Equal( 33, vase.Hue );
			Assert.Equal( 0, (int)vase.MEFlags );
		}
		[Fact]
		public void TeleporterSyncExportsAndImportsTheTeleporters()
		{
			ConsoleClient client = Login( 9183, "Torwaechter", AccessFlag.Admin );
			// The assignment replaces the Admin flag set at login instead of adding to it.
			client.State.Mobile.AccessFlags = (ulong)AccessFlag.TechAdmin;
			Teleporter tele = new Teleporter();
			tele.MoveToWorld( new Point3D( 1490, 1630, 0 ), Map.Mittelerde );
			tele.PointDest = new Point3D( 1200, 1300, 5 );
			tele.MapDest = Map.Mittelerde;

			ServerFixture.Run( client, "[TeleporterSync export teleporter.bin" );
			Assert.Contains( "Teleporter erfolgreich importiert", ServerFixture.Run( client, "[TeleporterSync import teleporter.bin" ) );

			// The import removes the exported teleporter and creates a new one with its location
			// and destination; the loop below finds that new one.
			Assert.True( tele.Deleted );
			foreach ( Item item in World.Items.Values )
			{
				if ( item is Teleporter && item.Location == new Point3D( 1490, 1630, 0 ) )
				{
					Assert.Equal( new Point3D( 1200, 1300, 5 ), ((Teleporter)item).PointDest );
					return;
				}
			}
			Assert.True( false, "no teleporter imported" );
		}
		[Fact]
		public void DynamicCompileLoadsAScriptThatRegistersItsCommand()
		{
			ConsoleClient client = Login( 9184, "Skripter", AccessFlag.Admin );
			client.State.Mobile.AccessFlags = (ulong)AccessFlag.TechAdmin;
			// Writes the script into the working directory; its static Initialize registers Probe,
			// so the later [Probe answers only if the compile ran Initialize.
			System.IO.File.WriteAllText( "Probe.cs", "namespace Probe { public class ProbeCommand { public static void Initialize() { Server.Commands.Register( \"Probe\", Server.AccessFlag.None, new Server.CommandEventHandler( Probe_OnCommand ) ); } public static void Probe_OnCommand( Server.CommandEventArgs e ) { e.Mobile.SendMessage( \"Probe geladen\" ); } } }" );

			Assert.Contains( "Neue Scripts erfolgreich geladen", ServerFixture.Run( client, "[DynamicCompile Probe.cs" ) );
			Assert.Contains( "Probe geladen", ServerFixture.Run( client, "[Probe" ) );
		}
	}
}

// Stand-in for the game-server engine's stock command scripts (not part of this repository): the handlers that
// ME/Commands/HandlerDefinition.cs registers. A handler the shard only registers reports that it ran; the members
// the shard calls itself (BroadcastMessage, GetPropertyInfo, SetValue) and the plain ones (Where, Echo, Save,
// the staff and broadcast messages) do their work.
using System;
using System.Globalization;
using System.Reflection;
using Server.Network;

namespace Server.Scripts.Commands
{
	public class CommandHandlers
	{
		/// <summary>
		/// The stand-in's answer to a command that is only registered.
		/// </summary>
		public static void Ran( CommandEventArgs e )
		{
			e.Mobile.SendMessage( "{0} ausgeführt.", e.Command );
		}

		/// <summary>
		/// Sends the message to every playing character of at least that access level.
		/// </summary>
		public static void BroadcastMessage( AccessLevel ac, int hue, string message )
		{
			foreach ( NetState state in NetState.Instances )
			{
				if ( state.Mobile != null && state.Mobile.AccessLevel >= ac )
					state.Mobile.SendMessage( hue, message );
			}
		}

		public static void Befehle_OnCommand( CommandEventArgs e ){ Server.ME.Commands.Befehle.Befehle_OnCommand( e ); }

		public static void Where_OnCommand( CommandEventArgs e )
		{
			Mobile m = e.Mobile;

			m.SendMessage( "Ihr seid bei {0} {1} {2} in {3}.", m.X, m.Y, m.Z, m.Map );
		}

		public static void Echo_OnCommand( CommandEventArgs e ){ e.Mobile.SendMessage( e.ArgString ); }
		public static void Save_OnCommand( CommandEventArgs e ){ World.Save(); }
		public static void StaffMessage_OnCommand( CommandEventArgs e ){ BroadcastMessage( AccessLevel.Counselor, e.Mobile.SpeechHue, String.Format( "[{0}] {1}", e.Mobile.Name, e.ArgString ) ); }
		public static void BroadcastMessage_OnCommand( CommandEventArgs e ){ BroadcastMessage( AccessLevel.Player, 0x482, String.Format( "Nachricht von {0}: {1}", e.Mobile.Name, e.ArgString ) ); }

		public static void Go_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void DropHolding_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void GetFollowers_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void ClearFacet_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void ShaveHair_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void ShaveBeard_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Animate_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Move_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Client_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Sound_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void ViewEquip_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void DumpTimers_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void CountObjects_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void ProfileWorld_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void TraceInternal_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void PacketProfiles_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void TimerProfiles_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void SetProfiles_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Light_OnCommand( CommandEventArgs e ){ Ran( e ); }
		public static void Stats_OnCommand( CommandEventArgs e ){ Ran( e ); }
	}

	[Flags]
	public enum PropertyAccess
	{
		Read = 0x01,
		Write = 0x02,
		ReadWrite = Read | Write
	}

	public class Properties
	{
		public static void Props_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }

		/// <summary>
		/// The public property of that name (any case) on obj, if it allows the access; else null and the reason.
		/// </summary>
		public static PropertyInfo GetPropertyInfo( Mobile from, ref object obj, string propertyName, PropertyAccess access, ref string failReason )
		{
			// The from argument is unused here. Any public instance property of that name, in any
			// case, is returned whatever the caller's access level and without any CommandProperty
			// attribute being required. The engine's Properties class refuses a property that
			// lacks that attribute or sits above the caller's level.
			PropertyInfo p = obj.GetType().GetProperty( propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase );

			if ( p == null )
				failReason = "Property not found.";
			else if ( ((access & PropertyAccess.Read) != 0 && !p.CanRead) || ((access & PropertyAccess.Write) != 0 && !p.CanWrite) )
				failReason = "Property cannot be accessed.";
			else
				return p;

			return null;
		}

		/// <summary>
		/// Sets the property from its text: enum names, 0x... hex numbers, or values in the property's own type.
		/// </summary>
		public static string SetValue( Mobile from, object obj, string name, string value )
		{
			string failReason = "";
			PropertyInfo p = GetPropertyInfo( from, ref obj, name, PropertyAccess.Write, ref failReason );

			if ( p == null )
				return failReason;

			try
			{
				Type t = p.PropertyType;
				object v;

				// Only enums, lowercase 0x hex numbers and types that Convert.ChangeType handles
				// are read here. A Point3D, TimeSpan or Map property fails with the exception's
				// message, whereas the engine's SetValue parses such types.
				if ( t.IsEnum )
					v = Enum.Parse( t, value, true );
				else if ( value.StartsWith( "0x" ) )
					v = Convert.ChangeType( Convert.ToInt64( value.Substring( 2 ), 16 ), t );
				else
					v = Convert.ChangeType( value, t, CultureInfo.InvariantCulture );

				p.SetValue( obj, v, null );
				return "Property has been set.";
			}
			catch ( Exception e )
			{
				return e.Message;
			}
		}
	}

	public class Statics
	{
		public static void FreezeSingle_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void Freeze_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void FreezeTestOnlyNoFreeze_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void ForceFreeze_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void FreezeMap_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void FreezeWorld_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void Unfreeze_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void UnfreezeMap_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void UnfreezeWorld_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class Batch
	{
		public static void Batch_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class MovementPath
	{
		public static void Path_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class FlipCommandHandlers
	{
		public static void Flip_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class Wipe
	{
		public static void WipeAll_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void WipeItems_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void WipeNPCs_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void WipeMultis_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class ClientCommands
	{
		public static void NudgeSelfDown_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void NudgeSelfUp_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class Add
	{
		public static void Tile_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void TileRXYZ_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void TileXYZ_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void TileZ_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class SkillsCommand
	{
		public static void SetSkill_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void GetSkill_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void SetAllSkills_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class Dupe
	{
		public static void Dupe_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
		public static void DupeInBag_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}

	public class Docs
	{
		public static void DocGen_OnCommand( CommandEventArgs e ){ CommandHandlers.Ran( e ); }
	}
}

namespace Server.Scripts.Export
{
	public class ExportCommand
	{
		public static void Export_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}
}

namespace Server.Engines.PartySystem
{
	public class Party
	{
		public static void ListenToParty_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}
}

namespace Server.Items
{
	public class WayPoint
	{
		public static void WayPointSeq_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}
}

namespace Server.Mobiles
{
	public class GlobalTownCrierEntryList
	{
		public static void TownCriers_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}
}

namespace Server.Misc
{
	public class ConvertPlayers
	{
		public static void Convert_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}

	public class VisibilityList
	{
		public static void Vis_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
		public static void VisList_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
		public static void VisClear_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}

	public class AutoSave
	{
		public static void SetSaves_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}

	public class AutoRestart
	{
		public static void Restart_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}

	public class FindByName
	{
		public static void FindByName_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}

	public class NameVerification
	{
		public static void ValidateName_OnCommand( CommandEventArgs e ){ Server.Scripts.Commands.CommandHandlers.Ran( e ); }
	}
}

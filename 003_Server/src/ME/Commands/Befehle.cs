/*
 * Sends the caller one line for each registered command they may use, sorted by name. Each line
 * shows the prefix and the Usage text, or the name when there is none, followed by the Description
 * when there is one; both are read from attributes on the handler method.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Server.ME.Commands
{
	/// <summary>
	/// The shard's command list: every command the caller may use, with its usage and
	/// description.
	/// </summary>
	public class Befehle
	{
		[Usage("Befehle")]
		[Description("Listet alle Befehle auf, die man benutzen darf")]
		public static void Befehle_OnCommand( CommandEventArgs args )
		{
			// The keys are copied into a list because a Hashtable has no order of its own. The
			// sort ignores case, like the table's own lookup.
			ArrayList names = new ArrayList( Server.Commands.Entries.Keys );
			names.Sort( StringComparer.OrdinalIgnoreCase );

			args.Mobile.SendMessage( "Befehle:" );

			foreach ( string name in names )
			{
				CommandEntry entry = (CommandEntry)Server.Commands.Entries[name];

				// Uses the same access check that Commands.Handle makes before running a command,
				// so the list holds exactly the commands this caller can run.
				if ( !Server.Commands.CanUse( args.Mobile, entry.AccessFlag ) )
					continue;

				// The attributes are read from the handler's method. A handler method without
				// them, such as a lambda, is listed by name alone with no description.
				MethodInfo method = entry.Handler.Method;
				UsageAttribute usage = (UsageAttribute)Attribute.GetCustomAttribute( method, typeof( UsageAttribute ) );
				DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute( method, typeof( DescriptionAttribute ) );

				// With prefix [ and the Sprache command, the line reads [Sprache [<Sprache>]
				// followed by " - " and its description.
				args.Mobile.SendMessage( "{0}{1}{2}", Server.Commands.CommandPrefix, ( usage != null ? usage.Usage : name ), ( description != null ? " - " + description.Description : "" ) );
			}
		}
	}
}

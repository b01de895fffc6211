/*
 * Lists or toggles the caller's languages through LanguageUtility. With no argument it names each
 * language the caller understands. Otherwise it parses the name case-insensitively, then forgets
 * the language if the caller knows it and learns it if not.
 */
using System;
using Server.ME.Misc;

namespace Server.ME.Commands
{
	/// <summary>
	/// Test-server command: learn or forget a language, to try the language commands.
	/// </summary>
	public class Sprache
	{
		[Usage("Sprache [<Sprache>]")]
		[Description("Zeigt die eigenen Sprachen an, bzw lernt oder vergisst <Sprache> (Sindarin, Dark, Khuzdul, Quenya, Rohirrim)")]
		public static void Sprache_OnCommand( CommandEventArgs args )
		{
			Mobile from = args.Mobile;
			Languages lang;

			if ( args.Arguments.Length == 0 )
			{
				// Walks every value of the Languages enum. Each value the caller understands is
				// reported by its long name.
				foreach ( Languages known in Enum.GetValues( typeof( Languages ) ) )
				{
					// Text is left out of the list even when the caller understands it.
					if ( known != Languages.Text && LanguageUtility.UnderstandsLanguage( known, from ) )
						from.SendMessage( "Ihr sprecht {0}", LanguageUtility.GetLongName( known ) );
				}
				return;
			}

			try
			{
				// Case is ignored, so sindarin and SINDARIN both match. A name that is not in the
				// enum throws ArgumentException, and the caller gets the usage line.
				lang = (Languages)Enum.Parse( typeof( Languages ), args.Arguments[0], true );
			}
			catch ( ArgumentException )
			{
				from.SendMessage( "Usage: Sprache [Sindarin | Dark | Khuzdul | Quenya | Rohirrim]" );
				return;
			}

			// The same command both learns and forgets, so a second call with the same name undoes
			// the first.
			if ( LanguageUtility.UnderstandsLanguage( lang, from ) )
			{
				LanguageUtility.ForgetLanguage( lang, from );
				from.SendMessage( "Ihr habt {0} vergessen", LanguageUtility.GetLongName( lang ) );
			}
			else
			{
				LanguageUtility.LearnLanguage( lang, from );
				from.SendMessage( "Ihr habt {0} gelernt", LanguageUtility.GetLongName( lang ) );
			}
		}
	}
}

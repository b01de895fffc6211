/*
 * Two groups of player commands, one command per language in each group. The first group speaks
 * the rest of the command line once in a given language through DoRaceSpeech, which prefixes the
 * short language name and lets staff use any language. The second group toggles a character's
 * lasting speaking language through SwitchPermaLanguage, which falls back to the common language
 * when the same language is chosen again. Both groups refuse languages the character does not
 * understand according to LanguageUtility.
 */
using System;
using Server.Network;
using Server.Mobiles;
using Server.ME.Misc;

namespace Server.ME.Commands
{
	/// <summary>
	/// Contains commands for language
	/// </summary>
	public class LanguageCommands
	{
        #region Methods for using directly

        /// <summary>
        /// Each of these handlers only chooses the language; the spoken text is args.ArgString, the
        /// whole line after the command name.
        /// </summary>
        [Usage("sin <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der Rassensprache Sindarin sagen")]
        public static void Sin_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.Sindarin);
        }

        [Usage("khu <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der Rassensprache Khuzdul sagen")]
        public static void Khu_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.Khuzdul);
        }

		[Usage("dun <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der dunklen Sprache sagen")]
        public static void Dun_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.Dark);
        }

		[Usage("que <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der Rassensprache Quenya sagen")]
        public static void Que_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.Quenya);
        }

		[Usage("roh <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der Rassensprache Rohiric sagen")]
        public static void Roh_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.Rohirrim);
        }

		[Usage("nor <Satz>")]
		[Description("Lässt den eigenen Charakter <Satz> in der Gemeinsprache sagen")]
        public static void Nor_OnCommand(CommandEventArgs args)
        {
            DoRaceSpeech(args, Languages.CommonLanguage);
        }

        /// <summary>
        /// The text is spoken as "(&lt;short name&gt;) &lt;text&gt;" as regular speech in the
        /// caller's speech hue, and the language value is passed along with it.
        /// </summary>
        public static void DoRaceSpeech(CommandEventArgs args, Languages lang)
		{
			PlayerMobile player = args.Mobile as PlayerMobile;

			// Staff above Player skip the understanding check and can speak every language.
			if ( LanguageUtility.UnderstandsLanguage( lang, player ) ||
                 player.AccessLevel > AccessLevel.Player )
			{
                // The shared empty array is passed as the keyword list, so no keywords are
                // attached to this speech.
                player.DoSpeech(String.Format("({0}) {1}", LanguageUtility.GetShortName(lang), args.ArgString),
                                m_EmptyIntArray,
                                MessageType.Regular,
                                player.SpeechHue,
                                lang);
			}
			else
			{
				player.SendMessage( "Du beherrscht diese Sprache nicht" );
			}
        }

        [Usage("sinp")]
        [Description("Stellt die vom eigenen Char verwendete Sprache auf Sindarin, bzw wieder auf die normale Sprache zurück")]
        public static void SinP_OnCommand(CommandEventArgs args)
        {
            // A caller that is not a PlayerMobile is ignored without any message.
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.Sindarin);
        }

        [Usage("khup")]
        [Description("Stellt die vom eigenen Char verwendete Sprache auf Khuzdul, bzw wieder auf die normale Sprache zurück")]
        public static void KhuP_OnCommand(CommandEventArgs args)
        {
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.Khuzdul);
        }

        [Usage("dunp")]
        [Description("Stellt die vom eigenen Char verwendete Sprache auf die dunkle Sprache, bzw wieder auf die normale Sprache zurück")]
        public static void DunP_OnCommand(CommandEventArgs args)
        {
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.Dark);
        }

        [Usage("quep")]
        [Description("Stellt die vom eigenen Char verwendete Sprache auf Quenya, bzw wieder auf die normale Sprache zurück")]
        public static void QueP_OnCommand(CommandEventArgs args)
        {
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.Quenya);
        }

        [Usage("rohp")]
        [Description("Stellt die vom eigenen Char verwendete Sprache auf Rohiric, bzw wieder auf die normale Sprache zurück")]
        public static void RohP_OnCommand(CommandEventArgs args)
        {
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.Rohirrim);
        }

        /// <summary>
        /// If the common language is already set, norp takes the reset branch of
        /// SwitchPermaLanguage and just repeats the common-language message.
        /// </summary>
        [Usage("norp")]
        [Description("Stellt die vom Char verwendete Sprache wieder auf die normale Sprache zurück")]
        public static void NorP_OnCommand(CommandEventArgs args)
        {
            PlayerMobile player = args.Mobile as PlayerMobile;

            if (player != null)
                SwitchPermaLanguage(player, Languages.CommonLanguage);
        }

		/// <summary>
		/// Toggle rule: choosing the language already set resets to the common language, with no
		/// understanding check. Any other language is set only if the character understands it. For
		/// example, with Sindarin set, sinp again gives the common language, while khup without
		/// knowledge of Khuzdul is refused and Sindarin stays.
		/// </summary>
		public static void SwitchPermaLanguage( PlayerMobile mob, Languages lang )
		{
			if ( mob.PermaLanguage == lang )
			{
				mob.PermaLanguage = Languages.CommonLanguage;
				mob.SendMessage( "Ihr sprecht nun wieder die Gemeinsprache" );
			}
			else
			{
				if ( LanguageUtility.UnderstandsLanguage( lang, mob ) )
				{
					mob.PermaLanguage = lang;
					mob.SendMessage( "Ihr sprecht nun {0}.", LanguageUtility.GetLongName ( lang ) );
				}
				else
				{
					mob.SendMessage( "Ihr beherrscht diese Sprache nicht" );
				}
			}
		}

		/// <summary>
		/// One zero-length array shared by every DoRaceSpeech call instead of creating a new one
		/// each time.
		/// </summary>
		private static int[] m_EmptyIntArray = new int[0];
        #endregion
	}
}

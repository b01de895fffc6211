/*
 * Keeps six sets of sample sentences and the helpers for the languages a mobile knows. Initialize
 * fills the sentence sets. GetRandomSentence maps a Languages value to a set index and returns one
 * random line from that set, so Initialize must run before any sentence is asked for.
 * UnderstandsLanguage, LearnLanguage and ForgetLanguage treat KnownLanguages as a bit mask, and
 * ForgetLanguage also resets a player's permanent language. The name lookups return German display
 * names.
 */
using System;
using Server.ME.Commands;
using Server.ME.Misc;
using Server.Targeting;
using Server;
using Server.Items;
using Server.Mobiles;

namespace Server.ME.Misc
{
	/// <summary>
	/// The class has only static members and is abstract, so it cannot be instantiated directly and
	/// is used through its type name.
	/// </summary>
	public abstract class LanguageUtility
	{
		/// <summary>
		/// Twelve entries, so any index used with this table must be in 0 to 11.
		/// </summary>
		public static readonly byte[] StartingLanguages = new byte[]{1, 33, 1, 1, 
			3, 3, 3, 9, 1, 1, 
			1, 1};

		/// <summary>
		/// Sentence sets at indices 0 to 5, null until Initialize runs. Each row is a string[]
		/// stored through array covariance, so a read must cast back to string, as
		/// GetRandomSentence(int, int) does.
		/// </summary>
		private static object[][] m_Samples;

		public static void Initialize()
		{
			// There are exactly six slots, matching the six indices the Languages overload can
			// pass; any other index throws IndexOutOfRangeException.
			m_Samples = new object[6][];

			// Set index per language, as GetRandomSentence(Languages, int) uses it: 0 is
			// CommonLanguage and any value without its own case, 1 Sindarin, 2 Dark, 3 Khuzdul, 4
			// Quenya, 5 Rohirrim.
			m_Samples[0] = new string[]{
				"Thrani batuma bana ribadyano kado.",
				"Thazanur lothban zimraphel tuza balid rapho!",
				"Batuma bolgo thrani gatta gowa-neg zabathani.",
				"Gula zimraphel zimraphel gatta rapho hlotha.",
				"Kado thrani batuma hamathullas.",
				"Galap tuza lothban zimraphel tuza gamakil.",
				"Tarazon gowa-neg gula tophin.",
				"Baduni traha thazanur kasto zimraphel gowa-neg!",
				"Zira bolgo banga gatta bara.",
				"Dalad hlotha bolgo lothban.",
				"Kasto karnin bathiba baduni baduni kasto rapho.",
				"Balid tuza zara lokhi kasto banga.",
				"Ogmarmin tarazon balid thapuc raza kado hlotha!",
				"Brando bathiba gula kado karnin bathiba balid.",
				"Zara zara galap lothban zimraphel tuza.",
				"Hamathullas baduni baduni traha brando karnin.",
				"Kasto gamakil galap lothban zimraphel tuza rapho.",
				"Labano aphin lothban zimraphel tuza sapuc!",
				"Brando raza baduni zira rapho aphin traha.",
				"Iabano baduni kasto baduni.",
				"Lothban zimraphel tuza gatta gatta labano.",
				"Tarazon zimraphel gatta rapho kasto tuza!",
				"Zabathani hlotha aphin thrani raza tuza zabathani.",
				"Tophin baduni bara zimraphel gula raza.",
				"Traha bathiba ribadyano zabathani batuma karnin lothban.",
				"Galap galap sapuc lothban ribadyano tophin ogmarmin.",
				"Aphin zira tuza batuma bana sapuc banga.",
				"Aphin batuma raza gatta kasto hlotha zimraphel.",
				"Tophin galap zimraphel gatta balid labano.",
				"Zira bathiba gula zara bara thapuc.",
				"Gatta ribadyano balid zimraphel gatta karnin gamakil!",
				"Zabathani balid bara labano thrani.",
				"Baduni batuma galap dalad aphin.",
				"Bara tuza rapho ribadyano.",
				"Dalad bolgo thrani gatta baduni raza ribadyano.",
				"Karnin rapho zira dalad galap karnin zira.",
				"Gatta raza tarazon baduni thapuc gowa-neg bathiba!",
				"Thazanur thrani karnin karnin!",
				"Banga galap zabathani kasto raza sapuc lothban.",
				"Thrani kado banga dalad lokhi lokhi bathiba.",
				"Zara baduni thapuc gowa-neg thrani gatta.",
				"Ogmarmin lothban gowa-neg thazanur raza thapuc lokhi?",
				"Raza balid baduni thapuc gowa-neg traha.",
				"Sapuc gamakil bolgo thrani gatta brando kasto.",
				"Tuza kado dalad raza tophin batuma zimraphel.",
				"Thapuc bolgo tuza gowa-neg bana labano gowa-neg!",
				"Gowa-neg zimraphel dalad galap ogmarmin hlotha.",
				"Balid bara tarazon balid ogmarmin thazanur brando!",
				"Thazanur zara ogmarmin bana balid.",
				"Batuma thapuc dalad thazanur thrani."};

			m_Samples[1] = new string[]{
				"Vellor cen Calith lothannon gonir ornith.",
				"Celdur adonnen nethian ú-wallin en Luinen.",
				"Durith arelloniel maellor Raich bellas.",
				"Boronil le cargil Hast-en-Elleth dûraweth.",
				"Meleg estent Vellorhir dîn tireur hên",
				"Nastel rogennen mîlaren rohenir morgonath.",
				"Salphir madedath Feoneth gostaren callon.",
				"Ardhon tithennen cen Menedol hithrennen.",
				"Dorwin i enyren gwothel morienath naur vîn.",
				"Goril had othradam mabon Caradhon angren.",
				"No fuinnen goreth laug edhilath.",
				"Mae i dalaf gwethodir cý diriel.",
				"Sad govannen miron othrada nîn.",
				"Im awarthach 'wilith Uilosath le.",
				"Tudor govedich Anfang uiniel Lhaw."};

			m_Samples[2] = new string[]{
				"Azg Durz",
				"Brakdaz miku",
				"Naz asha Badukk",
				"Shak bdka urshib",
				"Dushz Shwa tze",
				"Bakt za buktu",
				"Ku-thrak bub!",
				"Gragh isash at-gurz gulash lugshar logash.",
				"Rku pushash pushash.",
				"Nazg um gul lugshar gulash.",
				"Hurz at-gagh bugash ul-gash.",
				"Rai ishi ronk logash dash",
				"Shagash sha shai shar.",
				"Isash um dush dug.",
				"Lugshar alog dush.",
				"Lugshar shar isash sha pushash sha gimb!",
				"Gurz nazg ash alog hosh shar burz.",
				"Isash gragh alog um-ishi bag pazg!",
				"Alush ishi lug lug.",
				"Gimb gah rai lug.",
				"Alush u dug nazg hurz globai gul.",
				"Gurz u pushash!",
				"Isash gash hosh shar shul.",
				"Globai gragh rku bugash.",
				"Dug globai hosh rku ronk!",
				"At-gagh lug dash dush push dug alush.",
				"Durb gul at-bub at-burz logash!",
				"Hku nazg ul gimb.",
				"Hurz gash pushash hosh globai!",
				"Push rku sha durb burz dug durb!",
				"Gash sha thrak.",
				"Gah alog gulash alush.",
				"Shar um dash krash shar dash isash.",
				"Um-ishi shat bag gragh hai lugshar ronk.",
				"Globai gash bugash uk alush logash gulash.",
				"Glob dash gulash ash at-gul.",
				"Ku bugash shar globai!",
				"Glob um-ishi gulash gash thrak.",
				"At-durb bub hosh!",
				"Sha sha glob thrak um!",
				"Ku gulash um gash pushash!",
				"Bag uk bash gash pushash krash!",
				"Bugash dash gimb shagash at u rai!",
				"Shagash gragh at ul krash bash-u.",
				"Gul rku uk gash pushash.",
				"Bash um durb nazg gah krimp?",
				"Durb u-dug gragh at-gagh rku burz.",
				"Alog isash hurz push gurz.",
				"Bash shagash um-ishi krimp ku.",
				"Alush rku shar shar gul lai bag!",
				"Um-ishi gah shagash!",
				"At-gagh dash gah gimb!",
				"Gragh ku bub hurz krimp burz!",
				"Um ash at-gagh gimb.",
				"Krash ash ronk burz thrak alush at-gagh!",
				"Dash dash alog."};

			m_Samples[3] = new string[]{
				"Milakh kâr Dunil!",
				"Brak nîr la rakhu Toin.",
				"Bain Arâg melu Asbar gand.",
				"Terem mal erbu nâr Lâkh.",
				"Nûn Goín ai-nu Eddem!",
				"Norbik mel ragan-ân kîl-Haru Nikhat.",
				"Ku-tra nîr!",
				"Padu men-Roîn ar kran Akhel.",
				"Trikh na uzab!",
				"Irmak bôr khezdel mûdu.",
				"Narash-dûm kor-Bezel arâl Tarik.",
				"Zerekh an Ibez lômu mor ai-khezdel orim Toín.",
				"Banul Zarak nai mulu kaz.",
				"Tazna ku raga nagu.",
				"Malak sulu aznan ku ba.",
				"Rus-âi kazra bin ganaga.",
				"Dârak-na mailu-bar ku lu!",
				"Men-ainu rak en-Erezadda men.",
				"Fillu âi maddu rak-neru.",
				"Toín nedeg merkalshu.",
				"Morash-mîn denu nok-amrad.",
				"Niddu ai-Mênu tor eleb.",
				"Gin morob tai Elush-noi ku.",
				"Warkashqi nor-aleb nor monok.",
				"Mos-Gorbu nî Laddad mel-banan.",
				"Mairbu bin Fosh!",
				"Oroshîn mal naddu dûr.",
				"Rebena ai-Menal ku khazet.",
				"Khizat-tor min Loresh môr-Khezdel-ai purak tan.",
				"Nag Taran woraz makh Nôru du.",
				"Mai-Ladu ge ribal bôr-mezek en.",
				"Qesh-gaddu nu nir Boín efu.",
				"Tazbal nan aresh-in!",
				"Zarak-mu lota nû-Rekhash budu.",
				"Eridar ai Maín ga tu bêdu.",
				"Mal-Kez adam!",
				"Umaz-tor bin badda mâlah.",
				"Geham ib mor Kuru zu tarnu.",
				"Kolokh ai-Tehat nuru bin Ugad-nu.",
				"Fallâsh brekh muhal denek ûn.",
				"Morkash ai-mênu!",
				"Gin ab nudu âhal-Kat.",
				"Kombu mas meres.",
				"Norgu ai-Orosh bôs.",
				"Ni-Mazdu zahal ab nû-Tornus maddu.",
				"Sok ekh man-udu tai-Lorrak.",
				"Norvis kok-Bâdu ziha nabba.",
				"Morîn Dukuz mai-Mekhaz shor.",
				"Lobba mahedu bu-Rakal ter-Habuz.",
				"Nankh mû abbas or mezel.",
				"Tubuiz lodu mat ai-Begeduna.",
				"Gin ab âkhel mîr-Ukesh zor mi gaddu bin Korakh ai Odol."};

			m_Samples[4] = new string[]{
				"Menel siletya milca liévanna nessuvor.",
				"Mólannar mitya ithalya campta carne.",
				"Carnitya téma Tulesse atendea Entar.",
				"Lorna nagwa naiquea nolmedor tevil.",
				"Tavaro noquelle varnamir Elende.",
				"Lorna Véra elerína lúmebar ingole.",
				"Vilwa quenta Nîsinen atwa.",
				"Attalyar elestirne vallóne. ",
				"Lanca elye querna auresse Aldarwa.",
				"Alya laquendi tungambar Ciltyelca.",
				"Rávarisil lelyalimbas hwesta simbarimwa."};

			m_Samples[5] = new string[] {
				"Craef forwgan anforlaetan ofgiefan.",
				"Onfon naegan oncnawan begietan manian.",
				"Bywan faegrian glendan faran begietan.",
				"Gyrwan aelmihtig betweoy ongemang.",
				"Leldran aerst firste maenn cwic eall.",
				"Abeodan aenig owiht ahwaer onsyn ieldemaenn.",
				"Aenetan freche haerfaest ascian maeód.",
				"Biddan frignan aesc seaoponc beac faetels fulwiht!",
				"Burnsele bapian fana heap hagostealdmon hrycg.",
				"Behealdan sceawlan bielg gelong leof alimpan.",
				"Faegrian aer bedd aerest horsweg beran bringan laedan!",
			};
		}

		public static string GetRandomSentence( Languages lang )
		{
			return GetRandomSentence( lang, 0 );
		}

		public static string GetRandomSentence( Languages lang, int length )
		{
			switch ( lang )
			{
				// The default label shares CommonLanguage's body, so an unlisted value such as
				// Text gets a line from set 0 instead of throwing. For example, Khuzdul goes to
				// set 3.
				default:
				case Languages.CommonLanguage: return GetRandomSentence( 0, length );
				case Languages.Sindarin: return GetRandomSentence( 1, length );
				case Languages.Dark: return GetRandomSentence( 2, length );
				case Languages.Khuzdul: return GetRandomSentence( 3, length );
				case Languages.Quenya: return GetRandomSentence( 4, length );
				case Languages.Rohirrim: return GetRandomSentence( 5, length );
			}
		}

		public static string GetRandomSentence( int ilang, int length )
		{
			// Utility.Random(n) draws from 0 to n-1, so the row index always fits the chosen set.
			// ilang must be 0 to 5 and Initialize must have run, or the lookup throws.
			return (string)m_Samples[ilang][ Utility.Random( m_Samples[ilang].Length ) ];
		}

		public static bool UnderstandsLanguage( Languages lang, Mobile mob )
		{
			return UnderstandsLanguage( lang, mob.KnownLanguages );
		}

		public static bool UnderstandsLanguage( Languages lang, int known )
		{
			// Text skips the mask, so it counts as understood even when known is 0.
			if ( lang == Languages.Text )
				return true;

			// A language is understood when any of its bits is also set in known. With known 5 and
			// a language value of 4, 5 & 4 is 4, so the result is true; with a value of 2, 5 & 2
			// is 0, so it is false.
			return ( known & (int)lang ) != 0;
		}

		public static void LearnLanguage( Languages lang, Mobile mob )
		{
			// The OR adds this language's bits and keeps all others, so learning an already known
			// language changes nothing.
			mob.KnownLanguages |= (int)lang;
		}

		public static void ForgetLanguage( Languages lang, Mobile mob )
		{
			// AND with the complement clears only this language's bits; forgetting a language that
			// was not known leaves the mask as it was.
			mob.KnownLanguages &= ~(int)lang;

			// The bit is cleared first. A player whose permanent language was the forgotten one is
			// switched to CommonLanguage, so they do not keep a permanent language they no longer
			// know. Other mobiles only lose the bit.
			if ( mob is PlayerMobile )
			{
				PlayerMobile pm = mob as PlayerMobile;
				if ( pm.PermaLanguage == lang )
					LanguageCommands.SwitchPermaLanguage( pm, Languages.CommonLanguage );
			}
		}
		
		public static string GetShortName( Languages lang )
		{
			// German short names; any value not listed here, such as Text, gives an empty string.
			switch ( lang )
			{
				case Languages.Dark: return "Dunkel";
				case Languages.Khuzdul: return "Khuzdul";
				case Languages.Sindarin: return "Sindarin";
				case Languages.Quenya: return "Quenya";
				case Languages.Rohirrim: return "Rohirrim";
				case Languages.CommonLanguage: return "Gemeinsprache";
				default: return "";
			}
		}

		public static string GetLongName( Languages lang )
		{
			// Dark and CommonLanguage get a longer phrase with an article. Every other value
			// reuses GetShortName, including its empty string for unlisted values.
			switch ( lang )
			{
				case Languages.Dark: return "die dunkle Sprache";
				case Languages.CommonLanguage: return "die Gemeinsprache";
				default: return GetShortName( lang );	
			}
		}
	}
}

/*
 * Builds a fixed gump with no interaction: one image plus three black German text labels placed
 * beneath it, and no buttons or response handling.
 */
using Server;
using Server.Network;
using Server.Prompts;
using Server.Items;
using Server.Targeting;
using Server.Multis;
using Server.Misc;

namespace Server.Gumps
{
	public class BalinsSargInnenschrift : Gump
	{
		public BalinsSargInnenschrift( Mobile from ) : base( 0, 0 )
   		{
			AddImage(100, 20, 37);
			AddLabel(170, 330, 0, "Hier ruht Balin,");
			AddLabel(178, 355, 0, "Fundins Sohn,");
			AddLabel(170, 380, 0, "Herr von Moria");
   		}
	}
}

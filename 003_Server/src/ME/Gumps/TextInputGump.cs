using System;
using Server.Gumps;

namespace Server.ME.Gumps
{
	public delegate void TextInputGumpCallback( string text, object[] args );

	public class TextInputGump : Gump
	{
	}
}

using System;
using Server;
using Server.Gumps;

namespace Server.ME.Gumps
{
	/// <summary>
	/// What an identified item is: its name, the description of its product row and the item's
	/// own additional information (weapon category, ...).
	/// </summary>
	public class IdentifizierenGump : Gump
	{
		public IdentifizierenGump( string description, Item item ) : base( 100, 100 )
		{
			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 320, 240, 9300 );
			AddLabel( 20, 15, 0, item.Name );
			AddHtml( 20, 40, 280, 180, String.Format( "{0}<br><br>{1}", description, item.GetAdditionalIDInformation() ), false, true );
		}
	}
}

/*
 * Lists the owner's recipes from a single database query. The query joins the learned-recipe rows
 * to the recipe names and sums the use count per recipe, sorted by name. Each recipe becomes one
 * line of the scrolling text, and with no rows a single notice shows instead.
 */
using System;
using System.Text;
using Server;
using Server.Gumps;
using Server.Mobiles;

namespace Server.ME.Gumps
{
	/// <summary>
	/// The memory book: every recipe the character has learned (chars_rezepte), with how often it
	/// was used.
	/// </summary>
	public class InstructionBookGump : Gump
	{
		public InstructionBookGump( PlayerMobile owner ) : base( 100, 100 )
		{
			Closable = true;
			Disposable = true;
			Dragable = true;
			Resizable = false;
			AddPage( 0 );
			AddBackground( 0, 0, 340, 320, 9300 );
			AddLabel( 20, 15, 0, String.Format( "Gedächtnisbuch von {0}", owner.Name ) );

			// Grouping by both id and name keeps two recipes with the same name apart.
			object[][] result = Database.Database.ExecuteQuery( "SELECT rezepte.name, SUM(chars_rezepte.benutzt) FROM chars_rezepte INNER JOIN rezepte ON (chars_rezepte.rezeptid=rezepte.rezeptid) WHERE chars_rezepte.charid={0} GROUP BY rezepte.rezeptid, rezepte.name ORDER BY rezepte.name", owner.CharID );

			StringBuilder sb = new StringBuilder();

			if ( Database.Database.IsEmptyResult( result ) )
				sb.Append( "Ihr kennt noch keine Anleitungen" );
			else
				foreach ( object[] row in result )
					sb.AppendFormat( "{0} ({1}x benutzt)<br>", row[0], row[1] );

			AddHtml( 20, 40, 300, 260, sb.ToString(), false, true );
		}
	}
}

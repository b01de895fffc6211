/*
 * Grants a picked player every recipe that has at least one production entry. It queries distinct
 * rezeptid values from rezepte joined with herstellung, then inserts one chars_rezepte row per ID
 * for the player's CharID. A pick that is not a player does nothing and sends no message.
 */
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Database;

namespace Server.ME.Commands
{
    public class AlleAnleitungenCommand
    {
		[Description("Erstellt einen Beutel, der alle im Moment verfügbaren Anleitungen enthält und dropt ihn ins Backpack des Ausführenden")]
 		[Usage("AlleAnleitungen")]
		public static void AlleAnleitungen_OnCommand( CommandEventArgs args )
		{
			args.Mobile.SendMessage( "Wem sollen alle Rezepte ins Gedächtnisbuch eingetragen werden?" );
			args.Mobile.Target = new InternalTarget();
		}
		
		private class InternalTarget : Target
		{
			public InternalTarget() : base( -1, false )
			{
			}
			protected override void OnTarget( Mobile from, object targeted )
			{
                if (targeted is PlayerMobile)
                {
                    // The inner join leaves out recipes with no herstellung row. DISTINCT keeps a
                    // recipe with several production rows from being returned more than once.
                    object[][] result = Database.Database.ExecuteQuery("SELECT distinct rezepte.rezeptid FROM rezepte INNER JOIN herstellung ON (herstellung.rezeptid=rezepte.rezeptid)");
                    if(Database.Database.IsEmptyResult(result))
                    {
                        from.SendMessage("Fehler beim Ausführen des Commands - keine Rezepte gefunden");
                        return;
                    }

                    PlayerMobile person = targeted as PlayerMobile;
                    for (int i = 0; i < result.Length;i++)
                        Database.Database.ExecuteNonQuery("INSERT INTO chars_rezepte (rezeptid, charid) VALUES ({0}, {1})",(ushort)result[i][0], person.CharID);
                    from.SendMessage("{0} Anleitungen wurden ins Gedächtnisbuch übertragen",result.Length);
                }
			}
		}
    }
}

/*
 * Puts whatever the caller holds on the first valid layer and the two-handed layer into their
 * backpack; the confirmation is sent even when both were empty.
 */
namespace Server.ME.Commands
{
	public class WerkzeugCommand
	{
		[Description("Legt ausschließlich das Item in der Hand zurück ins Backpack.")]
		[Usage("werkzeug")]
		public static void werkzeug_OnCommand( CommandEventArgs e )
		{
			Item fstitem = e.Mobile.FindItemOnLayer(Layer.FirstValid);
			Item twohan = e.Mobile.FindItemOnLayer(Layer.TwoHanded);
			
			if (fstitem != null) {
				e.Mobile.AddToBackpack(fstitem);
			}
			if (twohan != null) {
				e.Mobile.AddToBackpack(twohan);
			}
			e.Mobile.SendMessage("Euer Werkzeug wurde in eure Tasche getan.");
		}
	}
}

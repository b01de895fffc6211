/*
 * Provides chat commands that start and cancel crafting. Manufacture_OnCommand decides what to do
 * from the player's state: an active resource drop timer refuses the command, a busy player gets
 * the current gump again, no arguments opens the crafting gump, and otherwise the text becomes a
 * search word. HPStop either runs StopManufacture on the caller or, for staff, lets HStopTarget
 * apply the same stop steps to a chosen player. The start check and both stop paths all use the
 * static ItemDropTimer.Instances table, so removing a player's entry lets them start again.
 */
using System;

using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.Gumps;
using Server.Multis;
using Server.Network;
using Server.ContextMenus;


namespace Server.ME.Commands
{
	public class Manufacture
	{
		[Description("Leitet einen Herstellungsprozess ein")]
		[Usage("h | #herstellung")]
		public static void Manufacture_OnCommand( CommandEventArgs args)
		{
			PlayerMobile player = args.Mobile as PlayerMobile;
			// The drop timer check comes before IsBusy, so a player who is gathering resources
			// gets the refusal message rather than the crafting gump.
			if ( Engines.Manufacture.ItemDropTimer.Instances.ContainsKey( player ) ) { player.SendMessage("Ihr seid bereits beschäftigt");	return;	}
			if ( player.IsBusy ) { player.ManufactureHandler.UpdateGump(); return; }
			
			if ( args.Arguments.Length == 0 ) { player.ManufactureHandler.UpdateManufactureGump(); return; }
			
			// ArgString is the whole argument text, so "h ei" (length 2) is refused and "h eis"
			// (length 3) is passed on as a search.
			if ( args.ArgString.Length < 3) { player.SendMessage("Das Suchwort ist zu kurz, bitte ein längeres verwenden");	return;	}
			player.ManufactureHandler.OnSearchStringChanged( args.ArgString );
		}
		
        [Description("Stopt einen Herstellungsvorgang")]
		[Usage("hStop")]
		public static void HStop_OnCommand( CommandEventArgs args)
		{
			PlayerMobile player = args.Mobile as PlayerMobile;
			
			// Only access levels above GameMaster get the target cursor; GameMasters and players
			// always stop their own crafting.
			if ( player.AccessLevel > AccessLevel.GameMaster )
			{
				player.SendMessage("Wessen Herstellung wollt ihr unterbrechen?");
				player.Target = new HStopTarget();
				return;
			}
			
			StopManufacture( player );
		}
		
        private class HStopTarget : Target
        {
	        /// <summary>
	        /// Range -1 puts no distance limit on the target, and false means ground tiles cannot
	        /// be targeted.
	        /// </summary>
	        public HStopTarget() : base( -1, false )
	        {
	        }

		    protected override void OnTarget( Mobile from, object targeted )
		    {
		    	if ( targeted is PlayerMobile )
                {
				    // Both crafting and the resource drop timer of the target are stopped here.
				    bool stopedManufacture = false;
					bool stopedDropTimer = false;
					
		    		PlayerMobile player = targeted as PlayerMobile;
		    		// A Working state is ended with ManufactureStopped, while any other state
		    		// except NoManufacture is ended with ManufactureInterrupted, so each case
		    		// reaches exactly one of the two.
		    		if ( player.ManufactureHandler.State == Engines.Manufacture.ManufactureState.Working )
		    		{
		    			player.ManufactureHandler.ManufactureStopped();
		    			stopedManufacture = true;
		    		}
		    		else if ( player.ManufactureHandler.State != Engines.Manufacture.ManufactureState.NoManufacture )
		    		{
		    			player.ManufactureHandler.ManufactureInterrupted();
		    			stopedManufacture = true;
		    		}
		    		if ( Engines.Manufacture.ItemDropTimer.Instances.Contains( player ) )
		    		{
		    			Engines.Manufacture.ItemDropTimer timer = (Engines.Manufacture.ItemDropTimer) Engines.Manufacture.ItemDropTimer.Instances[player];
		    			timer.Stop();
		    			// Removing the entry, not only stopping the timer, is what clears the busy
		    			// check in Manufacture_OnCommand.
		    			Engines.Manufacture.ItemDropTimer.Instances.Remove( player );
		    			stopedDropTimer = true;
		    		}
		    		
		    		if ( stopedManufacture )
		    	    {
		   	        	from.SendMessage( 0x21, "Herstellung von " + player.Name + " unterbrochen");
		   	        }
		   	        if ( stopedDropTimer )
		    	    {
		   	        	from.SendMessage( 0x21, "Rohstoffabbau von " + player.Name + " unterbrochen");
		   	        }
		   	        
		   	        if ( !stopedManufacture && !stopedDropTimer )
		   	        {
				   	        from.SendMessage( 0x21, player.Name + " hatte keine aktive Herstellung/Rohstoffabbau");
				    	return;
		   			}
		   	    }
		   	    else
		    	    from.SendMessage("Ihr koennt nur die Herstellung eines Spielers unterbrechen");

		    }
        }
	
		/// <summary>
		/// Ends the given player's own crafting and drop timer with the same state rules as
		/// HStopTarget, but sends the result messages to that player.
		/// </summary>
		public static void StopManufacture( PlayerMobile mob )
		{
			bool stopedManufacture = false;
			bool stopedDropTimer = false;

			if ( mob.ManufactureHandler.State == Engines.Manufacture.ManufactureState.Working )
			{
				mob.ManufactureHandler.ManufactureStopped();
    			stopedManufacture = true;
			}
			else if ( mob.ManufactureHandler.State != Engines.Manufacture.ManufactureState.NoManufacture )
			{
				mob.ManufactureHandler.ManufactureInterrupted();
    			stopedManufacture = true;
			}
			if ( Engines.Manufacture.ItemDropTimer.Instances.Contains( mob ) )
			{
				Engines.Manufacture.ItemDropTimer timer = (Engines.Manufacture.ItemDropTimer) Engines.Manufacture.ItemDropTimer.Instances[mob];
				timer.Stop();
				Engines.Manufacture.ItemDropTimer.Instances.Remove( mob );
				stopedDropTimer = true;
			}
			
			if ( stopedManufacture )
    	    {
	        	mob.SendMessage( 0x21, "Die Herstellung wurde erfolgreich abgebrochen");
	        }
	        if ( stopedDropTimer )
    	    {
	        	mob.SendMessage( 0x21, "Der Rohstoffabbau wurde erfolgreich abgebrochen");
	        }
	        
	        // The fallback message shows only when neither crafting nor a drop timer was found to
	        // stop.
	        if ( !stopedManufacture && !stopedDropTimer )
	        {
		        mob.SendMessage( "Du hattest keine aktive Herstellung");
		    }

		}
	}
}

/*
 * Handles the spot or object a player picks after using a tool, and sends it down one of three
 * paths. Manufacture containers and movable items go to the manufacture flow with the tool set.
 * Static tiles lead to tree felling or fishing. Land tiles lead to fishing, mining or herb
 * gathering, chosen by the tool's resource class. Each gathering path checks a database table of
 * worked sites, checks profession, instruction and people requirements, rolls success and quality,
 * writes the site's new state on success, and starts an ItemDropTimer that plays out the work. The
 * tool passed in at construction is the only state.
 */
using System;
using System.Collections;
using Server;
using Server.Items;
using Server.ME.Database;
using Server.ME.Engines.Manufacture;
using Server.ME.Engines.Resources;
using Server.ME.Items;
using Server.ME.Items.Manufacture;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;
using Server.ME.Logging;

namespace Server.ME.Targeting
{
	/// <summary>
	/// One instance serves one tool use. It keeps the tool that opened it, so OnTarget can read the
	/// tool's ManufactureID to choose the resource class, the allowed branches and the animation.
	/// </summary>
	public class ToolTarget : Target
	{
		/// <summary>
		/// Tool whose use opened this target. Every gathering branch reads its ManufactureID.
		/// </summary>
		private Item m_Tool;

		/// <summary>
		/// Passes 8 and true to the base Target, with 8 as the pick range. The static, ore and herb
		/// branches below narrow this to 2 tiles. Land fishing keeps the wider range.
		/// </summary>
		public ToolTarget( Item _tool ) : base( 8, true )
		{
			m_Tool = _tool;
		}

		/// <summary>
		/// Checks run from cheapest to costliest: busy state, forbidden target kinds, the
		/// manufacture hand-off, then range and tile tests, then database lookups, and only at the
		/// end a database write. Early refusals only send a message. Once a spot is accepted, most
		/// refusals start an ItemDropTimer without items, so the player still sees the animation
		/// and sounds for the configured duration.
		/// </summary>
		protected override void OnTarget( Mobile from, object targeted )
		{
			// After this cast, owner is used for the busy check, requirement checks, logging and
			// the map ID written to the database. from is used for messages, distance checks and
			// the map passed to lookups.
			PlayerMobile owner = from as PlayerMobile;

			// Stops a second job from starting while one is running. Nothing else is checked
			// before this.
			if ( owner.IsBusy ) { owner.SendMessage( "Ihr seid bereits beschaeftigt" ); return; }
			// Creatures and doors are turned away before the item test below, because a door is an
			// Item and would otherwise reach that test.
			if ( targeted is Mobile || targeted is BaseDoor ) { from.SendMessage( "Das koennt Ihr so nicht benutzen" ); return; }
			// Because && binds tighter than ||, this matches any manufacture container, or any
			// other item that is movable. An immovable item that is not such a container also
			// fails the StaticTarget and LandTarget tests below, so the method ends for it without
			// a message.
			if ( targeted is BaseManufactureContainer || targeted is Item && ( (Item)targeted ).Movable )
			{
				// Registers this tool on the player's manufacture handler before the container
				// lookup, so the lookup runs with this tool selected.
				owner.ManufactureHandler.SetToolNoGumpUpdate( m_Tool );
				ManufactureTarget.TryGetContainer( owner, (Item)targeted );
				return;
			}

			// Static tiles handle wood and fishing. A tool that can do neither is refused by the
			// else at the end of this branch.
			if ( targeted is StaticTarget )
			{
				StaticTarget target = targeted as StaticTarget;

				// This 2-tile limit covers every static use, fishing included. Land fishing has no
				// such check.
				if ( from.GetDistanceToSqrt( target ) > 2 ) { from.SendMessage( "Ihr seid zu weit entfernt" ); return; }
				// BEGINN HOLZ
				if ( ResourceUtility.CanToolExploitResourceClass( ResourceClass.Holz, m_Tool.ManufactureID ) )
				{
					// Maps the static graphic to tree data. TreeInfo.Null means the graphic is not
					// a tree, which ends the branch with a message.
					TreeInfo resource = ResourceList.GetTreeInfoForStaticID( target.ItemID );
					if ( resource != TreeInfo.Null )
					{
						CharLog.Log( LoggingService.server, CharLogType.BerufMake, m_Tool.ManufactureID.ToString() );
						// Looks up a record for this exact x, y, z and map with the tree's
						// ManufactureID. Unlike the fishing and land branches, any row at all
						// refuses the tree, without reading the remaining amount.
						object[][] dynamicResources = ResourceUtility.GetDynamicResourceExploitationData( target.X, target.Y, target.Z, from.Map, resource.ManufactureID );

						if ( ! Database.Database.IsEmptyResult( dynamicResources ) ) { from.SendMessage( "Jemand hat diesen Baum bereits gefaellt" ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Baum wurde bereits gefällt" ); return; }

						// Row 0 of this result holds the settings that later calls read:
						// instruction, skill and stat checks, duration, XP and sounds. An empty
						// result is treated as a data error and goes to ErrorLog, not shown as a
						// gameplay refusal.
						object[][] staticResources = ResourceUtility.GetCompleteResourceDataFor( resource.ManufactureID );
						if ( Database.Database.IsEmptyResult( staticResources ) ) { owner.SendMessage( "Technischer Fehler. Bitte Bugbericht senden" ); ErrorLog.Log( LoggingService.server, ErrorLogType.Error, string.Format( "Leeres Resultat bei ResourceUtility.GetCompleteResourceDataFor({0})", resource.ManufactureID ) ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Technischer Fehler => ErrorTable" ); return; }
						// Three requirement checks run in order: profession, instruction, then
						// people. Each failure starts an itemless ItemDropTimer with the same
						// "don't know how" message and logs its own reason.
						if ( RequirementChecks.CheckProfession( owner, resource.ManufactureID ) )
						{
							if ( RequirementChecks.CheckInstruction( owner, ResourceUtility.GetInstructionIDFromResourceData( staticResources[0] ) ) )
							{
								if ( RequirementChecks.CheckPeople( owner, resource.ManufactureID ) )
								{
									// A null item aborts as a technical error before any roll or
									// database write.
									Item resourceItem = ResourceUtility.CreateResourceItem( staticResources[0] );
									if ( resourceItem == null ) { from.SendMessage( "Technischer Fehler aufgetreten. Bitte Bugreport senden" ); ErrorLog.Log( LoggingService.server, ErrorLogType.Error, "Baumstamm war beim Erzeugen in ResourceExploitationTarget == null" ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Technischer Fehler => ErrorTable" ); return; }

									double quality = 0.0;
									// CheckSuccess returns whether the attempt succeeds and writes
									// the raw quality through the ref argument. The tool is passed
									// along as well.
									bool success = RequirementChecks.CheckSuccess( owner, ResourceUtility.GetSkillCheckInfoFromResourceData( staticResources[0] ), ResourceUtility.GetStatCheckInfoFromResourceData( staticResources[0] ), ref quality, m_Tool );
									// Stored quality is ten times the square of the raw value. For
									// example, 0.5 gives 2.5, 0.8 gives 6.4 and 1.0 gives 10.
									resourceItem.Quality = ( 10.0 * quality * quality );
									// Sent before the outcome is known. The timer reports success
									// or failure later through the messages passed to it.
									owner.SendMessage( "Ihr beginnt mit dem Schlagen des " + resourceItem.Name );

									// Only a successful roll records the tree. The row holds
									// amount 0, a literal 1 in the class column (other branches
									// write (int)resourceClass), an expiry of now plus
									// Config.TreeRespawnTime, and the current time as last use.
									// The row is written before the timer starts, so it stays even
									// if the player then moves out of range.
									if ( success ) Database.Database.ExecuteNonQuery( "INSERT INTO rohstoffabbau(x, y, z, map, herstellungsid, rohstoffklasse, verfuegbare_menge, verfaellt, letzter_abbau) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}')", target.X, target.Y, target.Z, owner.Map.MapID, resourceItem.ManufactureID, 1, 0, Database.Database.GetTimeStamp14( DateTime.Now + Config.TreeRespawnTime ), Database.Database.GetTimeStamp14() );

									// Hands the single log, the max distance, duration, XP,
									// sounds, animation and success flag to the timer. The timer
									// shows one of three messages: felled, failed, or moved too
									// far away.
									new ItemDropTimer( new Item[1]{ resourceItem }, owner, target.Location, ResourceUtility.GetMaxDistanceFor( ResourceClass.Holz ), ResourceUtility.GetDurationFrom( staticResources[0] ), false, "Ihr habt den Baum gefaellt", "Ihr habt es nicht geschafft, den Baum zu faellen", "Ihr habt euch zu weit von dem Baum entfernt", ResourceUtility.GetNormalXPFor( staticResources[0] ), ResourceUtility.GetSpecialXPFor( staticResources[0] ), ResourceUtility.GetSoundIDSuccess( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDFailure( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDBetween( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null, success );
								}
								else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( ResourceClass.Holz ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr diesen Baum faellen sollt.", ResourceUtility.GetSoundIDSuccess( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDFailure( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDBetween( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Falsches Volk" ); }
							}
							else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( ResourceClass.Holz ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr diesen Baum faellen sollt.", ResourceUtility.GetSoundIDSuccess( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDFailure( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDBetween( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Rezept nicht vorhanden" ); }
						}
						else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( ResourceClass.Holz ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr diesen Baum faellen sollt.", ResourceUtility.GetSoundIDSuccess( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDFailure( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetSoundIDBetween( staticResources[0], ResourceClass.Holz ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Falsche Profession" ); }
					}
					else { from.SendMessage( "Dies ist kein Baum" ); }
					// Reached whether or not the static was a tree, so a tool that can fell never
					// goes on to the fishing checks.
					return;
				}
				// ENDE HOLZ

				// BEGINN FISCH
				if ( ResourceUtility.CanToolExploitResourceClass( ResourceClass.Fisch, m_Tool.ManufactureID ) )
				{
					// A fishing tool on a non-fishable static skips this block. The else below
					// belongs to the outer tool test, so the method ends here without a message.
					if ( ResourceList.IsStaticFishable( target.ItemID ) )
					{
						ResourceClass resourceClass = ResourceClass.Fisch;
						CharLog.Log( LoggingService.server, CharLogType.BerufMake, owner, m_Tool.ManufactureID.ToString() );
						ResourceExploitationInfo resourceExploitationInfo = ResourceExploitationInfo.Null;
						// The region supplies a weighted list of what can be found here for this
						// class. An empty list means nothing can be drawn.
						ArrayList resourceExploitationInfos = Region.GetResourceExploitationInfosFor( target.Location, from.Map, resourceClass );
						// random runs from 0 to 9999, so each Chance is in ten-thousandths. The
						// running sum picks the first entry whose cumulative chance reaches the
						// roll. Example: with chances 3000 and 5000 and a roll of 6500, 3000 falls
						// short and 8000 reaches it, so the second entry wins. A roll above 8000
						// draws nothing.
						int random = Utility.Random( 10000 ), chance = 0, maxItemsDropped = 0, itemAmount = 0;
						foreach ( ResourceExploitationInfo resourceInfo in resourceExploitationInfos )
						{
							chance += resourceInfo.Chance;
							if ( chance >= random )
							{
								resourceExploitationInfo = resourceInfo;
								// Utility.Random(from, count) yields from up to from+count-1. So
								// the site total is MinAmount to MaxAmount-1, and the take on the
								// next line is 1 to total-1. Example: Min 3 and Max 8 give a total
								// of 3 to 7. With a total of 5, the take is 1 to 4 and the site
								// keeps 4 to 1.
								maxItemsDropped = Utility.Random( resourceInfo.MinAmount, ( resourceInfo.MaxAmount - resourceInfo.MinAmount ) );
								itemAmount = Utility.Random( 1, maxItemsDropped - 1 );
								break;
							}
						}
						// The roll missed every entry, or the list was empty. The player still
						// sees the class's default sounds and animation for
						// Config.DefaultResourceTime.
						if ( resourceExploitationInfo == ResourceExploitationInfo.Null ) { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), Config.DefaultResourceTime, "Ihr konntet keine Rohstoffe finden", ResourceUtility.GetDefaultSoundIDSuccess( resourceClass ), ResourceUtility.GetDefaultSoundIDFailure( resourceClass ), ResourceUtility.GetDefaultSoundIDBetween( resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Keine Rohstoffe gefunden" ); return; }

						// A row for this spot and the drawn resource means the spot was worked
						// before. With no row the spot is fresh, and the drawn amounts stand.
						object[][] dynamicResources = ResourceUtility.GetDynamicResourceExploitationData( target.X, target.Y, target.Z, from.Map, resourceExploitationInfo.ManufactureID );
						if ( !Database.Database.IsEmptyResult( dynamicResources ) )
						{
							// Column 0 is read as UInt16, so the <= test can only match 0, which
							// means the spot is used up.
							UInt16 remainingResources = (UInt16)dynamicResources[0][0];
							if ( remainingResources <= 0 ) { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), Config.DefaultResourceTime, "Ihr konntet keine Rohstoffe finden", ResourceUtility.GetDefaultSoundIDSuccess( resourceClass ), ResourceUtility.GetDefaultSoundIDFailure( resourceClass ), ResourceUtility.GetDefaultSoundIDBetween( resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Rohstoffe an dieser Stelle bereits abgebaut" );return; }
							// Caps the take at what is left. Example: 2 remaining and a draw of 4
							// gives 2, so the later UPDATE never subtracts more than the stored
							// amount.
							itemAmount = Math.Min( (int)remainingResources, itemAmount );
						}

						// Same settings lookup as for trees, now keyed by the drawn resource
						// rather than the tool.
						object[][] staticResources = ResourceUtility.GetCompleteResourceDataFor( resourceExploitationInfo.ManufactureID );
						if ( Database.Database.IsEmptyResult( staticResources ) ) { owner.SendMessage( "Technischer Fehler. Bitte Bugbericht senden" ); ErrorLog.Log( LoggingService.server, ErrorLogType.Error, string.Format( "Leeres Resultat bei ResourceUtility.GetCompleteResourceDataFor({0})", resourceExploitationInfo.ManufactureID ) ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Technischer Fehler => Errorlog" ); return; }
						// Unlike the tree branch, profession and people are checked against the
						// ManufactureID from the data row. In this branch only the instruction
						// failure writes a character log entry.
						if ( RequirementChecks.CheckProfession( owner, ResourceUtility.GetManufactureIDFromResourceData( staticResources[0] ) ) )
						{
							if ( RequirementChecks.CheckInstruction( owner, ResourceUtility.GetInstructionIDFromResourceData( staticResources[0] ) ) )
							{
								if ( RequirementChecks.CheckPeople( owner, ResourceUtility.GetManufactureIDFromResourceData( staticResources[0] ) ) )
								{
									Item firstItem = ResourceUtility.CreateResourceItem( staticResources[0] );
									Item[] resourceItems;

									// The result takes one of three shapes. It is a single item;
									// or, when the item stacks, one stack whose Amount is the
									// count; or the item plus itemAmount-1 single Dupe copies.
									// Example: a take of 3 of a non-stackable item gives an array
									// of three.
									if ( itemAmount == 1 )
									{
										resourceItems = new Item[1]{ firstItem }; // fischen: itemAmount kann > 1 sein (oder noch mehr Daten)
									}
									else
									{
										if ( firstItem.Stackable )
										{
											firstItem.Amount = itemAmount;
											resourceItems = new Item[1]{ firstItem };
										}
										else
										{
											resourceItems = new Item[itemAmount];
											resourceItems[0] = firstItem;
											for ( int i = 1; i < itemAmount; i++ )
											{
												resourceItems[i] = firstItem.Dupe( 1 );
											}
										}
									}
									// Names the first item before the success roll, so the player
									// learns what was found even if the attempt then fails.
									owner.SendMessage( "Ihr habt {0} gefunden", resourceItems[0].Name );

									double quality = 0.0;
									bool success = RequirementChecks.CheckSuccess( owner, ResourceUtility.GetSkillCheckInfoFromResourceData( staticResources[0] ), ResourceUtility.GetStatCheckInfoFromResourceData( staticResources[0] ), ref quality, m_Tool );
									// Same squared scaling as for trees. It is applied below to
									// every item, or to the single stack.
									quality = ( 10.0 * quality * quality );
									for ( int i = 0; i < resourceItems.Length; i++ ) 
									{
										resourceItems[i].Quality = quality;
									}

									// A failed roll writes nothing, so the spot keeps its amount.
									// On success, an existing row is reduced by the take and
									// stamped with the current time. A fresh spot gets a new row
									// holding total minus take, for example 5 - 2 = 3, which
									// expires after the class's respawn time.
									if ( success )
									{
										if ( !Database.Database.IsEmptyResult( dynamicResources ) ) Database.Database.ExecuteNonQuery( "UPDATE rohstoffabbau SET verfuegbare_menge=verfuegbare_menge-'{0}', letzter_abbau='{1}' WHERE x='{2}' AND y='{3}' AND z='{4}' AND map='{5}' AND herstellungsid='{6}'", itemAmount, Database.Database.GetTimeStamp14(), target.X, target.Y, target.Z, owner.Map.MapID, resourceItems[0].ManufactureID );
										else Database.Database.ExecuteNonQuery( "INSERT INTO rohstoffabbau(x, y, z, map, herstellungsid, rohstoffklasse, verfuegbare_menge, verfaellt, letzter_abbau) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}')", target.X, target.Y, target.Z, owner.Map.MapID, resourceItems[0].ManufactureID, (int)resourceClass, ( maxItemsDropped - itemAmount ), Database.Database.GetTimeStamp14( DateTime.Now + ResourceUtility.GetRespawnTimeFor( resourceClass ) ), Database.Database.GetTimeStamp14() );
									}

									// All items in resourceItems go to the timer. The fishing
									// messages are fixed here because this branch only runs for
									// fish.
									new ItemDropTimer( resourceItems, owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), false, "Ihr habt einen Fisch an Land gezogen", "Ihr habt es nicht geschafft, einen Fisch zu fangen", "Ihr habt euch zu weit von eurem Angelplatz entfernt", ResourceUtility.GetNormalXPFor( staticResources[0] ), ResourceUtility.GetSpecialXPFor( staticResources[0] ), ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null, success );
								}
								else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); }
							}
							else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Rezept nicht vorhanden" ); }
						}
						else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); }
						// Ends the static branch for every fishable outcome. Tools that can fell
						// returned earlier, so the else below only refuses tools that can neither
						// fell nor fish.
						return;
					}
				}
				else { from.SendMessage( "Dieses Werkzeug koennt ihr hier nicht benutzen" ); return; }
				// ENDE FISCH
			}
			else if ( targeted is LandTarget )
			{
				LandTarget target = targeted as LandTarget;

				// On land, the tool's own resource class picks the tile test. Fishing needs only a
				// fishable tile. Ore and herbs also need the player within 2 tiles. Any other
				// class is refused.
				ResourceClass resourceClass = ResourceUtility.GetResourceClassFor( m_Tool.ManufactureID );
				switch ( resourceClass )
				{
					case ResourceClass.Fisch: if ( !ResourceList.IsFishable( target.TileID ) ) { from.SendMessage( "Hier koennt ihr nicht fischen" ); return; } else break;
					case ResourceClass.Erz: if ( from.GetDistanceToSqrt( target ) > 2 ) { from.SendMessage( "Ihr seid zu weit entfernt" ); return; } else if ( !ResourceList.IsMineable( target.TileID ) ) { from.SendMessage( "Hier koennt ihr nicht minen" ); return; } else break;
					case ResourceClass.Kraeuter: if ( from.GetDistanceToSqrt( target ) > 2 ) { from.SendMessage( "Ihr seid zu weit entfernt" ); return; } else if ( !ResourceList.CanCollectHerbs( target.TileID ) ) { from.SendMessage( "Hier koennt ihr keine Kraeuter sammeln" ); return; } else break;
					default: from.SendMessage( "Mit diesem Werkzeug koennt ihr hier keine Rohstoffe abbauen" ); return;
				}

				// From here the flow matches static fishing, except that resourceClass comes from
				// the tool instead of being fixed to Fisch.
				CharLog.Log( LoggingService.server, CharLogType.BerufMake, owner, m_Tool.ManufactureID.ToString() );

				ResourceExploitationInfo resourceExploitationInfo = ResourceExploitationInfo.Null;
				ArrayList resourceExploitationInfos = Region.GetResourceExploitationInfosFor( target.Location, from.Map, resourceClass );
				// Same weighted draw and amount ranges as in the static fishing branch, with the
				// same 0 to 9999 roll.
				int random = Utility.Random( 10000 ), chance = 0, maxItemsDropped = 0, itemAmount = 0;
				foreach (ResourceExploitationInfo resourceInfo in resourceExploitationInfos)
				{
					chance += resourceInfo.Chance;
					if ( chance >= random ) { resourceExploitationInfo = resourceInfo; maxItemsDropped = Utility.Random( resourceInfo.MinAmount, ( resourceInfo.MaxAmount - resourceInfo.MinAmount ) ); itemAmount = Utility.Random( 1, maxItemsDropped - 1 ); break; }
				}
				if ( resourceExploitationInfo == ResourceExploitationInfo.Null ) { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), Config.DefaultResourceTime, "Ihr konntet keine Rohstoffe finden", ResourceUtility.GetDefaultSoundIDSuccess( resourceClass ), ResourceUtility.GetDefaultSoundIDFailure( resourceClass ), ResourceUtility.GetDefaultSoundIDBetween( resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Keine Rohstoffe gefunden" ); return; }

				object[][] dynamicResources = ResourceUtility.GetDynamicResourceExploitationData( target.X, target.Y, target.Z, from.Map, resourceExploitationInfo.ManufactureID );
				if ( !Database.Database.IsEmptyResult( dynamicResources ) )
				{
					UInt16 remainingResources = (UInt16)dynamicResources[0][0];
					// Same used-up check as above. A stored amount of 0 ends the attempt with the
					// default sounds and animation.
					if ( remainingResources <= 0 ) { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), Config.DefaultResourceTime, "Ihr konntet keine Rohstoffe finden", ResourceUtility.GetDefaultSoundIDSuccess( resourceClass ), ResourceUtility.GetDefaultSoundIDFailure( resourceClass ), ResourceUtility.GetDefaultSoundIDBetween( resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Rohstoffe an dieser Stelle bereits abgebaut" ); return; }
					itemAmount = Math.Min( (int)remainingResources, itemAmount );
				}

				// An empty settings result is logged to ErrorLog and aborts before any requirement
				// check.
				object[][] staticResources = ResourceUtility.GetCompleteResourceDataFor( resourceExploitationInfo.ManufactureID );
				if ( Database.Database.IsEmptyResult( staticResources ) ) { owner.SendMessage( "Technischer Fehler. Bitte Bugbericht senden" ); ErrorLog.Log( LoggingService.server, ErrorLogType.Error, string.Format( "Leeres Resultat bei ResourceUtility.GetCompleteResourceDataFor({0})", resourceExploitationInfo.ManufactureID ) ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Technischer Fehler => Errorlog" ); return; }
				if ( RequirementChecks.CheckProfession( owner, ResourceUtility.GetManufactureIDFromResourceData( staticResources[0] ) ) )
				{
					if ( RequirementChecks.CheckInstruction( owner, ResourceUtility.GetInstructionIDFromResourceData( staticResources[0] ) ) )
					{
						if ( RequirementChecks.CheckPeople( owner, ResourceUtility.GetManufactureIDFromResourceData( staticResources[0] ) ) )
						{
							Item firstItem = ResourceUtility.CreateResourceItem( staticResources[0] );
							Item[] resourceItems;

							// Same three result shapes as for static fishing, driven by the capped
							// itemAmount.
							if ( itemAmount == 1 )
							{
								resourceItems = new Item[1]{ firstItem }; // fischen: itemAmount kann > 1 sein (oder noch mehr Daten)
							}
							else
							{
								if ( firstItem.Stackable )
								{
									firstItem.Amount = itemAmount;
									resourceItems = new Item[1]{ firstItem };
								}
								else
								{
									resourceItems = new Item[itemAmount];
									resourceItems[0] = firstItem;
									for ( int i = 1; i < itemAmount; i++ )
									{
										resourceItems[i] = firstItem.Dupe( 1 );
									}
								}
							}
							// Sent before the success roll, as in the static branch.
							owner.SendMessage( "Ihr habt {0} gefunden", resourceItems[0].Name );

							double quality = 0.0;
							bool success = RequirementChecks.CheckSuccess( owner, ResourceUtility.GetSkillCheckInfoFromResourceData( staticResources[0] ), ResourceUtility.GetStatCheckInfoFromResourceData( staticResources[0] ), ref quality, m_Tool );
							quality = ( 10.0 * quality * quality );
							for ( int i = 0; i < resourceItems.Length; i++ ) 
							{
								resourceItems[i].Quality = quality;
							}

							if ( success )
							{
								// The UPDATE's WHERE matches on position, map and the item's
								// ManufactureID. The row the earlier lookup found is the one
								// updated when the created item carries the drawn resource's ID.
								if ( !Database.Database.IsEmptyResult( dynamicResources ) ) Database.Database.ExecuteNonQuery( "UPDATE rohstoffabbau SET verfuegbare_menge=verfuegbare_menge-'{0}', letzter_abbau='{1}' WHERE x='{2}' AND y='{3}' AND z='{4}' AND map='{5}' AND herstellungsid='{6}'", itemAmount, Database.Database.GetTimeStamp14(), target.X, target.Y, target.Z, owner.Map.MapID, resourceItems[0].ManufactureID );
								else Database.Database.ExecuteNonQuery( "INSERT INTO rohstoffabbau(x, y, z, map, herstellungsid, rohstoffklasse, verfuegbare_menge, verfaellt, letzter_abbau) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}')", target.X, target.Y, target.Z, owner.Map.MapID, resourceItems[0].ManufactureID, (int)resourceClass, ( maxItemsDropped - itemAmount ), Database.Database.GetTimeStamp14( DateTime.Now + ResourceUtility.GetRespawnTimeFor( resourceClass ) ), Database.Database.GetTimeStamp14() );
							}

							// Only Erz, Fisch and Kraeuter reach this switch, because the first
							// switch returned for every other class. This switch only chooses the
							// three messages passed to the timer.
							switch ( resourceClass )
							{
								case ResourceClass.Erz: new ItemDropTimer( resourceItems, owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), false, "Ihr habt Erz gewonnen", "Ihr habt es nicht geschafft, Erz zu gewinnen", "Ihr habt euch zu weit von der Abbaustelle entfernt", ResourceUtility.GetNormalXPFor( staticResources[0] ), ResourceUtility.GetSpecialXPFor( staticResources[0] ), ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null, success ); break;
								case ResourceClass.Fisch: new ItemDropTimer( resourceItems, owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), false, "Ihr habt einen Fisch an Land gezogen", "Ihr habt es nicht geschafft, einen Fisch zu fangen", "Ihr habt euch zu weit von eurem Angelplatz entfernt", ResourceUtility.GetNormalXPFor( staticResources[0] ), ResourceUtility.GetSpecialXPFor( staticResources[0] ), ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null, success ); break;
								case ResourceClass.Kraeuter: new ItemDropTimer( resourceItems, owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), false, "Ihr habt Kraeuter gesammelt", "Ihr habt es nicht geschafft, Kraeuter zu sammeln", "Ihr habt euch zu weit von der Fundstelle der Kraeuter entfernt", ResourceUtility.GetNormalXPFor( staticResources[0] ), ResourceUtility.GetSpecialXPFor( staticResources[0] ), ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null, success ); break;
								// By the first switch this case is not reached. If it ever is, the
								// database row is already written and no timer starts.
								default: from.SendMessage( "Technischer Fehler. Bitte Bugreport senden." ); ErrorLog.Log( LoggingService.server, ErrorLogType.Error, "ResourceClass nicht erz, fisch oder kraeuter bei Festlegen des ItemDropTimers in ResourceExploitationTarget" ); break;
							}
						}
						else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); }
					}
					else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); CharLog.Log( LoggingService.server, CharLogType.ItemerstellungMisserfolg, owner, "Rezept nicht vorhanden" ); }
				}
				else { new ItemDropTimer( owner, target.Location, ResourceUtility.GetMaxDistanceFor( resourceClass ), ResourceUtility.GetDurationFrom( staticResources[0] ), "Ihr wisst nicht, wie ihr den gefunden Rohstoff abbauen sollt", ResourceUtility.GetSoundIDSuccess( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDFailure( staticResources[0], resourceClass ), ResourceUtility.GetSoundIDBetween( staticResources[0], resourceClass ), ResourceUtility.GetAnimationFor( m_Tool.ManufactureID ), null ); }
			}
		}
	}
}

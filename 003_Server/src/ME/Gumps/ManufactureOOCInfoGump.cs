/*
 * Shows a gump for one chosen manufacture: the tool, container, instruction, description and each
 * resource with held versus needed counts, scaled by the requested amount. The constructor
 * snapshots the container's contents, loads the recipe through GetData and renders it through
 * GetHtmlText. It then adds buttons according to what those steps found. OnResponse first re-reads
 * the amount field, which may redraw the gump through the handler instead of acting. It then
 * dispatches the pressed button to cancel, a chain view, preparation, start, or choosing a
 * container or tool. The nested target checks a chosen spot or container before calling Prepare on
 * the gump.
 */
using System;

using Server;
using Server.Network;
using Server.Gumps;
using Server.Mobiles;
using Server.ME.Engines.Manufacture;
using Server.ME.Database;
using System.Text;
using Server.ME.Logging;
using Server.ME.Items.Manufacture;
using Server.Targeting;
using Server.ME.Targeting;

namespace Server.ME.Gumps
{
    public partial class ManufactureOOCInfoGump : Gump
    {
		private enum Buttons{ BtnAbbrechen = 0, BtnStarten = 11, BtnKetten = 12, BtnVorbereiten = 13, BtnWerk = 14, BtnCont = 15}
		
		private ManufactureHandler m_Handler;
		
		/// <summary>
		/// Maps resource ID to held count; lookups use boxed ushort keys, so the table's keys must
		/// also be ushort for ContainsKey to match.
		/// </summary>
		private System.Collections.Hashtable	m_ContainerItemTable;
		private ushort[]						m_ResourceIDs;
		private int[]							m_ResourceAmounts;
		private string[]						m_ResourceDescriptions;
		private ushort							m_ContainerType;
		private string							m_ContainerTypeName;
		private ushort							m_ToolType;
		private string							m_ToolTypeName;
		private ushort							m_InstructionID;
		private string							m_InstructionName;
		private string							m_Description;
		/// <summary>
		/// Starts true only when container and tool are set; GetHtmlText then ANDs in whether each
		/// resource is fully present.
		/// </summary>
		private bool							m_ShowStartButton;
		
		public ManufactureOOCInfoGump( ManufactureHandler handler ) : base( 150, 150 )
		{
			m_Handler = handler;
			
			if( m_Handler.Container != null )
			{
				m_ContainerItemTable = m_Handler.Container.GetContainerContentHashtable();
			}
			else
			{
				// An empty table makes every resource count as 0 held while no container is
				// chosen.
				m_ContainerItemTable = new System.Collections.Hashtable(0);
			}
			
			m_ShowStartButton = ( m_Handler.Container != null && m_Handler.Tool != null );

			// GetData must run before GetHtmlText, which needs the resource arrays, and both must
			// finish before the buttons below read OK and m_ShowStartButton.
			bool OK = GetData();
			string text = GetHtmlText();
			this.Closable=true;
            this.Disposable=true;
            this.Dragable=true;
            this.Resizable=false;
			this.AddPage(0);
			this.AddImage(0, 0, 167);
			this.AddBackground(23, 100, 236, 122, 9300);

			this.AddHtml( 25, 102, 240, 118, text, false, true );
			this.AddImage(40, 36, 169);
            this.AddBackground(64, 35, 150, 24, 9300);
			
			this.AddLabel(65, 36, 1153, m_Handler.Tool != null ? m_Handler.Tool.Name : "Kein Werkzeug" );
			this.AddButton(220, 33, 2151, 2152, (int)Buttons.BtnWerk, GumpButtonType.Reply, 0);
			
			this.AddImage(40, 69, 168);
            this.AddBackground(64, 68, 150, 24, 9300);

			if( m_Handler.Container != null )
			{
				this.AddLabel(65, 69, 1153, m_Handler.Container.Name );
			}
			else
			{
				this.AddButton(220, 66, 2151, 2152, (int)Buttons.BtnCont, GumpButtonType.Reply, 0);
				this.AddLabel(65, 69, 1153, "Container auswählen" );
			}
			
			this.AddBackground( 36, 250, 40, 29, 9500 );
			this.AddLabel(37, 282, 1153, "Anzahl");
			// Text entry 0 is prefilled with the current amount; OnResponse reads it back as
			// TextEntries[0].
			this.AddTextEntry( 42, 255, 29, 20, 1153, 0, m_Handler.CreatedAmount.ToString(), true );

			// When loading or parsing failed, Prepare and Start are hidden while chain view and
			// cancel stay available.
			if( OK )
			{
				this.AddLabel(177, 303, 1153, "Vorbereiten");
            	this.AddButton(197, 278, 2151, 2152, (int)Buttons.BtnVorbereiten, GumpButtonType.Reply, 0);
				
				if( m_ShowStartButton )
				{
					this.AddLabel(101, 258, 1153, "Starten");
		            this.AddButton(111, 233, 2151, 2152, (int)Buttons.BtnStarten, GumpButtonType.Reply, 0);
				}
			}
			
			this.AddLabel(167, 258, 1153, "Kette anzeigen");
            this.AddButton(197, 233, 2151, 2152, (int)Buttons.BtnKetten, GumpButtonType.Reply, 0);
			
			this.AddLabel(91, 302, 1153, "Abbrechen");
            this.AddButton(111, 278, 2151, 2152, (int)Buttons.BtnAbbrechen, GumpButtonType.Reply, 0);
		}
		
		private string GetHtmlText()
		{
			// With a missing product row the description is the error text and the resource arrays
			// are empty, so the loop below adds no resource lines.
			StringBuilder sb = new StringBuilder( m_Description );
			
			sb.AppendFormat("<br><br>Werkzeug: {0}<br>Container: {1}<br>Anleitung: {2}<br><br>", m_ToolTypeName, m_ContainerTypeName, m_InstructionID == 0 ? "Keine" : m_InstructionName );

			int inContainerCount;
			for( int i=0 ; i < m_ResourceIDs.Length ; i++ )
			{
				// Example: 2 held of 3 needed prints a red "2/3" and clears the start flag; 5 held
				// of 3 prints green "5/3".
				inContainerCount = m_ContainerItemTable.ContainsKey( m_ResourceIDs[i] ) ? (int)m_ContainerItemTable[ m_ResourceIDs[i] ] : 0;
				
				m_ShowStartButton &= ( inContainerCount >= m_ResourceAmounts[i] );
				
				sb.AppendFormat("<BASEFONT COLOR=#{0}>{1}/{2}</BASEFONT> <BASEFONT COLOR=#FFFFFF>{3}</BASEFONT><br>", inContainerCount >= m_ResourceAmounts[i] ? "00FF00" : "FF0000", inContainerCount, m_ResourceAmounts[i], m_ResourceDescriptions[i] );
			}

			return sb.ToString();
		}
		
		/// <summary>
		/// Returns true only when the recipe row exists and its resource string parses; a missing
		/// row leaves error strings and empty arrays so GetHtmlText still renders.
		/// </summary>
		private bool GetData()
		{
			string qry = @"SELECT werkzeug, 
						(SELECT werkzeug_name FROM werkzeug_typen WHERE typ=werkzeug), 
						container, 
						(SELECT container_typen_name FROM container_typen WHERE container_typen_id = container),
						rezeptid,
						(SELECT name FROM rezepte WHERE rezepte.rezeptid=herstellung.rezeptid),
						beschreibung,
						ressourcen
						FROM herstellung WHERE her_herstellungsid={0}";
			
			object[][] result = Database.Database.ExecuteQuery( qry, m_Handler.ChosenManufactureID );
			
			if( !Database.Database.IsEmptyResult( result ) )
			{
				m_ToolType = (ushort)result[0][0];
				m_ToolTypeName = result[0][1].ToString();
				m_ContainerType = (ushort)result[0][2];
				m_ContainerTypeName = result[0][3].ToString();
				
				// A NULL recipe leaves ID 0, which GetHtmlText shows as none, and the name unset.
				if( result[0][4] == null || result[0][4] is System.DBNull )
				{
					m_InstructionID = 0;
				}
				else
				{
					m_InstructionID = (ushort)result[0][4];
					m_InstructionName = result[0][5].ToString();
				}
				
				m_Description = result[0][6].ToString();

				if( ParseResourceString( result[0][7].ToString() ) )
				{
					return true;
				}
			}
			else
			{
				SetErrorStrings();
				m_ResourceIDs = new ushort[0];
				m_ResourceAmounts = new int[0];
				m_ResourceDescriptions = new string[0];
			}
			
			return false;
		}
		
		private void SetErrorStrings()
		{
			m_ToolType = 0;
			m_ToolTypeName = "Fehler";
			m_InstructionID = 0;
			m_InstructionName = "Fehler";
			m_ContainerType = 0;
			m_ContainerTypeName = "Fehler";
			m_Description = "Fehler";
		}
		
		/// <summary>
		/// Splits entries of the form id(amount) ending in ')': "12(3)45(1)" splits into "12(3",
		/// "45(1", "", giving two resources. Amounts are multiplied by the requested count, so
		/// amount 3 with count 4 needs 12. Overflow or any bad number throws, is caught, and yields
		/// error strings and false.
		/// </summary>
		private bool ParseResourceString( string str )
		{
			try
			{
				string[] split = str.Split(')');
				m_ResourceIDs = new ushort[ split.Length -1 ];
				m_ResourceAmounts = new int[ split.Length -1 ];
				m_ResourceDescriptions = new string[ split.Length -1 ];
				string[] splitData;
				
				for( int i=0 ; i < split.Length -1 ; i++ )
				{
					if( split[i] != null && split[i].Length > 0 )
					{
						splitData = split[i].Split('(');
						m_ResourceIDs[i] = ushort.Parse( splitData[0] );
						m_ResourceAmounts[i] = checked( int.Parse( splitData[1] ) * m_Handler.CreatedAmount );
					}
				}
				
				// Descriptions are the other manufacture rows whose IDs are the resource IDs,
				// sorted ascending by ID and stored by row index.
				object[][] result = Database.Database.ExecuteQuery( @"SELECT beschreibung 
												FROM herstellung where her_herstellungsid in ({0})
												ORDER BY her_herstellungsid ASC", BuildListString() );
				
				if( !Database.Database.IsEmptyResult( result ) )
				{
					for( int i=0; i < result.Length; i++ )
					{
						m_ResourceDescriptions[i] = result[i][0].ToString();
					}	
				}
				else
				{
					SetErrorStrings();
					return false;
				}
			}
			catch
			{
				SetErrorStrings();
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Produces a comma list for the IN clause, e.g. IDs 12 and 45 give "12, 45"; no IDs gives
		/// an empty string.
		/// </summary>
		private string BuildListString()
		{
			if( m_ResourceIDs == null || m_ResourceIDs.Length == 0 )
			{
				return string.Empty;
			}
			
			StringBuilder sb = new StringBuilder();
			
			for( int i=0 ; i < m_ResourceIDs.Length ; i++ )
			{
				sb.AppendFormat("{0}{1}", m_ResourceIDs[i], i < m_ResourceIDs.Length -1 ? ", " : string.Empty );
			}
			
			return sb.ToString();
		}
		
		public override void OnResponse(NetState sender, RelayInfo info)
		{
			int count;
			
			//Die Amount wurde wohl geändert, Neustart.
			if (info.ButtonID != (int)Buttons.BtnAbbrechen )
			{
				try
				{
					count = int.Parse( info.TextEntries[0].Text );
					
					if( count < 1 )
					{
						m_Handler.CreatedAmount = 1;
						m_Handler.UpdateGump();
						return;
					}
					
					if( count != m_Handler.CreatedAmount )
					{
						m_Handler.CreatedAmount = count;

						// A changed amount on Start redraws instead of starting, so the shown
						// requirements are recomputed for the new amount first; other buttons
						// continue with the new amount stored.
						if( info.ButtonID == (int)Buttons.BtnStarten )
						{
							m_Handler.UpdateGump();
							return;
						}
					}
				}
				catch
				{
					m_Handler.CreatedAmount = 1;
					m_Handler.UpdateGump();
					return;
				}
			}

			switch (info.ButtonID)
			{
				case (int)Buttons.BtnAbbrechen:
				{
					m_Handler.ManufactureInterrupted();
					
					break;
				}
				case (int)Buttons.BtnKetten:
				{
					// Opens the player's browser with the chosen manufacture ID as query
					// parameter, then redraws the gump.
					sender.LaunchBrowser( string.Format("http://shard.example/baumdiagramm.php?p={0}", m_Handler.ChosenManufactureID ) );
					m_Handler.UpdateGump();
					
					break;
				}
				case (int)Buttons.BtnVorbereiten:
                    {
                        // Being busy is allowed only while the handler is still in its info-gump
                        // state.
                        if (sender.Mobile.IsBusy && m_Handler.State != ManufactureState.OOCInfoGump)
                        {
                            sender.Mobile.SendMessage("Ihr seid bereits beschäftigt");
                            break;
                        }

                        if (m_Handler.Container == null)	//Container auswählen
                        {
                            // With container type 4 the target asks for a place on the ground;
                            // otherwise it asks for a container item.
                            sender.Mobile.Target = new ManufacturePreparationTarget(sender.Mobile, this, m_ContainerType == 4);
                        }
                        else
                        {
                            Prepare(m_Handler.Container);
                        }

                        break;
                    }
				case (int)Buttons.BtnStarten:
				{
					// Passes the amounts already multiplied by the requested count.
					m_Handler.StartManufacture( m_ResourceIDs, m_ResourceAmounts );
					
					break;
				}
				case (int)Buttons.BtnCont:
				{
					sender.Mobile.SendMessage( "Bitte einen Container auswählen ({0})", m_ContainerTypeName );
					sender.Mobile.Target = new ChooseContainerTarget( m_ContainerType );
					break;
				}
				case (int)Buttons.BtnWerk:
				{
					sender.Mobile.SendMessage( "Bitte ein Werkzeug auswählen ({0})", m_ToolTypeName );
					sender.Mobile.Target = new ChooseToolTarget( m_ToolType );
					break;
				}
			}
		}
		
		//--------------------------- TARGET ----------------------
		private class ManufacturePreparationTarget : Target
		{
			ManufactureOOCInfoGump m_Gump;
			bool m_PreparevirtualContainer;

			/// <summary>
			/// Range 3; the prompt depends on whether a place or a container is wanted.
			/// </summary>
			public ManufacturePreparationTarget( PlayerMobile mob, ManufactureOOCInfoGump gump, bool preparevirtualcontainer )
                : base(3, preparevirtualcontainer)
			{
				m_Gump = gump;
				m_PreparevirtualContainer = preparevirtualcontainer;

				if (preparevirtualcontainer)
				{
					mob.SendMessage("Wählt eine Stelle für die Herstellung aus");
				}
				else
				{
					mob.SendMessage("Wählt den Container für die Herstellung aus ({0})", m_Gump.m_ContainerTypeName);
				}
			}

			protected override void OnTargetOutOfRange( Mobile from, object targeted )
			{
				from.SendMessage("Das ist zu weit entfernt");
				// Each rejection re-sends the same gump so the player can try again.
				from.SendGump( m_Gump );
			}

			protected override void OnTarget( Mobile from, object targeted )
			{
				PlayerMobile mob = from as PlayerMobile;

				if (m_PreparevirtualContainer)
				{
					// A ground tile prepares at that tile, targeting oneself prepares at one's own
					// location, and anything else is refused.
					if (targeted is LandTarget)
					{
						LandTarget targetedLandTarget = (LandTarget)targeted;
						m_Gump.Prepare(targetedLandTarget.Location);
					}
					else if (targeted == from)
					{
                        m_Gump.Prepare(from.Location);
					}
					else
					{
						mob.SendMessage("Ihr müsst einen freien Platz wählen, um die Herstellung zu beginnen");
						mob.SendGump( m_Gump );
					}
				}
				else if (targeted is BaseManufactureContainer)
				{
					BaseManufactureContainer cont = (BaseManufactureContainer)targeted;

					// A container in use by someone else is refused before any database lookup.
					if (cont.InUse)
					{
						mob.SendMessage("Dieser Container wird bereits von jemand anders benutzt");
						mob.SendGump(m_Gump);
					}
					else
					{
						// The container's type comes from the database by its manufacture ID and
						// must equal the type this recipe requires.
						object[][] result = Database.Database.ExecuteQuery("SELECT container_typ FROM container WHERE container_herstellung_id={0}", cont.ManufactureID);

						if (!Database.Database.IsEmptyResult(result))
						{
                            if ((ushort)result[0][0] == m_Gump.m_ContainerType)
							{
								m_Gump.Prepare(cont);
							}
							else
							{
								mob.SendMessage("Ihr benötigt einen anderen Container ({0})", m_Gump.m_ContainerTypeName);
								mob.SendGump(m_Gump);
							}
						}
						else
						{
							// A container item with no container row cannot be used here.
							mob.SendMessage("Diesen Gegenstand könnt ihr so nicht benutzen");
							mob.SendGump(m_Gump);
						}
					}
				}
				else
				{
					mob.SendMessage("Diesen Gegenstand könnt ihr so nicht benutzen");
					mob.SendGump(m_Gump);
				}
			}
		}
    }
}

/*
 * Runs a shop NPC whose whole setup lives in the vendoren table, keyed by a numeric vendor ID. The
 * constructor stores the ID and calls DBSync, which loads name, title, profile, position, home
 * range, KI and quest blocks, and deletes the vendor when no row exists. The world save holds only
 * the version and the ID. KI state is kept apart: SaveKIs writes one file per vendor on every
 * world save, and DBSync reads it back.
 */
using System;
using System.Collections;
using Server;
using Server.Items;
using Server.Multis;
using Server.Accounting;
using Server.Targeting;
using Server.ME.Database;
using Server.ME.Engines;
using Server.ME.Engines.Quests;
using System.IO;
using Server.ME.Commands;
using Server.ME.Items;

namespace Server.ME.Mobiles
{
	public class MEVendor : Server.Mobiles.BaseVendor
	{
		private ushort m_VendorID;
		private ArrayList m_Quests;
		private ArrayList m_SBInfos = new ArrayList();

		protected override ArrayList SBInfos
		{
			get { return m_SBInfos; }
		}

		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public ushort VendorID
		{
			get { return m_VendorID; }
		}

		public ArrayList Quests
		{
			get { return m_Quests; }
		}

		[Constructable]
		public MEVendor( ushort vendorid ) : base()
		{
			m_VendorID = vendorid;
			m_Quests = new ArrayList();

			InitBaseVendor();
			DBSync();
		}

		/// <summary>
		/// Builds the single shop info from m_VendorID, so the ID has to be set before this runs.
		/// </summary>
		public override void InitSBInfo()
		{
			m_SBInfos.Add( new MESBBase( m_VendorID ) );
		}

		public override Server.Mobiles.VendorShoeType ShoeType
		{
			get
			{
				return ( Utility.RandomBool() ? Server.Mobiles.VendorShoeType.Sandals : Server.Mobiles.VendorShoeType.Shoes );
			}
		}

		public MEVendor( Serial serial ) : base( serial )
		{
		}

		public static void Initialize()
		{
			EventSink.WorldSave += new WorldSaveEventHandler( SaveKIs );
		}

		/// <summary>
		/// With every world save each vendor's KI state goes to World.kiDirPath/{VendorID}.ki, where
		/// DBSync reads it back.
		/// </summary>
		private static void SaveKIs( WorldSaveEventArgs e )
		{
			Directory.CreateDirectory( World.kiDirPath );

			foreach ( Mobile m in World.Mobiles.Values )
			{
				MEVendor vendor = m as MEVendor;

				// Vendors without a KI write no file. FileMode.Create overwrites whatever file the
				// last save left.
				if ( vendor == null || vendor.Deleted || vendor.KI == null )
					continue;

				BinaryFileWriter writer = new BinaryFileWriter( new FileStream( Path.Combine( World.kiDirPath, string.Format( "{0}.ki", vendor.VendorID ) ), FileMode.Create, FileAccess.Write ), true );
				vendor.KI.Serialize( writer );
				writer.Close();
			}
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 0 );
			writer.Write( m_VendorID );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
			
			switch( version )
			{
				case 0:
				{
					m_VendorID = reader.ReadUShort();
					break;
				}
			}

			// The query fills {1} with the vendor ID and {0} with the serial. A vendor whose row
			// was removed, or now holds another serial, deletes itself on load.
			if( Database.Database.IsEmptyResult( Database.Database.ExecuteQuery( "SELECT 1 FROM vendoren WHERE id={1} AND serial={0}", Serial.Value, m_VendorID ) ) )
			{
				Delete();
			}
		}

		public void DBSync()
		{
			// Column indexes below follow this SELECT list; for example, 10 is npc_type_id and 11
			// is kis_override_id.
			object[][] res = Database.Database.ExecuteQuery( "SELECT name, titel, profil, startx, starty, startz, startmap, restock_typ, verkaufszeiten, max_distanz_zu_start, npc_type_id, kis_override_id FROM vendoren WHERE id={0}", m_VendorID );

			if( Database.Database.IsEmptyResult( res ) )
			{
				Delete();
				return;
			}

			if( res[0][10] != null && !(res[0][10] is DBNull) )
				NPCId = (ushort)res[0][10];

			// Deleted is tested again after NPCId is set, and the rest of the setup runs only for
			// a live vendor.
			if( Deleted )
				return;

			Female = Body.IsFemale;
			if( Body.IsMensch )
			{
				AnimationWidth = People.Mensch.GetAnimationWidth();
				AnimationHeight = People.Mensch.GetAnimationHeight();
			}
			else if( Body.IsSnaga )
			{
				AnimationWidth = People.Snaga.GetAnimationWidth();
				AnimationHeight = People.Snaga.GetAnimationHeight();
			}
			else if( Body.IsZwerg )
			{
				AnimationWidth = People.Zwerg.GetAnimationWidth();
				AnimationHeight = People.Zwerg.GetAnimationHeight();
			}
			else if( Body.IsHobbit )
			{
				AnimationWidth = People.Hobbit.GetAnimationWidth();
				AnimationHeight = People.Hobbit.GetAnimationHeight();
			}
			else if( Body.IsSindar )
			{
				AnimationWidth = People.Sindar.GetAnimationWidth();
				AnimationHeight = People.Sindar.GetAnimationHeight();
			}

			KI = Server.ME.KI.BasisKI.GetKI( (ushort)res[0][11], this );
			
			Name = (string)res[0][0];
			Title = (string)res[0][1];
			Profile = (string)res[0][2];
			// Column 6 is a byte used as an index into Map.Maps. Z is assigned while the point is
			// being built.
			MoveToWorld( new Point3D( (ushort)res[0][3], (ushort)res[0][4], Z = (short)res[0][5] ), Map.Maps[(int)(byte)res[0][6]] );
			// Home is taken after the move, so it equals the start point from the table.
			Home = Location;
			RangeHome = (ushort)res[0][9];

			QuestbausteineSync();

			string path = Path.Combine( World.kiDirPath, string.Format( "{0}.ki", VendorID ) );

			if ( File.Exists( path ) )
			{
				try
				{
					BinaryFileReader reader = new BinaryFileReader( new BinaryReader( new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read ) ) );
					KI.Deserialize( reader );
					reader.Close();
				}
				catch( Exception ex )
				{
					// The vendor ID is attached to the exception's HelpLink before it is thrown
					// on, so the failing KI file can be found.
					ex.HelpLink = string.Format( "Vendor-ID: {0}", m_VendorID );
					throw ex;
				}
			}
			else
			{
				// A missing file does not stop the setup: the vendor keeps the KI created above,
				// and only a warning goes to the console and the error log.
				Console.WriteLine( "Warning: No serialized KI information for Vendor {0}", VendorID );
				Server.ME.Logging.ErrorLog.Log( Server.ME.Logging.LoggingService.server, Server.ME.Logging.ErrorLogType.Error, string.Format( "Warning: No serialized KI information for Vendor {0}", VendorID ) );
			}
		}

		/// <summary>
		/// Rebuilds m_Quests from the quest blocks of this vendor. A block whose PreviousID is
		/// uint.MaxValue starts a new quest. Any other block joins the quest that already holds its
		/// predecessor, and is dropped if that predecessor is never placed.
		/// </summary>
		private void QuestbausteineSync()
		{
			if( m_Quests == null )
				m_Quests = new ArrayList();
			else
				m_Quests.Clear();


			object[][] res = Database.Database.ExecuteQuery( "SELECT id, vorgaenger, aktion, `trigger`, trigger_satz, vorgaenger_nicht_erfuellt_satz, gib_items_nicht_vorhanden_satz FROM questbausteine INNER JOIN vendoren_questbausteine ON (questbausteine.id = vendoren_questbausteine.questbausteine_id) WHERE vendoren_ID = {0} ORDER BY vorgaenger ASC", m_VendorID );

			if( Database.Database.IsEmptyResult( res ) )
				return;

			// Trace: rows B (predecessor 1) and A (start, ID 1) arrive in that order. Pass one
			// finds no quest for B, then A opens a quest; pass two places B behind A. The loop
			// ends once a pass places nothing, leaving behind blocks such as one whose predecessor
			// 9 never appears.
			ArrayList pending = new ArrayList();
			for( int i = 0; i < res.Length; i++ )
				pending.Add( new Questbaustein( res[i] ) );

			bool placed = true;
			while( placed && pending.Count > 0 )
			{
				placed = false;
				for( int i = 0; i < pending.Count; i++ )
				{
					Questbaustein baust = (Questbaustein)pending[i];
					Quest quest = null;

					if( baust.PreviousID == uint.MaxValue )
					{
						quest = new Quest();
						m_Quests.Add( quest );
					}
					else
						quest = FindQuestByPreviousID( baust.PreviousID );

					if( quest != null )
					{
						quest.Questbausteine.Add( baust );
						pending.RemoveAt( i );
						// Steps back so the element shifted into slot i by the removal is not
						// skipped.
						i--;
						placed = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first quest holding a block whose ID equals the given predecessor, so
		/// several blocks that share a predecessor end up in the same quest.
		/// </summary>
		private Quest FindQuestByPreviousID( uint previd )
		{
			foreach( Quest quest in m_Quests )
				foreach( Questbaustein baust in quest.Questbausteine )
					if( previd == baust.ID )
						return quest;

			return null;
		}
	}
}

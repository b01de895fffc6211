/*
 * Creates NPCs for a region's spawn from a database row and keeps the region's list of spawned
 * NPCs in step, since the NPC removes itself from that list on death or deletion. Spawned NPCs do
 * not outlive a restart, because Deserialize deletes each one right after loading.
 */
#region Using...

using Server.Mobiles;

using Server.ME.Database;
using Server.ME.Misc;
#endregion

namespace Server.ME.Mobiles
{
	/// <summary>
	/// NPC that is spawned within a region
	/// </summary>
	public class SpawnedNPC : BaseNPC
	{
		#region Declarations
		private Region m_SpawnedRegion;
		private ushort m_SpawnNPCId;		
		#endregion

		#region Properties
		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public Region SpawnedRegion
		{
			get { return m_SpawnedRegion; }
		}

		[PropertyAccessFlag( AccessFlag.AccessibleForTechAdmin )]
		public ushort SpawnNPCId
		{
			get { return m_SpawnNPCId; }
		}
		#endregion

		#region "Create"
		public static SpawnedNPC Create( ushort spawnnpcid, Region spawnregion )
		{
			// Row columns: 0 is the KI override, 1 the NPC type ID and 2 the profile. With no row,
			// Create returns null and nothing is spawned.
			object[][] npcdata = SpawnedNPCDBSyncBooster.GetNPCData( spawnnpcid );

			if( !Database.Database.IsEmptyResult( npcdata ) )
				return new SpawnedNPC( spawnnpcid, spawnregion, (ushort)npcdata[0][1], (string)npcdata[0][2], (ushort)npcdata[0][0] );

			return null;
		}

		public SpawnedNPC( ushort spawnnpcid, Region spawnregion, ushort npctypeid, string profile, ushort kioverride ) : base( npctypeid )
		{
			m_SpawnNPCId = spawnnpcid;
			m_SpawnedRegion = spawnregion;
			Profile = profile;
			// The spawn row's KI replaces the type's, as kis_override_id does for a vendor.
			KI = Server.ME.KI.BasisKI.GetKI( kioverride, this );
		}
		#endregion

		#region Event-Handler
		public override void OnDeath( Server.Items.Container c )
		{
			m_SpawnedRegion.RemoveSpawnedNPC( this );
			base.OnDeath( c );
		}

		public override void OnDelete()
		{
			if( m_SpawnedRegion != null )
				m_SpawnedRegion.RemoveSpawnedNPC( this );

			base.OnDelete();
		}
		#endregion

		#region Serialization / Deserialization
		public SpawnedNPC( Serial s )
			: base( s )
		{
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			// Base data is still read first, so the stream stays aligned for the objects after it.
			Delete();
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
		}
		#endregion
	}
}

/*
 * Invisible, immovable marker that keeps one item of a configured manufacture ID lying on its own
 * tile. A repeating timer checks every SpawnIntervalMinutes whether the last spawned item is still
 * there, and creates a new one through MEAddCommand.GetItem if it is not. The timer starts on
 * construction and again after each load, and it stops when the spawner is deleted.
 */
using System;
using Server.ME;
using Server;

namespace Server.ME.Items
{
    public class ItemSpawner : Item
    {
		private ushort m_SpawnedItemID;
		private int m_SpawnIntervalMinutes;
		private InternalTimer m_Timer;
		private Item m_LastSpawned;

        [PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public ushort SpawnedItemID{ get { return m_SpawnedItemID; } set{ m_SpawnedItemID = value; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForGM)]
		public int SpawnIntervalMinutes{ get{ return m_SpawnIntervalMinutes; } }
		
		
		/// <summary>
		/// ints[0] is the manufacture ID to spawn and ints[1] the interval in minutes; the interval
		/// has no setter and is read into each new timer.
		/// </summary>
		public ItemSpawner(string[] strings, int[] ints, float[] floats):base()
		{
			m_SpawnedItemID = (ushort)ints[0];
			m_SpawnIntervalMinutes = ints[1];
			m_LastSpawned = null;
			Movable = false;
			Visible = false;
			m_Timer = new InternalTimer(this);
			m_Timer.Start();
		}

		public ItemSpawner(Serial s):base(s)
		{
		}

		public override void OnDelete()
		{
			if(m_Timer!=null)
				m_Timer.Stop();
			base.OnDelete();
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 );
			writer.Write( m_SpawnedItemID );
			writer.Write( m_SpawnIntervalMinutes );
			// Saving the reference keeps the spawned item tracked across restarts, so a load does
			// not spawn a duplicate.
			writer.Write( m_LastSpawned );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			m_SpawnedItemID = reader.ReadUShort();
			m_SpawnIntervalMinutes = reader.ReadInt();
			// Version 0 did not save m_LastSpawned, so its first tick after a load spawns a fresh
			// item.
			if ( version >= 1 )
				m_LastSpawned = reader.ReadItem();
			m_Timer = new InternalTimer(this);
			m_Timer.Start();
		}

		private class InternalTimer : Timer
		{
			ItemSpawner m_Spawner;
			/// <summary>
			/// The first check comes one full interval after start, then once per interval.
			/// </summary>
			public InternalTimer(ItemSpawner spawner):base(TimeSpan.FromMinutes(spawner.m_SpawnIntervalMinutes), TimeSpan.FromMinutes(spawner.m_SpawnIntervalMinutes))
			{
			    Priority = TimerPriority.OneMinute;
				m_Spawner = spawner;
			}
			protected override void OnTick ()
			{
				// A new item is spawned when there is none, when it was deleted, when it sits in a
				// container or on a mobile (Parent set), when its X or Y differs from the
				// spawner's, or when it is on another map; a change in Z alone does not count.
				if(m_Spawner.m_LastSpawned == null || m_Spawner.m_LastSpawned.Deleted || m_Spawner.m_LastSpawned.Parent!=null || m_Spawner.m_LastSpawned.GetWorldLocation().X!=m_Spawner.Location.X || m_Spawner.m_LastSpawned.GetWorldLocation().Y!=m_Spawner.Location.Y|| m_Spawner.m_LastSpawned.Map!=m_Spawner.Map)
				{
				    m_Spawner.m_LastSpawned = Commands.MEAddCommand.GetItem(m_Spawner.m_SpawnedItemID, Logging.ItemLogType.NeuLoot);
					// If GetItem returns nothing, the reference stays null and the next tick tries
					// again.
					if(m_Spawner.m_LastSpawned!=null)
                        m_Spawner.m_LastSpawned.MoveToWorld(m_Spawner.Location, m_Spawner.Map);
				}
			}
		}
    }
}

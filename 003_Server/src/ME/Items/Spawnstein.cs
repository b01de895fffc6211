/*
 * A hidden, fixed spawn stone that keeps one NPC of a set type alive near itself. An InternalTimer
 * ticks every m_SpawnIntervalMinutes. Once the tracked NPC is missing, deleted or dead, it counts
 * ticks and, after Spawnzeit ticks, creates a new BaseNPC on a random free tile within Radius. The
 * type is checked against the npc_type table when it is set by id or by name. A command lets staff
 * target a spot to place a new stone.
 */
using System;
using Server;
using Server.Items;
using Server.ME;
using Server.ME.Database;
using Server.ME.Mobiles;
using Server.ME.Commands;
using Server.ME.Items;
using Server.ME.Logging;
using Microsoft.Win32;
using System.Web.Mail;
using Server.Targeting;
using Server.Network;
using Server.ME.Network;

namespace Server.ME.Items
{
	public class Spawnstein : Item
	{
		/// <summary>
		/// Spawnzeit is counted in timer ticks, so it matches minutes only while the interval is 1.
		/// </summary>
		private int m_Spawnzeit; //time in minutes till monster spawns
		private int m_SpawnIntervalMinutes; //time in minutes till the spawnItem checks if a monster is there
		private ushort m_MonsterID;
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public ushort MonsterID
		{
			get{ return m_MonsterID; }
			set
			{ 
				// The id is kept only if the table has an enabled row for it; otherwise the set is
				// ignored and the name stays as it was.
				object[][] t_results = Database.Database.ExecuteQuery("SELECT name_interface FROM npc_type WHERE id='{0}' AND freigeschalten = 1 LIMIT 1", value);
				if(!Database.Database.IsEmptyResult(t_results))
				{
					Name = "Spawnstein "+(string)t_results[0][0];
					m_MonsterID = value;
				}
			}
		}
		private BaseNPC m_npc;
		private int m_Radius;
		private InternalTimer m_Timer;
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public int Radius
		{
			get{ return m_Radius; }
			set{ m_Radius = value; }
		}
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public string Monster
		{
			get
			{ 
				object[][] t_results = Database.Database.ExecuteQuery("SELECT name_interface FROM npc_type WHERE id='{0}' AND freigeschalten = 1 LIMIT 1", m_MonsterID);
				if(!Database.Database.IsEmptyResult(t_results))
					return (string)t_results[0][0];
				else
					return "Kein NPC dieses Typs vorhanden.";
			}
			set
			{ 
				// The name is escaped with MySqlHelper.EscapeString before it goes into the query.
				// Only a match among enabled types changes the id and the name.
				object[][] t_results = Database.Database.ExecuteQuery("SELECT id FROM npc_type WHERE name_interface='{0}' AND freigeschalten = 1 LIMIT 1", value == null ? null : MySql.Data.MySqlClient.MySqlHelper.EscapeString(value));
				if(!Database.Database.IsEmptyResult(t_results))
				{
					m_MonsterID = (ushort)t_results[0][0];
					Name = "Spawnstein "+value;
				}
			}
		}
		[PropertyAccessFlag(AccessFlag.AccessibleForCounsi)]
		public int Spawnzeit
		{
			get{ return m_Spawnzeit; }
			set{ m_Spawnzeit = value; }
		}
		[PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public BaseNPC NPC
		{
			get{return m_npc;}
		}
		
		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 ); // Version

			// Version 1 stores m_Radius first.
			writer.Write( (int) m_Radius );
			// Field order must match Deserialize, which reads Radius first only for version 1 and
			// up.
			writer.Write( (int) m_Spawnzeit );
			writer.Write( (int) m_SpawnIntervalMinutes );
			writer.Write( m_MonsterID );
			
			// Only a reference to the tracked NPC is saved, so the same NPC is tracked again after
			// load.
			writer.Write( (Mobile) m_npc );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();

			if ( version >= 1 )
				m_Radius = reader.ReadInt();
			m_Spawnzeit = reader.ReadInt();
			m_SpawnIntervalMinutes = reader.ReadInt();
			m_MonsterID = reader.ReadUShort();
			m_npc = (BaseNPC)reader.ReadMobile();
			
			// The timer is built only after the interval has been read, because its constructor
			// takes the interval from the stone. The serial constructor starts no timer, so this
			// is where a loaded stone gets one.
			m_Timer = new InternalTimer( this );
			m_Timer.Start();
		}

		[Constructable]
		public Spawnstein() : base( 3842 )
		{
			m_Spawnzeit = 5;
			m_SpawnIntervalMinutes = 1;
			m_MonsterID = 42; //Wolf, Trivial
			Movable = false;
			Visible = false;
			Hue = 32;
			Name = "Spawnstein WolfTrivial";
			
			// A new stone starts its timer here; this constructor leaves Radius at 0.
			m_Timer = new InternalTimer( this );
			m_Timer.Start();
		}

		public Spawnstein( Serial s ) : base( s )
		{
		}

		public static void Spawnstein_OnCommand( CommandEventArgs e )
		{
			// Setting Target makes the next click of the command user place a new stone.
			e.Mobile.Target = new Spawnstein_Target();
		}

		#region [Spawnstein_Target Class]
		private class Spawnstein_Target : Target
		{
		    public Spawnstein_Target() : base( -1, true )
		    {
		    }

		    protected override void OnTarget( Mobile from, object targ )
		    {
		        // The stone is created before the target point is checked.
		        Spawnstein m_Spawnstein = new Spawnstein(); 

		        IPoint3D p = targ as IPoint3D;

		        if ( p != null )
		        {
		            // Item targets use the top of the item, mobile targets their location, and
		            // other points such as land are used as given.
		            if ( p is Item )
		                p = ((Item)p).GetWorldTop();
		            else if ( p is Mobile )
		                p = ((Mobile)p).Location;
		        }
		         
		        m_Spawnstein.MoveToWorld( new Point3D( p ), from.Map );
		    }
		}
		#endregion

		private class InternalTimer : Timer
		{
			private Spawnstein m_Spawnstein;
			private int timecount;
			
			/// <summary>
			/// The interval is read once, here. A later change to m_SpawnIntervalMinutes does not
			/// affect a running timer.
			/// </summary>
			public InternalTimer( Spawnstein spawnstein) : base ( TimeSpan.FromMinutes(spawnstein.m_SpawnIntervalMinutes), TimeSpan.FromMinutes(spawnstein.m_SpawnIntervalMinutes))
			{
				m_Spawnstein = spawnstein;
				Priority = TimerPriority.OneMinute;
				// The tick count starts at 1. With Spawnzeit 5 and a 1-minute interval, the stone
				// counts 1, 2, 3 and 4 up to 5, and the fifth tick spawns, about five minutes
				// after the NPC is gone.
				timecount = 1;
			}
			
			protected override void OnTick()
			{
				// Stopping here ends the repeating timer once the stone is deleted.
				if(m_Spawnstein == null || m_Spawnstein.Deleted)
				{
					Stop();
				}
				else
				{
					// Ticks are counted only while no living NPC is tracked, so the wait starts
					// again from 1 after each spawn.
					if(m_Spawnstein.m_npc == null || m_Spawnstein.m_npc.Deleted || !m_Spawnstein.m_npc.Alive)
					{
						if(timecount >= m_Spawnstein.m_Spawnzeit)
						{
							m_Spawnstein.m_npc = new BaseNPC(m_Spawnstein.m_MonsterID);
							
							Point3D newlocation = m_Spawnstein.Location;
							for(int x=0; x <10; x++)
							{
								// Random(2R+1) - R gives an offset from -R to R. For Radius 2 this
								// is Random(5) in 0..4 minus 2, so -2..2 on each axis.
								int x_off = m_Spawnstein.Location.X + (Utility.Random(m_Spawnstein.Radius*2+1) - m_Spawnstein.Radius);
								int y_off = m_Spawnstein.Location.Y + (Utility.Random(m_Spawnstein.Radius*2+1) - m_Spawnstein.Radius);
								int z_off = m_Spawnstein.Map.GetAverageZ(x_off, y_off);
								// The stone's own Z is tried first, then the average ground Z of
								// that tile.
								if(m_Spawnstein.Map.CanSpawnMobile(new Point2D(x_off, y_off), m_Spawnstein.Z))
								{
									// After 10 failed tries, newlocation is still the stone's own
									// location.
									newlocation = new Point3D(x_off, y_off, m_Spawnstein.Z);
									break;
								}
								else if(m_Spawnstein.Map.CanSpawnMobile(new Point2D(x_off, y_off), z_off))
								{
									newlocation = new Point3D(x_off, y_off, z_off);
									break;
								}
							}
							
							//NPC spawnen lassen
							m_Spawnstein.m_npc.MoveToWorld(newlocation, m_Spawnstein.Map);
							
							// The count is reset after each spawn.
							timecount = 1;
						}
						else
						{
							timecount++;
						}
					}
				}
			}
		}
	}
}

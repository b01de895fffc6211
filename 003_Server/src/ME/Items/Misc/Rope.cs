/*
 * Implements a fixed rope that moves a lightly loaded character to a configured target over about
 * ten seconds. A rope is usable only after staff set a non-zero target location and a map other
 * than Internal. Double-clicking within one tile starts a RopeTimer. The timer places the climber
 * on the rope and shifts their Z by two on every tick, up or down depending on ClimUp. On the
 * tenth tick it moves them to the target.
 */
using System;
using Server;
using Server.Network;

namespace Server.ME.Items.Misc
{

    public class Rope : Item
    {
        private Point3D m_TargetLocation;
        

        private Map m_TargetMap;
        

        private bool m_ClimbUp;
        


        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public bool Ready { get { return (m_TargetLocation != Point3D.Zero && m_TargetMap != Map.Internal); } }
        


        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public Point3D TargetLocation { get { return m_TargetLocation; } set { m_TargetLocation = value; } }


        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public Map TargetMap { get { return m_TargetMap; } set { m_TargetMap = value; } }       


        [PropertyAccessFlag(AccessFlag.AccessibleForGod)]
        public bool ClimUp { get { return m_ClimbUp; } set { m_ClimbUp = value; } }


        [Constructable]
        public Rope() 
        {
            
		    Movable = false;
            m_TargetLocation = Point3D.Zero;
            m_TargetMap = Map.Internal;
        }

        public Rope(Serial serial) : base(serial)
        {
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);

            writer.Write((int)0); // version

            writer.Write((Point3D)m_TargetLocation);
            writer.Write((Map)m_TargetMap);
            writer.Write((bool)m_ClimbUp);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);

            int version = reader.ReadInt();

            // Only version 0 data is read; other versions leave the target fields at their
            // constructor-free defaults.
            if (version != 0)
                return;

            m_TargetLocation = reader.ReadPoint3D();
            m_TargetMap = reader.ReadMap();
            m_ClimbUp = reader.ReadBool();
        }
        
       
        public override void OnDoubleClick(Mobile m)
        {
            if (!Ready)
            {
                m.SendMessage("Dieses Seil ist noch nicht benutzbar");
                return;
            }

		    
		    // Callers farther than one tile get no message at all.
		    if (m.InRange(this.Location, 1))
            {
                // Integer division of carried weight by Koerperkraft must stay under 5. For
                // example, 240 / 50 = 4 allows climbing, while 250 / 50 = 5 refuses it.
                if(m.TotalWeight/m.Koerperkraft < 5)
                {
                    m.SendMessage("Ihr beginnt vorsichtig {0} zu klettern", (m_ClimbUp)?("hinauf"):("hinab"));
                    new RopeTimer(m, this).Start();
                }
                else
                {                    
                    m.PublicOverheadMessage(MessageType.Regular,0,"Ihr seid zu schwer beladen, um auf diesem Seil zu klettern");
                }               
            }
        }
    }

    public class RopeTimer : Timer
    {
        Mobile m_Mobile;
        Rope m_Rope;

        int m_Count = 0;
        

        /// <summary>
        /// Starts after one second and repeats every second for ten ticks, numbered 0 to 9 by
        /// m_Count.
        /// </summary>
        public RopeTimer(Mobile mobile, Rope rope) : base(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), 10)
        {
           
            m_Mobile = mobile;
            m_Rope = rope;
            
	    }

        protected override void OnTick()
        {
            if (m_Count == 0)
            {
                m_Mobile.MoveToWorld(m_Rope.Location, m_Rope.Map);
            }

            

            // Every tick, including the first and the last, shifts Z by 2; the tenth shift is
            // replaced at once by the final move.
            if(m_Rope.ClimUp)
                 m_Mobile.Z += 2;
            else
                 m_Mobile.Z -= 2;
            


            // On the last tick the climber is moved to the target whatever Z was reached.
            if (m_Count == 9)
            {
                m_Mobile.MoveToWorld(m_Rope.TargetLocation, m_Rope.TargetMap);
                m_Mobile.SendMessage("Ihr seid das Seil {0} geklettert",(m_Rope.ClimUp)?("hinauf"):("hinab"));
            }

            m_Count++;
            
		}
    }
}

/*
 * Lets a holder point at a spot or an item and mark it for two seconds. Double-click opens a
 * target cursor. A targeted item gets an overhead message with its coordinates and a swapped hue.
 * Ground or statics get a temporary marker static that shows the coordinates overhead. Each mark
 * starts a LeuchtTimer, which on its single tick restores the item's saved hue or deletes the
 * marker. Mobiles are refused with a message.
 */
using System;
using Server;
using Server.Items;
using Server.Network;
using Server.Targeting;
using Server.Prompts;

namespace Server.ME.Items.Misc
{
    public class LaserPointer : Item
    {
        
        private LeuchtTimer m_LeuchtTimer;
        private int OldHue;       
        private Item LightPoint;

        [Constructable]
        public LaserPointer() : base(0xE24)
        {            
            this.Name ="LaserPointer";
            this.Hue=38;
            // Equips on the FirstValid layer.
            this.Layer=Layer.FirstValid;                        
        }

        public LaserPointer( Serial serial ) : base( serial )
        {
        }

        public override void Serialize( GenericWriter writer )
        {
            base.Serialize( writer );
            
            writer.Write( (int) 0 ); // version
        }

        public override void Deserialize( GenericReader reader )
        {
            base.Deserialize( reader );
            
            int version = reader.ReadInt();
        }
        

        public override void OnDoubleClick(Mobile from)
        {
            // Ground targets are allowed, so points on land also reach Point_OnTarget as IPoint3D.
            from.BeginTarget(-1, true, new TargetStateCallback(Point_OnTarget), 0);
        }

        private void Point_OnTarget(Mobile from, object targeted, object state)
        {
            // Anything without 3D coordinates is ignored silently.
            IPoint3D p = targeted as IPoint3D;      

            if (p != null)
            {
                               
                      
                if(targeted is Item)
                {
                    Item i = targeted as Item;

                    if(!i.Deleted)
                    {
                        i.PublicOverheadMessage(0,0,from.Name+" zeigt auf"+i.Name+" bei X="+p.X+" Y="+p.Y+" Z="+p.Z);            
                        this.OldHue = i.Hue;
                        // Hue 38 becomes 55 and every other hue becomes 38, so the change shows
                        // even on an item that already has hue 38.
                        if (i.Hue == 38)
                        {
                            i.Hue = 55;
                        }
                        else
                        {
                            i.Hue = 38;
                        }
                        
                        // The hue saved before the change goes to the timer, which writes it back
                        // after two seconds.
                        m_LeuchtTimer = new LeuchtTimer(i, OldHue, true);
                        m_LeuchtTimer.Start();
                        
                    }

                }
                else
                {
                     if(targeted is Mobile)
                     {
                        from.SendMessage("Depp!!! Du sollst doch deine Kollegen und die NPC's nicht immer blenden!!! gez. Borin!");
                        return;
                     }

                     // A new marker static with hue 38 is placed on the pointer's map; the timer
                     // deletes it.
                     LightPoint = new Static(7888);
                     LightPoint.Hue = 38;
                     
                     Point3D point = new Point3D(p.X, p.Y, p.Z);
                     LightPoint.MoveToWorld(point, this.Map);
                     LightPoint.PublicOverheadMessage(0, 0, "X="+p.X+" Y="+p.Y+" Z="+p.Z);

                     m_LeuchtTimer = new LeuchtTimer(LightPoint, this.OldHue, false);
                     m_LeuchtTimer.Start();
                }
            }
       }
       
    
        private class LeuchtTimer : Timer
        {
            private Item m_item;
            private int m_OldHue;
            private bool m_WereItem;

            public LeuchtTimer(Item pointed, int hued, bool WereItem) : base(TimeSpan.FromSeconds(2))
            {
                m_item = pointed;
                m_OldHue = hued;
                m_WereItem = WereItem;
            }

            /// <summary>
            /// Runs once, since the timer has only a delay; a deleted target is left alone.
            /// </summary>
            protected override void OnTick()
            { 
                if(m_WereItem)
                {
                    if(!m_item.Deleted)
                       m_item.Hue = m_OldHue;
                }
                else
                {
                    if(!m_item.Deleted)
                       m_item.Delete();
                }
            }
        }
    }
}

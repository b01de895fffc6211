/*
 * A colored, weightless item that ItemPlaceThread scatters in the dreamworld. It deletes itself
 * when dropped on the ground, when dropped into any container other than one the dropping mobile
 * holds directly, and when loaded from a save.
 */
using Server;
using Server.Items;
using Server.ME.Engines.Death;

namespace Server.ME.Items.Death
{
    public class DeathItem : Item
    {
        [Constructable]
        public DeathItem(int colorIndex)
            : base(15766)
        {
            Hue = Config.DeathItemColors[colorIndex];
            Volume = 0;
            Weight = 0;
        }

        public override bool OnDroppedToWorld(Mobile from, Point3D p)
        {
            if (base.OnDroppedToWorld(from, p))
            {
                Delete();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The item is kept only when the target's parent is the dropper, as with their backpack; a
        /// bag nested inside that pack deletes it and returns false.
        /// </summary>
        public override bool OnDroppedInto(Mobile from, Container target, Point3D p)
        {
            if (base.OnDroppedInto(from, target, p))
            {
                if (target.Parent == from)
                {
                    return true;
                }
                Delete();
            }
            return false;
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
            // Deleted right after loading, so none survive a restart; ItemPlaceThread places new
            // ones.
            Delete();
        }

        public DeathItem(Serial s)
            : base(s)
        { }
    }
}

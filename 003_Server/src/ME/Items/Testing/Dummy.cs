/*
 * Defines two minimal item types. DummyContainer is a manufacture container with graphic 0xFAF and
 * ManufactureID 50001 that adds nothing to its base's saving or loading. SchneiderEndprodukt is a
 * plain item whose constructor has the same string, int and float array shape as Instruction's
 * gump-data constructor, and it only writes a console line. Both pass serialization straight to
 * their base.
 */
using System;
using Server;
using Server.Items;
using Server.Mobiles;
using Server.ME.Items.Manufacture;
using Server.ME.Engines.Manufacture;
using Server.Targeting;
using Server.ME.Gumps;
using Server.Gumps;
namespace Server.ME.Items.Testing
{
    public class DummyContainer : BaseManufactureContainer
    {
        [Constructable]
        public DummyContainer()
            :base(0xFAF)
        {
            // Sets the manufacture ID on top of everything BaseManufactureContainer's constructor
            // set up.
            ManufactureID = 50001;
            Name = "DummyContainer";
        }
        public DummyContainer(Serial s)
            : base(s)
        {
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
        }
    }

    public class SchneiderEndprodukt : Item
    {
        [Constructable]
        public SchneiderEndprodukt(string[] strings, int[] ints, float[] floats)
            : base(0x443)
        {
            System.Console.WriteLine("schneiderendprodukt - constructor");
        }

        public SchneiderEndprodukt(Serial s)
            : base(s)
        {
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);
        }
    }
}

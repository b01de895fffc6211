/*
 * A container that only takes Nahrung. Both drop paths check the type before calling the base
 * container, so other items are refused and the base method is not called. It keeps no extra saved
 * state beyond a version number.
 */
using Server;
using Server.Items;

namespace Server.ME.Items
{
	public class Teller : Server.Items.BaseContainer
	{
		private Rectangle2D m_GumpBounds;
		public override Rectangle2D Bounds
		{
			// Bounds returns the stored rectangle, not one taken from the base container.
			get{ return m_GumpBounds; }
		}

		/// <summary>
		/// Made by the item factory, which gives it its graphic.
		/// </summary>
		public Teller( string[] strings, int[] ints, float[] floats ) : base( -1 )
		{
		}

		public Teller( Serial s ) : base( s )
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

		public override bool OnDragDrop( Mobile from, Item dropped )
		{
			// The type check comes first, so the base drop runs only for Nahrung.
			return( ( dropped is Server.ME.Items.Nahrung ) && base.OnDragDrop( from, dropped ) );
		}

		public override bool OnDragDropInto( Mobile from, Item item, Point3D p )
		{
			// Dropping at a point inside the container uses the same Nahrung-only rule.
			return( ( item is Server.ME.Items.Nahrung ) && base.OnDragDropInto( from, item, p ) );
		}
	}
}

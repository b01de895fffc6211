/*
 * Colour-switching floor tiles and a staff tool that manages them. A ToggleSelfTile swaps between
 * its own hue and ToggledHue when a player steps on it or a GameMaster double-clicks it. A
 * ToggleNeighborTile does the same and also toggles the tiles around it, using a list built by
 * CacheNeighbors. ToggleTileLinker opens ToggleTileLinkerGump, whose buttons start a bounding-box
 * pick; the chosen per-tile delegate rides along as callback state and is applied to each tile in
 * the picked area.
 */
using System;
using Server;
using Server.Targeting;
using Server.Multis;
using Server.Items;
using Server.ME.Gumps;


namespace Server.ME.Items
{

	public class ToggleSelfTile : Item
	{
		private bool active;
		/// <summary>
		/// Hue saved each time the tile turns active and put back when it turns off.
		/// </summary>
		private int m_origHue;
		private int m_newHue = 33;

		[ Constructable ]
		public ToggleSelfTile() : base( 0x181E )
		{
			Movable = false;
		}

		public ToggleSelfTile( Serial serial ) : base( serial )
		{
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 1 ); // version
			writer.Write( active );
			writer.Write( m_origHue );
			writer.Write( m_newHue );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();
			// Version 0 saved no state, so such tiles load inactive with the default ToggledHue of
			// 33.
			if( version > 0 )
			{
				active = reader.ReadBool();
                m_origHue = reader.ReadInt();
				m_newHue = reader.ReadInt();
			}
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.GameMaster )]
		public int ToggledHue
		{
			get{ return m_newHue; }
			set
			{
				m_newHue = value;
				// Changing the hue while active shows it at once; the saved original hue is
				// untouched.
				if(this.active) this.Hue = value;
			}
		}

		public override void OnDoubleClick( Mobile from )
		{
            if( from.AccessLevel >= AccessLevel.GameMaster )
				this.ToggleOwn();
			else
				base.OnDoubleClick( from );
		}

		public override bool OnMoveOver( Mobile m )
		{
			// Passes the base result through unchanged; only player steps toggle the tile.
			if( base.OnMoveOver( m ) )
			{
				if(m.Player)
					this.ToggleOwn();
				return true;
			}
			else
			{
				return false;
			}
		}

		public void ToggleOwn()
		{
			this.active = !this.active;

			if(this.active)
			{
				// Example: hue 0 with ToggledHue 33 turns to 33, and the next toggle restores 0.
				this.m_origHue = this.Hue;
				this.Hue = this.m_newHue;
			}
			else
			{
				this.Hue = this.m_origHue;
			}
		}

		public void ResetToggle()
		{
			// Only active tiles are toggled, so a reset leaves inactive ones as they are.
			if( this.active )
				this.ToggleOwn();
		}
	}

	public class ToggleNeighborTile : ToggleSelfTile
	{
		private System.Collections.ArrayList m_neighbors;
		/// <summary>
		/// False until CacheNeighbors runs; the list is not saved, so after loading it is rebuilt
		/// on first use.
		/// </summary>
		private bool m_cached = false;

		private bool m_randomNeighbors = false;
		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.GameMaster )]
		public bool RandomNeighbors
		{
			get{ return m_randomNeighbors; }
			set{ m_randomNeighbors = value; }
		}

		[ Constructable ]
		public ToggleNeighborTile() : base(){}

		public ToggleNeighborTile( Serial serial ) : base( serial )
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

		public override bool OnMoveOver( Mobile m )
		{
			// Through the base, a player step toggles this tile itself first and then its
			// neighbours.
			if( base.OnMoveOver( m ) )
			{
				if(m.Player)
				{
					this.ToggleNeighbors();
					return true;
				}
				else
				{
				return true;
				}
			}
			else
			{
				return false;
			}
		}

		public void CacheNeighbors()
		{
			// Range 1 covers the eight surrounding tiles plus this one's own spot, and the list
			// holds only tiles present at call time.
			IPooledEnumerable eable = GetItemsInRange(1);
			m_neighbors = new System.Collections.ArrayList();
			foreach( Item i in eable )
			{
				if( (i is ToggleSelfTile) && (i != this) )
				{
					m_neighbors.Add( (ToggleSelfTile)i );
				}
			}
			m_cached = true;
		}

		public void ToggleNeighbors()
		{
			if( !m_cached )
				CacheNeighbors();

            System.Random r = new System.Random();

			foreach( ToggleSelfTile t in m_neighbors )
			{
				if( t != null )
				{
					// With RandomNeighbors on, each neighbour toggles independently with about
					// even odds.
					if( !m_randomNeighbors || (r.NextDouble() > 0.5) )
					{
						t.ToggleOwn();
					}
				}
			}
		}
		/// <summary>
		/// If another ToggleNeighborTile already sits on this spot, this one deletes itself instead
		/// of finishing the map change.
		/// </summary>
		public override void OnMapChange()
		{
			IPooledEnumerable eable = GetItemsInRange(0);
			foreach ( Item i in eable )
			{
				if( (i is ToggleNeighborTile) && (i != this) )
				{
					this.Delete();
					return;
				}
			}

			base.OnMapChange ();
		}
	}

	public class ToggleTileLinker : Item
	{
		/// <summary>
		/// Signature of the per-tile actions handed to the bounding-box picker as callback state.
		/// </summary>
		private delegate void AreaCallbackDelegate( ToggleSelfTile tile );

		[ Constructable ]
		public ToggleTileLinker() : base( 0xDF2 )
		{
			Name = "Linker für Farbwechsel-Platten";
		}

		public ToggleTileLinker( Serial serial ) : base( serial )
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

		public override void OnDoubleClick( Mobile from )
		{
			// Double-clicks from non-staff are silently ignored.
			if( from.AccessLevel < AccessLevel.GameMaster )
				return;

			from.SendGump( new ToggleTileLinkerGump(this, from) );
		}

		public void ResetAreaSelect( Mobile from )
		{
			from.SendMessage( "Bitte den Bereich mit den zu zurückzusetzenden Platten wählen." );
			BoundingBoxPicker.Begin( from, new BoundingBoxCallback( SelectBox_Callback ), new AreaCallbackDelegate( ResetAreaCallback ) );
		}

		public void LinkAreaSelect( Mobile from )
		{
			from.SendMessage( "Bitte den Bereich mit den zu verknüpfenden Platten wählen." );
			BoundingBoxPicker.Begin( from, new BoundingBoxCallback( SelectBox_Callback ), new AreaCallbackDelegate( CacheAreaCallback ) );
		}

		public void ToggleAreaSelect( Mobile from )
		{
			from.SendMessage( "Bitte den Bereich mit den umzuschaltenden Platten wählen." );
			BoundingBoxPicker.Begin( from, new BoundingBoxCallback( SelectBox_Callback ), new AreaCallbackDelegate( ToggleAreaCallback ) );
		}

		private static void CacheAreaCallback( ToggleSelfTile tile )
		{
			if( tile is ToggleNeighborTile )
				((ToggleNeighborTile)tile).CacheNeighbors();
		}

		private static void ResetAreaCallback( ToggleSelfTile tile )
		{
			tile.ResetToggle();
		}

		private static void ToggleAreaCallback( ToggleSelfTile tile )
		{
			tile.ToggleOwn();
		}

		private static void SelectBox_Callback( Mobile from, Map map, Point3D start, Point3D end, object callbackState )
		{
			// Ignores state that is not one of this class's per-tile actions.
			if( callbackState == null || !(callbackState is AreaCallbackDelegate) )
				return;

			AreaCallbackDelegate callback = (AreaCallbackDelegate)callbackState;
			// Start and end are inclusive corners, hence the +1: with start at the lower corner,
			// (10,10) and (12,11) give a 3 by 2 area.
			Rectangle2D bounds = new Rectangle2D( start.X, start.Y, end.X-start.X+1, end.Y-start.Y+1 );
			IPooledEnumerable bInBoundsIP = map.GetItemsInBounds( bounds );
			foreach( Item i in bInBoundsIP )
			{
				if( i is ToggleSelfTile )
					callback( (ToggleSelfTile)i );
			}
		}
	}
}

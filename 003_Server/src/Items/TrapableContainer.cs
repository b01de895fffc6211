/*
 * A container with a single-use trap. Open calls ExecuteTrap first and shows the contents only
 * when no trap is set. A set trap plays the effects for its TrapType, resets itself to None and
 * returns true, so the opener has to open the container again to see inside. TrapPower is used
 * only as the damage of MagicTrap. Both values are saved after the BaseContainer data.
 */
using Server; 

namespace Server.Items
{ 		
	#region TrapableContainer
	public abstract class TrapableContainer : BaseContainer
	{ 
		/// <summary>
		/// Set to None once the trap fires.
		/// </summary>
		private TrapType m_TrapType;
		/// <summary>
		/// Used only as the hit points a MagicTrap deals.
		/// </summary>
		private int m_TrapPower;
		
		#region Properties
		[PropertyAccessFlag((AccessFlag.Internal | AccessFlag.AccessibleForTechAdmin))]
		public TrapType TrapType
		{
			get{ return m_TrapType; }
			set{ m_TrapType = value; }
		}

		[PropertyAccessFlag((AccessFlag.Internal | AccessFlag.AccessibleForTechAdmin))]
		public int TrapPower
		{
			get{ return m_TrapPower; }
			set{ m_TrapPower = value; }
		}
		#endregion Properties
		
		#region Constructors
		public TrapableContainer( int itemID ) : base( itemID, false )
		{ 
		} 

		public TrapableContainer( int itemID, double availableVolume ) : base( itemID, false, availableVolume )
		{ 
		} 

		public TrapableContainer( int itemID, bool hard ) : base( itemID, hard )
		{ 
		} 

		public TrapableContainer( int itemID, bool hard, double availableVolume ) : base( itemID, hard, availableVolume )
		{ 
		} 

		public TrapableContainer( Serial serial ) : base( serial )
		{ 
		} 
		#endregion Constructors
		
		#region Functionalities
		public virtual bool ExecuteTrap( Mobile from )
		{
			if ( m_TrapType != TrapType.None )
			{
				switch ( m_TrapType )
				{
					case TrapType.ExplosionTrap:
						from.SendLocalizedMessage( 502999 ); // You set off an explosion trap!
						// This case only sends messages and effects; no damage is dealt here.
						if ( from.InRange( GetWorldLocation(), 2 ) )
							from.SendLocalizedMessage( 503000 ); // You are caught in the explosion!
						Point3D m_Location = GetWorldLocation();
						Effects.PlaySound( m_Location, this.Map, 0x307 );
			            // The effect is drawn one tile east and one tile south of the container,
			            // 11 units lower.
			            Effects.SendLocationEffect( new Point3D( m_Location.X + 1, m_Location.Y + 1, m_Location.Z - 11 ), this.Map, 0x36BD, 15 );
						break;

					case TrapType.MagicTrap:
						// Damage reaches only an opener within 1 tile of the container. Players
						// further away see the effects but take no harm.
						if ( from.InRange( GetWorldLocation(), 1 ) )
							from.Damage( m_TrapPower ); // Just enough to get their attention.
						Point3D a_Location = GetWorldLocation();
						Effects.PlaySound( a_Location, this.Map, 0x307 );
			            Effects.SendLocationEffect( new Point3D( a_Location.X - 1, a_Location.Y, a_Location.Z ), this.Map, 0x36BD, 15 );
			            Effects.SendLocationEffect( new Point3D( a_Location.X + 1, a_Location.Y, a_Location.Z ), this.Map, 0x36BD, 15 );
			            Effects.SendLocationEffect( new Point3D( a_Location.X, a_Location.Y - 1, a_Location.Z ), this.Map, 0x36BD, 15 );
			            Effects.SendLocationEffect( new Point3D( a_Location.X, a_Location.Y + 1, a_Location.Z ), this.Map, 0x36BD, 15 );
			            Effects.SendLocationEffect( new Point3D( a_Location.X + 1, a_Location.Y + 1, a_Location.Z + 11 ), this.Map, 0x36BD, 15 );
						break;

					case TrapType.DartTrap:
						// The dart graphic travels from the container to the opener. The sound
						// plays at the opener's location, and no damage is dealt.
						Effects.SendMovingEffect( this, from, 0x1BFE, 7, 0, false, false );
						Effects.PlaySound( from.Location, from.Map, 0x224 );
					break;

					case TrapType.PoisonTrap:
						Point3D pois_Location = GetWorldLocation();
						Effects.PlaySound( pois_Location, this.Map, 0x1DF );
			            // The poison effect is shown next to the opener, not at the container.
			            Effects.SendLocationEffect( new Point3D(from.Location.X+1,from.Location.Y+1,from.Location.Z+15), from.Map, 0x11A6, 48 );
						break;
				}

				// Clearing the type makes every trap fire only once.
				m_TrapType = TrapType.None;
				return true;
			}
			return false;
		}

		public override void Open( Mobile from )
		{
		    // On the opening that sets off the trap, the contents are not displayed.
		    if(!ExecuteTrap(from))
				base.Open(from);
		}
		#endregion Functionalities

		#region Serialisierung
		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			writer.Write( (int) 1 ); // version
			writer.Write((int)m_TrapPower);
			writer.Write((int)m_TrapType);
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();

			switch ( version )
			{
				// Version 0 saves hold no power value, so TrapPower keeps its default of 0 and
				// only the type is read.
				case 0:
				break;
					
				case 1:
				m_TrapPower = reader.ReadInt();
				break;

				default:
				// For an unknown version, neither the trap power nor the trap type is read.
				return;
			}

			// The type is read after the power, matching the order Serialize writes them.
			m_TrapType = (TrapType)reader.ReadInt();
		}
		#endregion Serialisierung
	}
	#endregion TrapableContainer
}

/*
 * A light source that can be lit, put out, burnt down and refilled. The Burning setter drives the
 * state: lighting swaps to the lit graphic and starts a BurnoutTimer for the remaining Duration,
 * and putting the light out stores the time left. When the timer fires it sets BurntOut, which
 * puts the light out for good. After a double-click the player picks a tool or a filler through
 * InternalTarget, which routes to Ignite or Refill by the targeted item's manufacture ID. A zero
 * Duration with BurntOut false means the light burns with no timer.
 */
using System;
using Server;
using Server.Items;
using Server.Targeting;
using Server.Gumps;
using Server.Network;
using Server.ME;
using Server.ME.Mobiles;

namespace Server.ME.Items
{
	public class Lichtquelle: Item
	{

		/// <summary>
		/// Exists only while a timed light burns, and is replaced each time the light is lit.
		/// </summary>
		private BurnoutTimer m_Timer;
		
		private bool m_BurntOut;
		
		/// <summary>
		/// While the light is unlit this is the remaining burn time; while it burns it is the span
		/// the current timer started with, and m_End gives the actual time left.
		/// </summary>
		private TimeSpan m_Duration;
		
		/// <summary>
		/// When the running timer will burn the light out; it only has meaning while a timed light
		/// burns.
		/// </summary>
		private DateTime m_End;
		
		private bool m_Burning;
		
		/// <summary>
		/// The constructor does not set m_UnlitItemID; it is copied from the current graphic each
		/// time the light is lit.
		/// </summary>
		private int m_LitItemID;
		private int m_UnlitItemID;
		private int m_BurntOutItemID;
		
		private int m_LitSound;
		private int m_UnlitSound;
		private int m_BurntOutSound;
        
        /// <summary>
        /// When false, putting the light out marks it burnt out, so the light can be lit only once.
        /// </summary>
        private bool m_ReFlammable;
        
        private bool m_UsableForPlayer;

        /// <summary>
        /// Full burn time in minutes, used both for a new light and as the target amount of a
        /// refill.
        /// </summary>
        private int m_FreshDuration;
        private int m_IgniteToolType;
        
        private int m_RefillManufactureID;

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int LitItemID{ get{ return m_LitItemID; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int UnlitItemID{ get{ return m_UnlitItemID; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int BurntOutItemID{ get{ return m_BurntOutItemID; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int LitSound{ get{ return m_LitSound; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int UnlitSound{ get{ return m_UnlitSound; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int BurntOutSound{ get{ return m_BurntOutSound; } }
        
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool Burning
		{
			get
			{ 
				return m_Burning; 
			}
			set
			{
				// Assigning the current value again does nothing, so no sound plays and no timer
				// restarts.
				if ( m_Burning != value )
				{
					if ( value )
					{
						// A burnt-out light quietly stays dark when set to true.
						if ( !m_BurntOut )
						{
							m_Burning = true;
							PlayLitSound();
							// The current graphic is stored as the unlit one before the switch, so
							// putting the light out restores whatever graphic it had before.
							m_UnlitItemID = ItemID;
							ItemID = LitItemID;
							// Restarts the countdown from what is left of m_Duration; a zero
							// duration starts no timer.
							DoTimer( m_Duration );
						}
					}
					else
					{
						m_Burning = false;
						// This is marked before the sound and graphic are chosen, so a single-use
						// light plays the burnt-out sound and shows the burnt-out graphic.
						if(!m_ReFlammable)
						    m_BurntOut = true;
						PlayUnlitSound();
						// If no burnt-out graphic is configured, a burnt-out light falls back to
						// the unlit graphic.
						if(m_BurntOut && BurntOutItemID!=0)
						    ItemID = BurntOutItemID;
						else
						    ItemID = UnlitItemID;
                        // Example: a 60-minute light put out after burning for 20 minutes keeps 40
                        // minutes; a burnt-out light keeps zero, and a zero-duration light stays
                        // unlimited.
                        if (m_BurntOut)
                        {
                            m_Duration = TimeSpan.Zero;
                        }
                        else if (m_Duration != TimeSpan.Zero)
                            m_Duration = m_End - DateTime.Now;
						if ( m_Timer != null )
							m_Timer.Stop();
					}
				}
			}
		}

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool BurntOut
		{
			get
			{ 
				return m_BurntOut; 
			}
			set
			{
				// The flag is assigned before the light is put out, so the Burning setter sees it
				// as burnt out and picks the burnt-out sound and graphic and clears the duration.
				// Setting false only clears the flag and does not relight.
				m_BurntOut = value; 
				if ( m_BurntOut )
				{
					if ( m_Burning )
						Burning = false;
				}
			}
		}
		
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public TimeSpan Duration
		{
			get
			{
                // While a timed light burns, this reports the time left until m_End instead of the
                // stored span.
                if (m_Duration != TimeSpan.Zero && m_Burning)
					return m_End - DateTime.Now;
				else
					return m_Duration;
			}
			set
			{ 
				// Only the field changes; a running timer keeps its old end time.
				m_Duration = value; 
			}
		}
		
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
		public bool ReFlammable{ get{ return m_ReFlammable; } }
		
        [PropertyAccessFlag(AccessFlag.AccessibleForCounsiII)]
		public bool UsableForPlayer{ get{ return m_UsableForPlayer; } set { m_UsableForPlayer = value; } }

        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int FreshDuration { get { return m_FreshDuration; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int RefillManufactureID { get { return m_RefillManufactureID; } }
        [PropertyAccessFlag(AccessFlag.AccessibleForTechAdmin)]
        public int IgniteToolType { get { return m_IgniteToolType; } }
		
		/// <summary>
		/// ints[0] is the lit graphic and [1] the burnt-out graphic; [2] to [4] are the lit, unlit
		/// and burnt-out sounds; [5] is the full duration in minutes, [6] the ignition tool type,
		/// [7] the refill manufacture ID and [8] the layer; [9] and [10] are the reflammable and
		/// player-usable flags, where 1 means true. strings[0] names a LightType and is matched
		/// without regard to case.
		/// </summary>
		public Lichtquelle(string[] strings, int[] ints, float[] floats): base()
        {
		    m_Burning = false;
		    m_BurntOut = false;
		    m_LitItemID = ints[0];
		    m_BurntOutItemID = ints[1];
		    m_LitSound = ints[2];
		    m_UnlitSound = ints[3];
		    m_BurntOutSound = ints[4];
		    m_FreshDuration = ints[5];
		    // A FreshDuration of 0 gives a zero Duration, which makes the light unlimited.
		    m_Duration = TimeSpan.FromMinutes(FreshDuration);
            m_IgniteToolType = ints[6];
		    m_RefillManufactureID = ints[7];
		    Layer = (Layer)(byte)ints[8];
		    m_ReFlammable = ints[9]==1;
		    m_UsableForPlayer = ints[10]==1;
		    try{
                Light = (LightType)Enum.Parse(typeof(LightType), strings[0], true);
            }catch{
                // A name that does not parse is logged and replaced by Circle150.
                Logging.ErrorLog.Log(Logging.LoggingService.server, Logging.ErrorLogType.Error, $"Unparsbarer Licht-String {strings[0]}");
		        Light = LightType.Circle150;
            }
		}
		
		public virtual void PlayLitSound()
		{
		    // A sound ID of 0 means no sound.
		    if(m_LitSound!=0)
		    {
		        Point3D loc = GetWorldLocation();
		        Effects.PlaySound(loc, this.Map, m_LitSound);
		    }
		}

		public virtual void PlayUnlitSound()
		{
		    // When the light is burnt out and has a burnt-out sound, that sound replaces the unlit
		    // one. Example: with unlit sound 0 and a non-zero burnt-out sound, a burnt-out light
		    // plays the burnt-out sound, while a light that is only put out plays nothing.
		    if(m_UnlitSound!=0 || (m_BurntOut && m_BurntOutSound!=0))
		    {
		        int sound = m_UnlitSound;
		        if(m_BurntOut && m_BurntOutSound!=0)
		            sound = m_BurntOutSound;
		        Point3D loc = GetWorldLocation();
		        Effects.PlaySound(loc, this.Map, sound);
		    }
		}
		
        public void Refill(Mobile from, Item filler)
		{
            // Staff may refill from anywhere; players need UsableForPlayer, and both the light and
            // the filler must be carried or within 3 tiles.
            if ((from.AccessLevel > AccessLevel.Player) || ((UsableForPlayer) && ((RootParent == from || from.InRange(GetWorldLocation(), 3)) && (filler.RootParent == from || from.InRange(filler.GetWorldLocation(), 3)))))
            {
                // The checks run in this order, and the first one that matches ends the call
                // without consuming the filler.
                if (((!UsableForPlayer) && (from.AccessLevel == AccessLevel.Player)) || (!ReFlammable))
                {
                    from.SendMessage("Diese Lichtquelle ist nicht wiederbefüllbar");
                    return;
                }
                if (Burning)
                {
                    from.SendMessage("Ihr könnt die Lichtquelle nicht wiederbefüllen solange sie brennt");
                    return;
                }
                // A light that is not burnt out but has a zero duration is unlimited and needs no
                // refill.
                if ((!m_BurntOut) && (m_Duration == TimeSpan.Zero))
                {
                    from.SendMessage("Diese Lichtquelle muss nicht wiederbefüllt werden");
                    return;
                }
                // Example: with FreshDuration 60, a light with 60 or more minutes left is refused,
                // and one with 40 minutes left is refilled.
                if (m_Duration.TotalMinutes >= m_FreshDuration)
                {
                    from.SendMessage("Diese Lichtquelle ist bereits vollständig gefüllt");
                    return;
                }
                // The filler is used only after every check has passed; the light is reset to its
                // full duration and the unlit graphic, but it is not lit.
                filler.Consume();
                Duration = TimeSpan.FromMinutes(m_FreshDuration);
                m_BurntOut = false;
                ItemID = UnlitItemID;
                from.SendMessage("Ihr habt die Lichtquelle wieder befüllt");
            }
            else
            {
                from.SendMessage("Das ist zu weit entfernt");
                return;
            }
        }

        public void Ignite(Mobile from, Item tool)
        {
            // Checks run in order: burnt out, already burning, not usable by players, then range;
            // staff skip the last two.
            if (m_BurntOut)
            {
                from.SendMessage("Diese Lichtquelle ist bereits verbraucht");
            }
            else if (m_Burning)
            {
                from.SendMessage("Diese Lichtquelle brennt bereits");
            }
            else if ((!m_UsableForPlayer) && (from.AccessLevel == AccessLevel.Player))
            {
                from.SendMessage("Ihr könnt diese Lichtquelle nicht anzünden");
            }
            else if (((from.AccessLevel == AccessLevel.Player) && (!from.InRange(GetWorldLocation(), 3))))
            {
                from.SendMessage("Ihr seid zu weit entfernt");
            }
            else
            {
                Burning = true;
                // A light that has a wear layer is equipped on the person who lit it.
                if(Layer!=Layer.Invalid)
                    from.EquipItem(this);
            }
        }

		public override void OnDoubleClick( Mobile from )
		{
            // Staff act from any distance; players need UsableForPlayer and the light in hand or
            // within 3 tiles. A burning light is simply put out.
            if ((from.AccessLevel > AccessLevel.Player) || ((UsableForPlayer) && ((RootParent == from) || (from.InRange(GetWorldLocation(), 3)))))
            {
                if (Burning)
                {
                    Burning = false;
                    return;
                }

                // Ignitable needs a light that is not burnt out. Fillable needs a refill ID, a
                // reflammable light, and either a burnt-out light or a timed duration. Example: an
                // unlimited light with no refill ID is only ignitable, and a burnt-out refillable
                // light is only fillable.
                bool Ignitable = (!m_BurntOut) && (m_Duration >= TimeSpan.Zero);
                bool Fillable = m_RefillManufactureID != 0 && m_ReFlammable && (m_BurntOut || m_Duration != TimeSpan.Zero);

                if (Ignitable)
                {
                    if (Fillable)
                        from.SendMessage("Womit wollt ihr diese Lichtquelle entzünden oder auffüllen?");
                    else
                        from.SendMessage("Womit wollt ihr diese Lichtquelle entzünden?");
                    from.Target = new InternalTarget(this);
                }
                else
                {
                    if (Fillable)
                    {
                        from.SendMessage("Womit wollt ihr diese Lichtquelle auffüllen?");
                        from.Target = new InternalTarget(this);
                    }
                    else
                        from.SendMessage("Ihr könnt diese Lichtquelle nicht mehr benutzen");
                }
            }
		}

        public override void OnAdded(object parent)
        {
            // A burning light placed into a container is put out first.
            if (Burning && parent is Server.Items.Container)
                Burning = false;
            base.OnAdded(parent);
        }

		private class InternalTarget : Target
        {
			private Lichtquelle m_Light;

			/// <summary>
			/// Targets must be within 3 tiles.
			/// </summary>
			public InternalTarget(Lichtquelle light):base(3, false)
			{
				m_Light = light;
			}

			protected override void OnTarget(Mobile from, object targeted)
			{
				if(!(targeted is Item))
				{
					from.SendMessage("Das könnt ihr so nicht benutzen");
				}
				else
				{
					Item item = targeted as Item;
					// The refill item is recognised by its manufacture ID, and this test runs
					// before any tool lookup.
					if(item.ManufactureID == m_Light.RefillManufactureID)
					{
					    m_Light.Refill(from, item);
					}
					else
					{
					    string sqlString = "SELECT typ FROM werkzeuge where wer_herstellungsid={0}";
					    // Looks up the tool types stored for the targeted item's manufacture ID;
					    // any row that matches IgniteToolType lights the light.
					    object[][] result = Database.Database.ExecuteQuery(sqlString, item.ManufactureID);
					    if(!Database.Database.IsEmptyResult(result))
					    {
					        for(int i = 0;i<result.Length;i++)
					        {
					            // The cast unboxes the value, so the typ column must come back as
					            // a ushort.
					            if(((ushort)result[i][0]) == m_Light.IgniteToolType)
					            {
					                m_Light.Ignite(from, item);
					                return;
					            }
					        }
					    }
						from.SendMessage("Das könnt ihr so nicht benutzen");
					}
				}
			}
		}

		private void DoTimer(TimeSpan delay )
		{
			// The delay is stored even when it is zero, so DoTimer(TimeSpan.Zero) leaves an
			// unlimited light with no timer.
			m_Duration = delay;

			// Stops any earlier timer so that only one countdown runs.
			if ( m_Timer != null )
				m_Timer.Stop();

			if ( delay == TimeSpan.Zero )
				return;

			m_End = DateTime.Now + delay;

			m_Timer = new BurnoutTimer( this, delay );
			m_Timer.Start();
		}

		public Lichtquelle( Serial serial ) : base( serial )
		{
		}

		private class BurnoutTimer : Timer
		{
			private Lichtquelle m_Light;

			/// <summary>
			/// A one-shot timer that fires once after the given duration.
			/// </summary>
			public BurnoutTimer( Lichtquelle light, TimeSpan duration ) : base( duration )
			{
				m_Light = light;
                Priority = TimerPriority.FiveSeconds;
			}

			protected override void OnTick()
			{
				// Setting BurntOut puts the light out through the Burning setter, even when the
				// light is reflammable.
				if ( m_Light != null && !m_Light.Deleted )
					m_Light.BurntOut = true;
			}
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );
			int version = reader.ReadInt();
			switch(version)
			{
				case 1:
				{
					// the duration tells whether a burning light wrote its end time
					m_Duration = reader.ReadTimeSpan();
					// Version 1 carries the version-0 fields after the duration, so reading
					// continues there.
					goto case 0;
				}
				case 0:
				{
				    m_BurntOut = reader.ReadBool();
				    m_Burning = reader.ReadBool();
				    m_BurntOutItemID = reader.ReadInt();
				    m_BurntOutSound = reader.ReadInt();
				    m_LitItemID = reader.ReadInt();
				    m_LitSound = reader.ReadInt();
				    m_ReFlammable = reader.ReadBool();
				    m_UnlitItemID = reader.ReadInt();
				    m_UnlitSound = reader.ReadInt();
				    m_UsableForPlayer = reader.ReadBool();
					// A burning timed light stored its end time instead of a duration, and the
					// timer restarts with the time left until then. Example: an end time 15
					// minutes after the load gives a 15-minute timer.
					if ( m_Burning )
					{
						if ( m_Duration != TimeSpan.Zero )
                            DoTimer( reader.ReadDeltaTime() - DateTime.Now );
					}
					else
						m_Duration = reader.ReadTimeSpan();
					m_FreshDuration = reader.ReadInt();
			        m_IgniteToolType = reader.ReadInt();
                    m_RefillManufactureID = reader.ReadInt();
					break;
				}
			}
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );
			// The leading duration is the version-1 field that Deserialize reads first.
			writer.Write( (int) 1 );
			// Version 1
			writer.Write( m_Duration );
			// Version 0
			writer.Write( m_BurntOut );
			writer.Write( m_Burning );
			writer.Write( m_BurntOutItemID);
			writer.Write( m_BurntOutSound );
			writer.Write( m_LitItemID);
			writer.Write( m_LitSound );
			writer.Write( m_ReFlammable);
			writer.Write( m_UnlitItemID);
			writer.Write( m_UnlitSound );
			writer.Write( m_UsableForPlayer);
			// This must mirror Deserialize: a burning timed light writes its end time, a burning
			// unlimited light writes nothing, and an unlit light writes its remaining duration.
			if ( m_Burning )
			{
				if ( m_Duration != TimeSpan.Zero )
                    writer.WriteDeltaTime( m_End );
			}
			else
				writer.Write( m_Duration );
			writer.Write( m_FreshDuration );
			writer.Write( m_IgniteToolType );
			writer.Write( m_RefillManufactureID );
		}

        public override string GetAdditionalIDInformation()
        {
            // Appends the burnt-out, relightable and refillable flags as German yes/no lines;
            // refillable means the refill manufacture ID is not zero.
            return $"{base.GetAdditionalIDInformation()}<br>Ausgebrannt: {Utility.GetGermanBoolString(m_BurntOut)}<br>Wiederentzündbar: {Utility.GetGermanBoolString(m_ReFlammable)}<br>Nachfüllbar: {Utility.GetGermanBoolString(m_RefillManufactureID != 0)}";
        }

        public override bool StackWith(Mobile from, Item dropped, bool playSound)
        {
            if (dropped is Lichtquelle)
            {
                Lichtquelle light = (Lichtquelle)dropped;
                // Two lights merge only when their burn state, remaining duration and
                // configuration all match; any difference refuses the stack before the base rules
                // are consulted.
                if (light.m_Burning != m_Burning || light.m_BurntOut != m_BurntOut || light.m_Duration != m_Duration || light.m_FreshDuration != m_FreshDuration || light.m_IgniteToolType != m_IgniteToolType || light.m_RefillManufactureID != m_RefillManufactureID || light.m_ReFlammable != m_ReFlammable || light.m_UsableForPlayer != m_UsableForPlayer)
                {
                    return false;
                }
            }
            return base.StackWith(from, dropped, playSound);
        }
	}
}

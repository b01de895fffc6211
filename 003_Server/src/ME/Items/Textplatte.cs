/*
 * Hidden plate that shows a configurable text when a mobile steps on it, with a percentage chance.
 * If Oeffentlich is set, the text goes to each mobile within Reichweite tiles of the one who
 * stepped on it; otherwise only that mobile sees it. All four settings are admin-editable and
 * saved with the item.
 */
using System;
using Server;
using Server.Network;

namespace Server.ME.Items
{
	public class Textplatte : Item
	{
		private string m_Text;
		private uint m_Wahrscheinlichkeit;
		private bool m_Oeffentlich;
		private byte m_Reichweite;

		[ Constructable ]
		public Textplatte() : base( 0x281C )
		{
			Hue = 43;
			Visible = false;
			m_Wahrscheinlichkeit = 100;
			m_Oeffentlich = false;
			m_Text = string.Empty;
			m_Reichweite = 14;
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public string Text
		{
			get{ return m_Text; }
			set{ m_Text = value; }
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public uint Wahrscheinlichkeit
		{
			get{ return m_Wahrscheinlichkeit; }
			set{ m_Wahrscheinlichkeit = value; }
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public bool Oeffentlich
		{
			get{ return m_Oeffentlich; }
			set{ m_Oeffentlich = value; }
		}

		[PropertyAccessFlag( AccessFlag.Editable | AccessFlag.Administrator )]
		public byte Reichweite
		{
			get{ return m_Reichweite; }
			set{ m_Reichweite = value; }
		}

		/// <summary>
		/// Defaults for the two fields that version 0 data lacks; Deserialize overwrites them when
		/// they are present.
		/// </summary>
		public Textplatte( Serial serial ) : base( serial )
		{
			Oeffentlich = false;
			Reichweite = 14;
		}

		public override void Serialize( GenericWriter writer )
		{
			base.Serialize( writer );

			writer.Write( (int) 1 ); // version

			writer.Write( m_Wahrscheinlichkeit );
			writer.Write( m_Text );
			writer.Write( m_Oeffentlich );
			writer.Write( Reichweite );
		}

		public override void Deserialize( GenericReader reader )
		{
			base.Deserialize( reader );

			int version = reader.ReadInt();

			m_Wahrscheinlichkeit = reader.ReadUInt();
			this.Text = reader.ReadString();

			// Version 0 data stops after the text, so these fields keep the defaults set in the
			// serial constructor.
			if ( version >= 1 )
			{
				this.m_Oeffentlich = reader.ReadBool();
				this.m_Reichweite = reader.ReadByte();
			}
		}

		public override bool OnMoveOver( Mobile src )
		{
			Random r = new Random();

			// Next(0, 99) yields 0 to 98, so a value of 50 fires on 50 of 99 rolls, and any value
			// of 99 or more always fires.
			if ( r.Next(0,99) < m_Wahrscheinlichkeit )
			{
				if ( m_Oeffentlich )
				{
					IPooledEnumerable eable = src.GetMobilesInRange(Reichweite);
					foreach ( Mobile m in eable )
					{
							if ( m != null)
								m.SendMessage( this.m_Text );
					}
				}
				else
				{
					src.SendMessage( this.m_Text );
				}
			}
			return true;
		}
	}
}

/*
 * Builds 0xF5 info-window packets for a mobile (sub-id 20) and an item (sub-id 21), plus a weather
 * packet (sub-id 22). Text is UTF-8 encoded and written after its byte-count prefix. The item
 * packet gets its description text from GetIDString, which queries the database only when the
 * viewing player can identify the item.
 */
using System;

using Server;
using Server.Accounting;
using Server.Network;
using Server.Mobiles;
using Server.ME.Items.Manufacture;
using Server.ME.Database;
using Server.ME.Skills;
namespace Server.Network
{
		public sealed class PalanthirWindowMobilePacket : Packet
		{
			public PalanthirWindowMobilePacket( Mobile to, Mobile targ ) : base(0xF5)
			{
				EnsureCapacity( 512 );

				m_Stream.Write((byte)20);

				byte[] tmp;
				string name;
				string title;

				m_Stream.Write((int)targ.Serial);

				// Players show the name as seen by the viewer to, and a people-and-sex title
				// unless they are disguised. Other mobiles use their own name, title and profile,
				// with nulls replaced by empty strings.
				if ( targ is PlayerMobile )
				{
					PlayerMobile pmf = (PlayerMobile)targ;
					name = pmf.GetNameFor(to);
					if (pmf.Disguised)
						title = "vermummt";
					else
						title = String.Format("{0}, {1}", pmf.People.ToString(), pmf.Female ? 'w' : 'm');
					// This is an integer percent that truncates. For example, 45 of 60 gives 75.
					// TrefferpunkteMax must be non-zero.
					byte trefferpercent = (byte)(pmf.Trefferpunkte*100/pmf.TrefferpunkteMax); //100% und weniger erlaubt
					// The static and dynamic profiles are joined by a blank line.
					string s = String.Format("{0}\n\n{1}", pmf.Profile != null ? pmf.Profile : String.Empty, pmf.DynProfile != null ? pmf.DynProfile : String.Empty);
					tmp = System.Text.Encoding.UTF8.GetBytes( name );
					// Name and title get a one-byte length prefix, while the profile text gets a
					// two-byte one.
					m_Stream.Write( (byte) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					tmp = System.Text.Encoding.UTF8.GetBytes( title );
					m_Stream.Write( (byte) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					tmp = System.Text.Encoding.UTF8.GetBytes( s );
					m_Stream.Write( (ushort) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					m_Stream.Write((byte)trefferpercent);
				}
				else
				{
					name = targ.Name != null ? targ.Name : String.Empty;
					title = targ.Title != null ? targ.Title : String.Empty;
					string profile = targ.Profile != null ? targ.Profile : String.Empty;
					byte trefferpercent = (byte)(targ.Trefferpunkte*100/targ.TrefferpunkteMax); //100% und weniger erlaubt
					tmp = System.Text.Encoding.UTF8.GetBytes( name );
					m_Stream.Write( (byte) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					tmp = System.Text.Encoding.UTF8.GetBytes( title );
					m_Stream.Write( (byte) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					tmp = System.Text.Encoding.UTF8.GetBytes( profile );
					m_Stream.Write( (ushort) tmp.Length );
					m_Stream.Write( tmp, 0, tmp.Length );

					m_Stream.Write((byte)trefferpercent);
				}
			}
		}

		public sealed class PalanthirWindowItemPacket : Packet
		{
			public PalanthirWindowItemPacket( PlayerMobile mob, Item itm ) : base(0xF5)
			{
				EnsureCapacity( 100 );

				m_Stream.Write((byte)21);

				byte[] tmp;
				string name;

				m_Stream.Write((int)itm.Serial);

				// An instruction shows its real name only to viewers who can identify it.
				// Otherwise it shows its fake name or just the bare label.
				if (itm is Instruction)
				{
				 	Instruction ins = (Instruction)itm;
					if (ins.CanBeIdentifiedBy(mob))
						name = String.Format("Anleitung: {0}",ins.Name);
					else if (ins.NameFake != null)
						name = String.Format("Anleitung: {0}",ins.NameFake);
					else
						name = "Anleitung";
				}
				else
					name = itm.Name;

				// A non-empty name is preceded by 0xffffffff. Without a name, the item's
				// LabelNumber fills the same slot.
				if ( (name != null) && (name.Length>0) )
				{
					m_Stream.Write((uint)0xffffffffL);
					tmp = System.Text.Encoding.UTF8.GetBytes( name );
					m_Stream.Write((byte) tmp.Length );
					m_Stream.Write(tmp, 0, tmp.Length);
				}
				else m_Stream.Write(itm.LabelNumber);

				m_Stream.Write((ushort) itm.Amount);
				// Weight and volume are divided by 100 and truncated to ushort. For example,
				// PileWeight 2550 sends 25.
				m_Stream.Write((ushort) (itm.PileWeight/100));
				m_Stream.Write((ushort) (itm.PileVolume/100.0));

				string s = GetIDString(mob, itm);

				tmp = System.Text.Encoding.UTF8.GetBytes( s );
				m_Stream.Write( (ushort) tmp.Length );
				m_Stream.Write( tmp, 0, tmp.Length );
			}

			private string GetIDString(PlayerMobile mob, Item itm)
			{
				// The text is the first column of the first row for the item's ManufactureID, then
				// the item's extra info with <br> turned into newlines. If the item can't be
				// identified or no row is found, the same fallback sentence is returned.
				if (Identifizieren.CanMobileIdentifyItem(mob, itm))
				{
					string query = "SELECT beschreibung FROM herstellung WHERE her_herstellungsid={0}";
					object[][] rows = ME.Database.Database.ExecuteQuery(query, itm.ManufactureID);
					if (!ME.Database.Database.IsEmptyResult(rows))
					{
						return String.Format("{0}\n\n{1}",rows[0][0].ToString(), itm.GetAdditionalIDInformation().Replace("<br>","\n") );
					}
					else
						return "Ihr koennt nichts genaues feststellen";
				}
				else return "Ihr koennt nichts genaues feststellen";
			}
		}

		public sealed class MEWeather : Packet
		{
			public MEWeather (Server.ME.Engines.Weather.WeatherType type, byte intensity, byte wind) : base(0xF5)
			{
				EnsureCapacity(7);

				this.m_Stream.Write((byte)22);
				// The weather type is sent as its enum value in one byte.
				this.m_Stream.Write((byte)(int)type);
				this.m_Stream.Write((byte)intensity);
				this.m_Stream.Write((byte)wind);
			}
		}
}

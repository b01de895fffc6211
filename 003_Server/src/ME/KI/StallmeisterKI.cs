/*
 * Gives a vendor NPC stable-master behaviour that players drive by speaking German keywords within
 * range. Storing starts a target cursor: a chosen pet is added to the player's list in m_Table,
 * then hidden, frozen and moved to Map.Internal. Collecting shows a gump that lists that player's
 * pets by position, and the chosen position goes to ReleaseMobile, which brings the pet back onto
 * the vendor's map. Serialize and Deserialize save the table as an owner count, then, for each
 * owner, the owner mobile, a pet count and the pets.
 */
using System;
using System.Collections;
using Server;
using Server.Gumps;
using Server.ME.Mobiles;
using Server.Mobiles;
using Server.Network;
using Server.Targeting;

namespace Server.ME.KI
{
	internal class StallmeisterKI : VendorKI
	{
		/// <summary>
		/// Maps each owning Mobile to an ArrayList of its stabled creatures. A key is never removed
		/// when its list empties, so a player whose pets have all been collected still counts as
		/// having an entry.
		/// </summary>
		private Hashtable m_Table;

		private class NPCStableTarget : Target
		{
			private StallmeisterKI m_KI;

			/// <summary>
			/// The cursor reaches at most 5 tiles.
			/// </summary>
			public NPCStableTarget(StallmeisterKI ki) : base(5, false)
			{
				m_KI = ki;
			}

			protected override void OnTarget(Mobile from, object targeted)
			{
				if (!(targeted is BaseNPC))
				{
					m_KI.Mobile.Say("Ich kann nur auf Tiere aufpassen");
					return;
				}

				BaseNPC mob = (BaseNPC)targeted;

				// Only a creature that is controlled, and whose ControlMaster is the player using
				// the cursor, is accepted.
				if (!mob.Controled || mob.ControlMaster != from)
				{
					m_KI.Mobile.Say("Dieses Lebewesen untersteht nicht eurer Kontrolle");
					return;
				}

				// The limit of 5 is checked only when the cursor is handed out in OnSpeech, not
				// here.
				if (m_KI.m_Table.ContainsKey(from))
					((ArrayList)m_KI.m_Table[from]).Add(mob);
				else
				{
					ArrayList list = new ArrayList();
					list.Add(mob);

					m_KI.m_Table[from] = list;
				}

				// Hiding and freezing the creature, flagging it and moving it to the internal map
				// takes it out of the world. The table still holds a reference to it for a later
				// release.
				mob.CantWalk = true;
				mob.Hidden = true;
				mob.IsStabled = true;

				mob.Map = Map.Internal;

				m_KI.Mobile.Say("Ich es wie meinen Augapfel hüten");
			}
		}

		private class NPCStableReleaseGump : Gump
		{
			private StallmeisterKI m_KI;

			public NPCStableReleaseGump(StallmeisterKI ki, PlayerMobile from) : base(250, 250)
			{
				m_KI = ki;

				ArrayList ary = (ArrayList)m_KI.m_Table[from];

				// The height grows by 27 per entry; for example, 3 pets give 30 + 81 = 111.
				AddBackground(0, 0, 170, 30 + 27 * ary.Count, 9300);

				for (int i = 0; i < ary.Count; ++i)
				{
					Mobile mob = (Mobile)ary[i];

					// The button id is the list position plus 10, so the third pet (i = 2) replies
					// with 12. Id 0 is left for closing the gump.
					AddButton(15, 15 + i * 27, 1209, 1210, 10 + i, GumpButtonType.Reply, 0);
					AddLabel(30, 15 + i * 27, 1153, mob.Name);
				}
			}

			public override void OnResponse(NetState sender, RelayInfo info)
			{
				if (info.ButtonID == 0)
					return;

				// The index is the creature's position when the gump was built. If the list has
				// changed since then, the same index may point to another creature, or the bounds
				// check in ReleaseMobile may reject it.
				m_KI.ReleaseMobile(sender.Mobile, info.ButtonID - 10);
			}
		}

		#region Constructors / Destructors

		public StallmeisterKI(BaseNPC npc) : base(npc)
		{
			m_Table = new Hashtable();
			m_KIType = KIType.Stallmeister;
		}

		#endregion

		#region Events

		public override void OnSpeech(SpeechEventArgs e)
		{  
			base.OnSpeech(e);
			
			// Speech from players outside this range, speech already handled and speech from
			// non-players are ignored.
			if (!e.Mobile.InRange(Mobile.Location, 4, 10) || e.Handled || !(e.Mobile is PlayerMobile))
				return;
			
			// Keywords are matched as substrings of the lowercased speech, so case does not
			// matter.
			string txt = e.Speech.ToLower();
			PlayerMobile mob = (PlayerMobile)e.Mobile;

			if (txt.IndexOf("abholen") != -1)
			{
				e.Handled = true;

				if (m_Table.ContainsKey(mob))
				{
					Mobile.Say("Welches Tier wollt ihr denn abholen?");
					mob.SendGump(new NPCStableReleaseGump(this, mob));
				}
				else
					Mobile.Say("Ihr habt kein Tier meiner Obhut übergeben");
			}
			else if (txt.IndexOf("aufnehmen") != -1 || txt.IndexOf("abstellen") != -1 || txt.IndexOf("abgeben") != -1 || txt.IndexOf("aufpassen") != -1)
			{
				e.Handled = true;

				// Each player may have at most 5 creatures stabled at once.
				if (m_Table.ContainsKey(mob) && ((ArrayList)m_Table[mob]).Count >= 5)
					Mobile.Say("Auf mehr als 5 Tiere von Euch kann ich nicht achten");
				else
				{
					Mobile.Say("Auf welches Tier soll ich für Euch achten?");
					mob.Target = new NPCStableTarget(this);
				}
			}
		}

		#endregion

		private void ReleaseMobile(PlayerMobile mob, int idx)
		{
			ArrayList ary = (ArrayList)m_Table[mob];

			// The list is null when the player has never stabled anything here.
			if (ary == null || idx < 0 || idx >= ary.Count)
				return;

			BaseNPC npc = (BaseNPC)ary[idx];
			ary.RemoveAt(idx);

			// Location is not set here, so the creature reappears at the coordinates it kept while
			// on the internal map.
			npc.Map = Mobile.Map;
			npc.CantWalk = false;
			npc.Hidden = false;
			npc.IsStabled = false;

			Mobile.Say("Hier, bitteschön");
		}

		#region Serializable

		public override void Serialize(GenericWriter writer)
		{
			base.Serialize(writer);

			// Version number 0.
			writer.Write(0);

			writer.Write(m_Table.Count);

			foreach (Mobile mob in m_Table.Keys)
			{
				writer.Write(mob);

				ArrayList ary = (ArrayList)m_Table[mob];

				writer.Write(ary.Count);

				foreach (Mobile mob2 in ary)
					writer.Write(mob2);
			}
		}

		public override void Deserialize(GenericReader reader)
		{
			base.Deserialize(reader);

			int version = reader.ReadInt();

			int count = reader.ReadInt();

			int ary_count = 0;

			// An owner that reads back as null is dropped, but its pets are still read so the
			// stream stays aligned. Stabled entries that read back as null are skipped.
			for(; count > 0; count--)
			{
				Mobile mob = reader.ReadMobile();

				ary_count = reader.ReadInt();

				ArrayList ary = new ArrayList(ary_count);

				for(int i = 0; i < ary_count; i++)
				{
					Mobile stabled = reader.ReadMobile();

					if (stabled != null)
						ary.Add(stabled);
				}

				if (mob != null)
					m_Table[mob] = ary;
			}
		}

		#endregion

	}
}

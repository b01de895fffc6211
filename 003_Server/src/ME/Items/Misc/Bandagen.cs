/*
 * Lets a living character apply bandages to a mobile within two tiles and settles the attempt
 * after a delay. Double-clicking the item opens a target cursor. The nested target checks that the
 * healer's hands are free, that the patient wears no armour and that the healer is close enough.
 * It then calls BandageContext.BeginHeal and consumes the bandage only when a context comes back.
 * BandageContext keeps one pending heal per healer in a static table. Its one-shot timer calls
 * EndHeal, which removes the entry and then picks a single outcome: failure, a 50% slip, or one
 * point of Trefferpunkte restored.
 */
using System;
using System.Collections;
using Server;
using Server.Prompts;
using Server.Targeting;
using Server.Network;


namespace Server.ME.Items.Misc
{
    public class Bandagen : Item
    {

        [Constructable]
        public Bandagen() : base(0xE21)
        {
           
        }

        /// <summary>
        /// Takes argument arrays but ignores them and calls the parameterless base constructor, so
        /// unlike the constructable one it sets no item graphic.
        /// </summary>
        public Bandagen(string[] stringargs, int[] intargs, float[] floatargs)
            : base()
        {

        }

        public Bandagen(Serial s)
            : base(s)
        {
        }

        public override void Serialize(GenericWriter writer)
        {
            base.Serialize(writer);

            // Version 0 with no extra fields; Deserialize reads back only this int.
            writer.Write((int)0);
        }

        public override void Deserialize(GenericReader reader)
        {
            base.Deserialize(reader);

            int version = reader.ReadInt();
        }

        public override void OnDoubleClick(Mobile from)
        {
            // Dead users are turned away before any cursor is opened.
            if (!from.Alive)
            {
                from.SendUnicodeMessage("Ihr seid Tod!");
                return;
            }
          from.SendUnicodeMessage("Wen wollt Ihr verbinden?");
          // The cursor keeps a reference to this bandage so the chosen target can consume it
          // later.
          from.Target = new InternalTarget(this);
        }

       
        private class InternalTarget : Target
        {
            private Bandagen m_Bandage;

            /// <summary>
            /// Range 2 with ground targeting allowed; OnTarget rejects anything that is not a
            /// mobile.
            /// </summary>
            public InternalTarget(Bandagen band) : base(2, true)
            {
                m_Bandage = band;
            }

            protected override void OnTarget(Mobile from, object targeted)
            {
                // The bandage may be deleted or used up while the cursor is open, and then nothing
                // happens.
                if (m_Bandage.Deleted)
                    return;

                if (targeted is Mobile)
                {
                    Mobile healed = targeted as Mobile;


                    // Hands count as busy if anything is on the FirstValid or TwoHanded layer, or
                    // if the gloves are BasisRuestung.
                    if ((from.FindItemOnLayer(Layer.FirstValid) != null) || (from.FindItemOnLayer(Layer.TwoHanded) != null) || from.FindItemOnLayer(Layer.Gloves) is BasisRuestung)
                    {
                        from.SendMessage("Eure Hände sind nicht frei");
                        return;
                    }

                    // Any BasisRuestung piece on any of these twelve layers of the patient blocks
                    // the heal.
                    if ((healed.FindItemOnLayer(Layer.OuterTorso) is BasisRuestung) || (healed.FindItemOnLayer(Layer.MiddleTorso) is BasisRuestung) || (healed.FindItemOnLayer(Layer.InnerTorso) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Arms) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Helm) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Gloves) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Neck) is BasisRuestung) || (healed.FindItemOnLayer(Layer.OuterLegs) is BasisRuestung) || (healed.FindItemOnLayer(Layer.InnerLegs) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Pants) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Shirt) is BasisRuestung) || (healed.FindItemOnLayer(Layer.Shoes) is BasisRuestung))
                    {
                        from.SendMessage("Ihr koennt nur jemand heilen, der keine Ruestung traegt");
                        return;
                    }
                    

                    // Distance is measured from the bandage's world location, with the same 2-tile
                    // limit the cursor uses.
                    if (from.InRange(m_Bandage.GetWorldLocation(), 2))
                    {
                        // BeginHeal returns null only for a dead patient, so in that case the
                        // bandage is kept.
                        if (BandageContext.BeginHeal(from, (Mobile)targeted) != null)
                        {
                               
                            m_Bandage.Consume();
                            return;
                        }
                    }
                    else
                    {
                        from.SendLocalizedMessage(500295); // You are too far away to do that.
                        return;
                    }
                }
                else
                {
                    from.SendLocalizedMessage(500970); // Bandages can not be used on that.
                }
            }
        }
    }

    public class BandageContext
    {
        /// <summary>
        /// Maps each healer to their single pending context; BeginHeal replaces entries and
        /// StopHeal removes them.
        /// </summary>
        private static Hashtable m_Table = new Hashtable();

        private Mobile m_Healer;
        private Mobile m_Patient;

        private int m_Slips;

        private Timer m_Timer;

        public Mobile Healer { get { return m_Healer; } }
        public Mobile Patient { get { return m_Patient; } }

        public int Slips { get { return m_Slips; } set { m_Slips = value; } }

        public Timer Timer { get { return m_Timer; } }

        public BandageContext(Mobile healer, Mobile patient, TimeSpan delay)
        {
            m_Healer = healer;
            m_Patient = patient;

            // The timer starts at once, so EndHeal runs after the delay unless StopHeal cancels it
            // first.
            m_Timer = new InternalTimer(this, delay);
            m_Timer.Start();
        }

        public void StopHeal()
        {
            m_Table.Remove(m_Healer);

            if (m_Timer != null)
                m_Timer.Stop();

            m_Timer = null;
        }
                   
        

        public static BandageContext GetContext(Mobile healer)
        {
            return (BandageContext)m_Table[healer];
        }

        private class InternalTimer : Timer
        {
            private BandageContext m_Context;

            public InternalTimer(BandageContext context, TimeSpan delay)
                : base(delay)
            {
                m_Context = context;
                // The timer is checked at 50 ms granularity, so the heal ends close to the
                // requested delay.
                Priority = TimerPriority.FiftyMS;
            }

            protected override void OnTick()
            {
                m_Context.EndHeal();
            }
        }


        public void EndHeal()
        {
            // Unregisters this context first, so GetContext no longer returns it while the outcome
            // is handled.
            StopHeal();

            int healerNumber = -1;
            int message = -1;
            bool playSound = true;

            // Outcomes are checked in order and only the first match applies: healer dead, healer
            // more than 2 tiles from the patient, patient dead, patient at full Trefferpunkte, a
            // random failure, then success. Only the first two outcomes suppress the sound.
            if (!m_Healer.Alive)
            {
                healerNumber = 500962; // You were unable to finish your work before you died.
                message = -1;
                playSound = false;
            }
            else if (!m_Healer.InRange(m_Patient, 2))
            {
                healerNumber = 500963; // You did not stay close enough to heal your target.
                message = -1;
                playSound = false;
            }
            else if (!m_Patient.Alive)
            {
                m_Healer.SendMessage("Euer Patient ist gestorben");
                healerNumber = -1;
                message = -1;
            }
            else if (m_Patient.Trefferpunkte == m_Patient.TrefferpunkteMax)
            {
                healerNumber = 500967; //You heal what little damage your patient had.
                message = -1;
            }
            else if (Utility.RandomBool())
            {
                m_Healer.SendMessage("Ihr schafft es nicht, die Bandagen korrekt anzulegen");
                message = -1;
                healerNumber = -1;
            }
            else
            {
                
                   
                // RandomMinMax(1, 1) always yields 1, so a success restores exactly one point.
                m_Patient.Trefferpunkte += (short)Utility.RandomMinMax(1, 1);

                m_Healer.SendMessage("Ihr habt die Bandagen erfolgreich angelegt");
                
                playSound = true;
                message = -1;
                healerNumber = -1;

            }

            if (healerNumber != -1)
                m_Healer.SendLocalizedMessage(healerNumber);

            if (message != -1)
                m_Patient.SendLocalizedMessage(message);

            if (playSound)
                m_Patient.PlaySound(0x57);
        }

        public static BandageContext BeginHeal(Mobile healer, Mobile patient)
        {
            if (!patient.Alive)
            {
                healer.SendMessage("Ihr koennt keine Bewusstlosen heilen");
                return null;
            }
            

            // True only when healers bandage themselves; in that case the notice to the patient
            // below is skipped.
            bool isDeadlyPoisoned = healer == patient;

            BandageContext context = GetContext(healer);

            // Starting a new heal cancels the healer's previous one, whoever its patient was, so
            // each healer has at most one pending heal.
            if (context != null)
                context.StopHeal();

            // RandomMinMax(1, 1) gives a fixed one-second delay.
            context = new BandageContext(healer, patient, TimeSpan.FromSeconds((double)Utility.RandomMinMax(1, 1)));

            m_Table[healer] = context;


             

            if (!isDeadlyPoisoned)
                patient.SendLocalizedMessage(1008078); // : Attempting to heal you.

            healer.SendLocalizedMessage(500956); // : You begin applying the bandages.

            return context;
        }
    }
}

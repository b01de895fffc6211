/*
 * Starts registering a quest item in two targeting steps. The command asks for an item; the item
 * target then asks for a player character; the player target opens MakeQIGump with that
 * character's name, its character id and the item. Each step passes its result on through the next
 * target's constructor.
 */
using Server.Items;
using Server.Mobiles;
using Server.Targeting;

namespace Server.ME.Commands
{
    public class MakeQI
    {
        [Usage("MakeQI")]
        [Description("Markiert ein Item als spezielles Questitem")]
        public static void MakeQI_OnCommand( CommandEventArgs args )
        {
            args.Mobile.SendMessage( "Wähle das Item aus:" );
            args.Mobile.Target = new Itemtarget();
        }

        public class Itemtarget : Target
        {
            /// <summary>
            /// Range 10 with ground targeting allowed, the same settings as the second step.
            /// </summary>
            public Itemtarget() : base( 10, true )
            {
            }

            protected override void OnTarget( Mobile from, object targeted )
            {
                if ( targeted is Item )
                {
                    Item item = targeted as Item;

                    // An item without a name is given the name "NULL" for good, so the gump and
                    // the database row have a name to show.
                    if ( item.Name != null )
                    {
                        from.SendMessage( "" + item.Name + " ausgewählt.");
                        from.SendMessage( "Wähle den spieler zum binden aus:" );
                        from.Target = new Empfaengertarget( item );
                    }
                    else
                    {
                        from.SendMessage( "Der name des Item ist Null." );
                        item.Name = "NULL";

                        from.SendMessage( "Wähle den spieler zum binden aus:" );
                        from.Target = new Empfaengertarget( item );
                    }
                }
                else
                {
                    from.SendMessage( "Es handelt sich nicht um einen Gegenstand." );
                }

            }
        }

        public class Empfaengertarget : Target
        {
            public int EmpfaengerId;

            public string EmpfaengerName;

            public Item item;

            public Empfaengertarget( Item target ) : base( 10, true )
            {
                item = target;

            }
            protected override void OnTarget( Mobile from, object targeted )
            {
                
                //Ab hier startet die anzeige
                if ( targeted is PlayerMobile && targeted != null )
                {
                    PlayerMobile spieler = targeted as PlayerMobile;

                    from.SendMessage( "" + spieler.Name + " ausgewählt." );
                    EmpfaengerId = spieler.CharID;
                    EmpfaengerName = spieler.Name.ToString();
                    from.SendGump( new Server.ME.Gumps.MakeQIGump( EmpfaengerName, EmpfaengerId, item ) );
                }
                else
                {
                    from.SendMessage( "Es handelt sich nicht um einen Spieler." );
                }

            }
        }
    }
}

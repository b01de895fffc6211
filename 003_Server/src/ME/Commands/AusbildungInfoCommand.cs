/*
 * Shows staff the training state of a picked player character: whether it is teaching, learning or
 * both. For each active role it lists the profession and the timer's tick count, plus the students
 * or the teacher. For a learner, the ticks are read from the teacher's TeachingHandler timer, not
 * from a timer of the learner's own.
 */
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.ME.Database;

namespace Server.ME.Commands
{
    public class AusbildungInfoCommand
    {
        [Description("Gibt Informationen über die aktuell laufende Ausbildung")]
        [Usage("AusbildungInfo")]
        public static void AusbildungInfo_OnCommand(CommandEventArgs args)
        {
            args.Mobile.Target = new InternalTarget();
        }

        private class InternalTarget : Target
        {
            public InternalTarget()
                : base(-1, false)
            {
            }
            protected override void OnTarget(Mobile from, object targeted)
            {
                if (!(targeted is PlayerMobile))
                {
                    from.SendMessage("Dieser Befehl funktioniert nur mit Spielerchars");
                    return;
                }

                PlayerMobile pm = targeted as PlayerMobile;
                // Prints True or False depending on whether each handler exists; the blocks below
                // appear only for the roles that are True.
                from.SendMessage("Aktiv als Lehrer: {0}", pm.TeachingHandler != null);
                from.SendMessage("Aktiv als Schüler: {0}", pm.LearningHandler != null);

                if (pm.TeachingHandler != null)
                {
                    from.SendMessage("---------------");
                    from.SendMessage("Ausbildung als Lehrer:");
                    from.SendMessage("Profession: {0}", pm.TeachingHandler.ProfessionID.ToString());

                    // The tick line is left out when the teaching handler has no timer yet.
                    if (pm.TeachingHandler.Timer != null)
                        from.SendMessage("Ticks: {0}", pm.TeachingHandler.Timer.TickCount.ToString());

                    // Each student's name is sent as its own message.
                    if (pm.TeachingHandler.Students != null)
                    {
                        from.SendMessage("Schüler: ");
                        foreach (PlayerMobile mlearn in pm.TeachingHandler.Students)
                            from.SendMessage(mlearn.Name);
                    }

                    from.SendMessage("--------------");
                }
                if (pm.LearningHandler != null)
                {
                    from.SendMessage("--------------");
                    from.SendMessage("Ausbildung als Schüler");
                    from.SendMessage("Profession: {0}", pm.LearningHandler.ProfessionID.ToString());

                    // This branch expects LearningHandler.Teacher and that teacher's
                    // TeachingHandler to be set, because it reads the timer through them.
                    if (pm.LearningHandler.Teacher.TeachingHandler.Timer != null)
                        from.SendMessage("Ticks: {0}", pm.LearningHandler.Teacher.TeachingHandler.Timer.TickCount.ToString());
                    from.SendMessage("Lehrer: {0}", pm.LearningHandler.Teacher.Name);
                    from.SendMessage("--------------");
                }
                
            }
        }
    }
}

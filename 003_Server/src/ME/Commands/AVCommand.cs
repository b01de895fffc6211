/*
 * Records a staff note about a player character as a row in the cases table. The command keeps its
 * argument text inside a target. Once a player is picked, a non-empty reason is filed at once. An
 * empty reason instead opens a prompt, which files the reply or cancels on an empty answer. Every
 * filing path ends in SendAV, which writes the IDs, a 14-character timestamp and the escaped
 * message.
 */
using MySql.Data.MySqlClient;
using Server;
using Server.Mobiles;
using Server.Targeting;
using Server.Network;
using Server.Prompts;
using Server.ME.Database;


namespace Server.ME.Commands
{
    public class AVCommand
    {
        [Usage("AV <Grund>")]
        [Description("Erstellt einen Aktenvermerk für einen Spieler")]
        public static void AV_OnCommand(CommandEventArgs args)
        {
            // The whole argument string travels with the target, even when it is empty; AVTarget
            // decides later whether to ask for a reason.
            args.Mobile.Target = new AVTarget(args.ArgString);
        }

        public static void SendAV(PlayerMobile staffie, PlayerMobile targ, string message)
        {
            // Placeholder {2} appears three times, so the staff account ID fills responsible,
            // filed_by and lastchangedby, while case_type is fixed to 'IG'. The message is escaped
            // because it is placed inside quotes; a null message is passed through as null.
            Database.Database.ExecuteNonQuery("INSERT INTO cases(charid, accountid, responsible, case_type, filed, filed_by, lastchangedby, short_report) VALUES({0}, {1}, {2}, 'IG', '{3}', {2}, {2}, '{4}')", targ.CharID, targ.Account.AccountID, staffie.Account.AccountID, Database.Database.GetTimeStamp14(), message == null ? message : MySqlHelper.EscapeString(message));
            staffie.SendMessage("Der Aktenvermerk wurde eingetragen");
        }
    }


    [Description("Legt einen Aktenvermerk zu einem Spieler an")]
    [Usage("#av <message>")]
    public class AVTarget : Target
    {

        /// <summary>
        /// Reason typed with the command; null or empty means it must still be asked for.
        /// </summary>
        private string m_Message;

        public AVTarget(string msg)
            : base(-1, false)
        {
            m_Message = msg;
        }
        protected override void OnTarget(Mobile from, object targeted)
        {
            if (targeted is PlayerMobile)
            {
                PlayerMobile targ = targeted as PlayerMobile;
                PlayerMobile staffie = from as PlayerMobile;
                if (m_Message == null || m_Message.Length == 0)
                {
                    staffie.SendMessage("Bitte Grund für Aktenvermerk eingeben. Eingabe leer lassen um abzubrechen");
                    // The prompt keeps both mobiles, so the reply can be filed without targeting
                    // the player again.
                    staffie.Prompt = new AVPrompt(targ, staffie);
                }
                else
                {
                    AVCommand.SendAV(staffie, targ, m_Message);
                }
            }
            else
            {
                from.SendMessage("Diesen Befehl kannst du nur auf andere Spieler anwenden");
            }
        }
    }

    public class AVPrompt : Prompt
    {
        private PlayerMobile m_Targ;
        private PlayerMobile m_Staffie;

        public AVPrompt(PlayerMobile targ, PlayerMobile staffie)
        {
            m_Targ = targ; 
            m_Staffie = staffie;
        }
        public override void OnResponse(Mobile from, string text)
        {
            // A null or empty reply cancels, which matches the instruction sent before the prompt.
            if (text != null && text.Length > 0)
                AVCommand.SendAV(m_Staffie, m_Targ, text);
            else
                m_Staffie.SendMessage("Command abgebrochen");
        }
    }
}

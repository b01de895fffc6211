/*
 * Compiles and loads script files while the server runs. The trimmed argument text is echoed to
 * the caller and passed to ScriptCompiler.DynamicCompile, whose result is reported as success or
 * failure. A thrown exception is reported to the caller and written to the server error log.
 */
using System;
using Server;
using Server.Mobiles;
using Server.Items;
using Server.Accounting;
using Server.Gumps;
using Server.Network;
using Server.Scripts.Commands;
using Server.ME.Logging;

namespace Server.ME.Commands
{
    public class DynamicCompileCommand
    {
        [Usage("DynamicCompile <filepath>")]
        [Description("Compiliert und lädt dynamisch Scripts nach")]
        public static void DynamicCompile_OnCommand(CommandEventArgs args)
        {
            Mobile from = args.Mobile;

            if (args.Arguments.Length == 0)
            {
                from.SendMessage("Usage: DynamicCompile <filepath>");
                return;
            }

            // ArgString holds all text after the command name, so a path with spaces stays one
            // value; Arguments.Length above only checks that something was typed at all.
            String filepath = args.ArgString;

            filepath = filepath.Trim();

            from.SendMessage(filepath);
            try
            {
                // A false result means the compile failed without throwing; thrown errors end in
                // the catch below instead.
                if (ScriptCompiler.DynamicCompile(filepath))
                    from.SendMessage("Neue Scripts erfolgreich geladen");
                else
                    from.SendMessage("Fehler beim nachladen der Scripts");
            }
            catch(Exception ex)
            {
                from.SendMessage("Fehler beim Laden der Scripts");
                Server.ME.Logging.ErrorLog.Log(Server.ME.Logging.LoggingService.server, Server.ME.Logging.ErrorLogType.Error, ex);
                return;
            }

        }
    }
}

/*
 * Writes free-form entries into logdb.me_logs, one row per call, with the service column fixed to
 * 'server', the current server type, a timestamp and an OtherLogType. The three overloads add
 * progressively fewer optional text columns. Unlike ItemLog, these overloads do not skip test
 * servers; the server type is stored in the testserver column instead.
 */
using Server.ME.Mobiles;

namespace Server.ME.Logging
{
    public abstract class OtherLog
    {
        public static void Log(OtherLogType type, string message, string special)
        {
            // Quotes are stripped and backslashes escaped because the values are placed inside
            // the quoted '{n}' placeholders of the query text.
            message = CoreLog.EscapeSql(CoreLog.RemoveQuotes(message));
            special = CoreLog.EscapeSql(CoreLog.RemoveQuotes(special));

            // Placeholder {0} takes the server type as an int, {1} the timestamp, {2} the log
            // type, and {3} and {4} the cleaned texts, in the listed column order.
            string query = "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung, spezial) VALUES " +
            "('server', '{0}', '{1}', '{2}', '{3}', '{4}')";

            object[] param = {
                    (int)Config.ServerType,
                    Database.Database.GetTimeStamp14(),
                    (int)type,
                    message,
                    special};

            Database.Database.ExecuteNonQuery(query, param);
        }

        /// <summary>
        /// Same as the three-argument form, but the spezial column is left out of the insert.
        /// </summary>
        public static void Log(OtherLogType type, string message)
        {
            message = CoreLog.EscapeSql(CoreLog.RemoveQuotes(message));

            string query = "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ, meldung) VALUES " +
            "('server', '{0}', '{1}', '{2}', '{3}')";

            object[] param = {
                    (int)Config.ServerType,
                    Database.Database.GetTimeStamp14(),
                    (int)type,
                    message };

            Database.Database.ExecuteNonQuery(query, param);
        }

        public static void Log(OtherLogType type)
        {
            // Only numeric values are inserted here, so no text cleaning is needed.
            string query = "INSERT DELAYED INTO logdb.me_logs(service, testserver, zeit, typ) VALUES " +
            "('server', '{0}', '{1}', '{2}')";

            object[] param = {
                    (int)Config.ServerType,
                    Database.Database.GetTimeStamp14(),
                    (int)type };

            Database.Database.ExecuteNonQuery(query, param);
        }
    }
}

using System;
using System.Diagnostics;

namespace Intel.SoftwareManager.Logging
{
    /// <summary>
    /// Writes one line per message, with the time and the level, through System.Diagnostics.Trace.
    /// </summary>
    public class Log
    {
        public static void LogMessage(string message)
        {
            Write("Message", message);
        }

        public static void LogWarning(string message)
        {
            Write("Warning", message);
        }

        public static void LogError(string message)
        {
            Write("Error", message);
        }

        private static void Write(string level, string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + ": " + message);
        }
    }
}

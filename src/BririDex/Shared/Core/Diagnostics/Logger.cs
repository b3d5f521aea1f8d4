using System;

namespace BririDex.Shared.Core.Diagnostics
{
    /// <summary>
    /// Trace log of the app: each line goes to the standard error stream with its time.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Writes one trace line.
        /// </summary>
        public static void Trace(string sMessage)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + sMessage);
        }
    }
}

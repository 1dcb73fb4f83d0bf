using System;
using System.Diagnostics;
using System.Globalization;

namespace Welbetor.IA.daltaRix.ChronusENG.Log
{
    /// <summary>
    /// Defines the <see cref="LoggerManager" />.
    /// </summary>
    public class LoggerManager
    {
        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static LoggerManager Instance { get; } = new LoggerManager();

        /// <summary>
        /// The GetLoggerByObject
        /// </summary>
        /// <param name="owner">The owner<see cref="object"/></param>
        /// <returns>The <see cref="ILogger"/> named after the owner's type</returns>
        public ILogger GetLoggerByObject(object owner)
        {
            return new TraceLogger(owner.GetType().FullName);
        }

        /// <summary>
        /// Defines the <see cref="TraceLogger" />, writing through <see cref="Trace"/>.
        /// </summary>
        private class TraceLogger : ILogger
        {
            /// <summary>
            /// Defines the name
            /// </summary>
            private string name;

            public TraceLogger(string name)
            {
                this.name = name;
            }

            public void Debug(string message)
            {
                Write("DEBUG", message);
            }

            public void Info(string message)
            {
                Write("INFO", message);
            }

            public void Warn(string message)
            {
                Write("WARN", message);
            }

            public void Error(string message, Exception exception)
            {
                Write("ERROR", message + Environment.NewLine + exception);
            }

            public void Error(string format, params object[] args)
            {
                Write("ERROR", string.Format(CultureInfo.InvariantCulture, format, args));
            }

            private void Write(string level, string message)
            {
                Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:s} {1} {2}: {3}", DateTime.Now, level, name, message));
            }
        }
    }
}

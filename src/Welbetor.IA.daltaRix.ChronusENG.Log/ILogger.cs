using System;

namespace Welbetor.IA.daltaRix.ChronusENG.Log
{
    /// <summary>
    /// Defines the <see cref="ILogger" />.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// The Debug
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        void Debug(string message);

        /// <summary>
        /// The Info
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        void Info(string message);

        /// <summary>
        /// The Warn
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        void Warn(string message);

        /// <summary>
        /// The Error
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        /// <param name="exception">The exception<see cref="Exception"/></param>
        void Error(string message, Exception exception);

        /// <summary>
        /// The Error
        /// </summary>
        /// <param name="format">The format<see cref="string"/></param>
        /// <param name="args">The args<see cref="object[]"/></param>
        void Error(string format, params object[] args);
    }
}

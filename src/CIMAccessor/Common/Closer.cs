using System;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Common
{
    /// <summary>
    /// Defines the <see cref="Closer" />: calls its action when disposed, e.g. to close an element opened in a using block.
    /// </summary>
    public class Closer : IDisposable
    {
        /// <summary>
        /// Defines the close
        /// </summary>
        private Action close;

        /// <summary>
        /// Initializes a new instance of the <see cref="Closer"/> class.
        /// </summary>
        /// <param name="close">The close<see cref="Action"/></param>
        public Closer(Action close)
        {
            this.close = close;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            close();
        }
    }
}

using System;
using System.Diagnostics;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// Defines the <see cref="MethodLogger" />.
    /// </summary>
    public class MethodLogger : IDisposable
    {
        /// <summary>
        /// Defines the logger
        /// </summary>
        private ILogger logger;

        /// <summary>
        /// Defines the name
        /// </summary>
        private string name;

        /// <summary>
        /// Defines the begin
        /// </summary>
        private DateTime begin;

        /// <summary>
        /// Defines the ipAddress
        /// </summary>
        private string ipAddress;

        public string Result { get; set; }

        /// <summary>
        /// Defines the context
        /// </summary>
        private IClientContext context = new ClientContext();

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodLogger"/> class.
        /// </summary>
        /// <param name="logger">The logger<see cref="ILogger"/></param>
        /// <param name="methodName">The methodName<see cref="string"/></param>
        /// <param name="context">The context<see cref="IClientContext"/></param>
        public MethodLogger(ILogger logger, string methodName = "", IClientContext context = null)
        {
            if (context != null)
            {
                this.context = context;
            }
            // The IP address here comes from the client context, meaning the WCF caller, not from
            // a parameter.
            ipAddress = this.context.GetIPAddress();
            this.logger = logger;

            // Only an empty string triggers the stack lookup. A null methodName skips it and logs
            // a null name.
            if (methodName == "")
            {
                // Frame 1 is the method that constructed this logger. If that method is inlined, a
                // different name may be reported.
                var frame = new StackFrame(1);
                name = frame.GetMethod().Name;
            }
            else
            {
                name = methodName;
            }
            begin = DateTime.Now;
            // A Result left null adds no "Result:" part to the End line.
            Result = null;
            logger.Info(string.Format("Begin {0}({1})", name, ipAddress));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MethodLogger"/> class.
        /// </summary>
        /// <param name="logger">The logger<see cref="ILogger"/></param>
        /// <param name="ipAddress">The ipAddress<see cref="string"/></param>
        /// <param name="name">The name<see cref="string"/></param>
        public MethodLogger(ILogger logger, string ipAddress, string name)
        {
            this.logger = logger;
            this.ipAddress = ipAddress;
            this.name = name;
            begin = DateTime.Now;
            Result = null;
            logger.Info(string.Format("Begin {0}({1})", name, ipAddress));
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            // The logger is cleared after logging, so a second Dispose writes no second End line.
            // GC.Collect still runs on every call.
            if (logger != null)
            {
                if (Result == null)
                {
                    Result = string.Empty;
                }
                else
                {
                    Result = string.Format("Result:{0} ", Result);

                }
                // For example: "End GetPCInfo(host) Result:Timeout [12.5 ms]".
                logger.Info(string.Format("End {0}({1}) {2}[{3} ms]", name, ipAddress, Result, (DateTime.Now - begin).TotalMilliseconds));
                logger = null;

            }
            GC.Collect();
        }
    }
}

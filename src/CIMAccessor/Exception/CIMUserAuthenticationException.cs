using System;
using System.Runtime.Serialization;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="CIMUserAuthenticationException" />.
    /// </summary>
    [Serializable]
    public class CIMUserAuthenticationException : CIMException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        public CIMUserAuthenticationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        public CIMUserAuthenticationException(AgentResult result, ErrorCode errorCode)
            : base(result, errorCode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        public CIMUserAuthenticationException(AgentResult result, ErrorCode errorCode, string msg)
            : base(result, errorCode, msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public CIMUserAuthenticationException(AgentResult result, ErrorCode errorCode, string msg, Exception inner)
            : base(result, errorCode, msg, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        public CIMUserAuthenticationException(AgentResult result, string errorCode)
            : base(result, errorCode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        public CIMUserAuthenticationException(AgentResult result, string errorCode, string msg)
            : base(result, errorCode, msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public CIMUserAuthenticationException(AgentResult result, string errorCode, string msg, Exception inner)
            : base(result, errorCode, msg, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="CIMUserAuthenticationException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The info<see cref="SerializationInfo"/></param>
        /// <param name="context">The context<see cref="StreamingContext"/></param>
        protected CIMUserAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

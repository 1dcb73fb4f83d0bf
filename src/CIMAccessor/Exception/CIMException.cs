using System;
using System.Runtime.Serialization;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor
{
    /// <summary>
    /// Defines the <see cref="CIMException" />.
    /// </summary>
    [Serializable]
    public class CIMException : Exception
    {
        /// <summary>
        /// Gets the agent error result value.
        /// </summary>
        public AgentResult Result { get; set; }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        public CIMException()
        {
            // Both are set so the Message getter, which calls ErrorCode.ToString(), has an
            // ErrorCode to format even when no code was given.
            Result = AgentResult.Failed;
            ErrorCode = new ErrorCode();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        public CIMException(AgentResult result, ErrorCode errorCode)
        {
            Result = result;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        public CIMException(AgentResult result, ErrorCode errorCode, string msg)
            : base(msg)
        {
            Result = result;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The
        /// errorCode<see cref="ErrorCode"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public CIMException(AgentResult result, ErrorCode errorCode, string msg, Exception inner)
            : base(msg, inner)
        {
            Result = result;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        public CIMException(AgentResult result, string errorCode)
        {
            Result = result;
            ErrorCode = ErrorCode.Parse(errorCode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        public CIMException(AgentResult result, string errorCode, string msg)
            : base(msg)
        {
            Result = result;
            ErrorCode = ErrorCode.Parse(errorCode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class.
        /// </summary>
        /// <param name="result">The result<see cref="AgentResult"/></param>
        /// <param name="errorCode">The errorCode<see cref="string"/></param>
        /// <param name="msg">The msg<see cref="string"/></param>
        /// <param name="inner">The inner<see cref="Exception"/></param>
        public CIMException(AgentResult result, string errorCode, string msg, Exception inner)
            : base(msg, inner)
        {
            Result = result;
            ErrorCode = ErrorCode.Parse(errorCode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CIMException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The info<see cref="SerializationInfo"/></param>
        /// <param name="context">The context<see cref="StreamingContext"/></param>
        protected CIMException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // These keys must match the names written in GetObjectData. Renaming either side
            // breaks deserialization of instances serialized with the old names.
            Result = (AgentResult)info.GetValue("Result", typeof(AgentResult));
            ErrorCode = (ErrorCode)info.GetValue("ErrorCode", typeof(ErrorCode));
        }

        /// <summary>
        /// Gets a message that describes the current exception.
        /// </summary>
        public override string Message
        {
            get
            {
                // The suffix is built fresh on every read. For example, with base message
                // "Timeout" and Result Failed, this returns "Timeout [AgentResult: Failed,
                // ErrorCode: ...]".
                string suffix = " [AgentResult: " + Result.ToString() + ", ErrorCode: " + ErrorCode.ToString() + "]";
                // The Contains check keeps the suffix from being added twice. That happens when
                // the stored message was built from another exception's Message that already ends
                // with the same suffix.
                if (!base.Message.Contains(suffix))
                {
                    return base.Message + suffix;
                }
                return base.Message;
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see
        /// cref="SerializationInfo" /> with information about the exception.
        /// </summary>
        /// <param name="info">The
        /// info<see cref="SerializationInfo"/></param>
        /// <param name="context">The
        /// context<see cref="StreamingContext"/></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first. The extra values are added only when info is not
            // null, so a null info reaches the base call before this check.
            base.GetObjectData(info, context);
            if (info != null)
            {
                // The key names here are the ones the serialization constructor reads back.
                info.AddValue("Result", Result);
                info.AddValue("ErrorCode", ErrorCode);
            }
        }
    }
}

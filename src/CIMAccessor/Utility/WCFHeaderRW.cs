using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Welbetor.IA.daltaRix.ChronusENG.Log;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// Defines the <see cref="WCFHeaderRW" />.
    /// </summary>
    public class WCFHeaderRW : IWCFHeaderRW, IDisposable
    {
        /// <summary>
        /// Defines the WriteActionStr
        /// </summary>
        public const string WriteActionStr = "Write";

        /// <summary>
        /// Defines the ReadActionStr
        /// </summary>
        public const string ReadActionStr = "Read";

        /// <summary>
        /// Defines the LocalName
        /// </summary>
        public const string LocalName = "CIMAgentHeader";

        /// <summary>
        /// Defines the UriName
        /// </summary>
        public const string UriName = "WCFHeaderRW";

        /// <summary>
        /// Defines the logger
        /// </summary>
        private ILogger logger;

        /// <summary>
        /// Defines the scope
        /// </summary>
        private OperationContextScope scope;

        /// <summary>
        /// Defines the holder
        /// </summary>
        private WCFInfoHolder holder;

        /// <summary>
        /// Initializes a new instance of the <see cref="WCFHeaderRW"/> class.
        /// </summary>
        /// <param name="channel">The channel<see cref="IClientChannel"/></param>
        public WCFHeaderRW(IClientChannel channel)
        {
            // The logger is created before the null check, so it exists even when no scope is
            // opened.
            logger = LoggerManager.Instance.GetLoggerByObject(this);
            if (channel == null)
            {
                return;
            }
            // The scope makes this channel's context the current OperationContext on this thread
            // until Dispose. The Add and Get methods rely on that.
            scope = new OperationContextScope(channel as IContextChannel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WCFHeaderRW"/> class.
        /// </summary>
        /// <param name="channel">The channel<see cref="IClientChannel"/></param>
        /// <param name="holder_">The holder_<see
        /// cref="WCFInfoHolder"/></param>
        public WCFHeaderRW(IClientChannel channel, WCFInfoHolder holder_) : this(channel)
        {
            // this(channel) runs first, so the scope is already open when the holder is set. A
            // null holder is replaced by an empty one.
            holder = holder_ == null ? new WCFInfoHolder() : holder_;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WCFHeaderRW"/> class.
        /// </summary>
        /// <param name="holder_">The holder_<see cref="WCFInfoHolder"/></param>
        public WCFHeaderRW(WCFInfoHolder holder_ = null)
        {
            logger = LoggerManager.Instance.GetLoggerByObject(this);
            // This constructor opens no scope. The header methods then use whatever
            // OperationContext is current on the calling thread.
            holder = holder_ == null ? new WCFInfoHolder() : holder_;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            // The single-argument constructor leaves scope null when the channel is null, so
            // nothing is disposed. An OperationContextScope must be disposed on the thread that
            // created it, and nested scopes must be disposed in reverse order.
            if (scope != null)
            {
                scope.Dispose();
            }
        }

        /// <summary>
        /// Gets or sets the WCFHeaderInfo
        /// </summary>
        public WCFInfoHolder WCFHeaderInfo
        {
            get { return holder; }
            set { holder = value; }
        }

        /// <summary>
        /// The AddWCFHeader
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="ns">The ns<see cref="string"/></param>
        /// <param name="value">The value<see cref="object"/></param>
        public void AddWCFHeader(string name, string ns, object value)
        {
            // Both name and ns must be non-empty. The value is serialized into the header by the
            // data contract serializer.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(ns))
            {
                throw new ArgumentNullException("name or ns");
            }
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(name, ns, value));
        }

        /// <summary>
        /// The GetWCFtHeaderValue
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="ns">The ns<see cref="string"/></param>
        /// <param name="ignoreException">The ignoreException<see
        /// cref="bool"/></param>
        /// <returns>The <see cref="string"/></returns>
        /// <exception cref="Exception">Exception e. </exception>
        public string GetWCFtHeaderValue(string name, string ns, bool ignoreException = true)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(ns))
            {
                throw new ArgumentNullException("name or ns");
            }

            try
            {
                // GetHeader throws when the header is absent. With ignoreException the result is
                // an empty string, so a missing header cannot be told apart from an empty value.
                return OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(name, ns);
            }
            catch (Exception exception)
            {
                logger.Warn(string.Format(CultureInfo.InvariantCulture, "Failed to read WCF Header. name={0}, ns={1}, stack trace={2}",
                    name,
                    ns,
                    exception.StackTrace));
                if (ignoreException)
                {
                    return string.Empty;
                }
                throw;
            }
        }

        /// <summary>
        /// The AddWCFHeaders
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="ns">The ns<see cref="string"/></param>
        /// <param name="value">The value<see cref="IDictionary{string,
        /// string}"/></param>
        public void AddWCFHeaders(string name, string ns, IDictionary<string, string> value)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(ns))
            {
                throw new ArgumentNullException("name or ns");
            }
            OperationContext.Current.OutgoingMessageHeaders.Add(MessageHeader.CreateHeader(name, ns, value));
        }

        /// <summary>
        /// The GeWCFtHeaderValues
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="ns">The ns<see cref="string"/></param>
        /// <param name="ignoreException">The ignoreException<see
        /// cref="bool"/></param>
        /// <returns>The <see cref="IDictionary{string, string}"/></returns>
        /// <exception cref="Exception">Exception e. </exception>
        public IDictionary<string, string> GeWCFtHeaderValues(string name, string ns, bool ignoreException = true)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(ns))
            {
                throw new ArgumentNullException("name or ns");
            }

            try
            {
                // A missing or unreadable header gives an empty dictionary when ignoreException is
                // true.
                return OperationContext.Current.IncomingMessageHeaders.GetHeader<IDictionary<string, string>>(name, ns);
            }
            catch (Exception exception)
            {
                logger.Warn(string.Format(CultureInfo.InvariantCulture, "Failed to read WCF Header. name={0}, ns={1}, stack trace={2}",
                    name,
                    ns,
                    exception.StackTrace));
                if (ignoreException)
                {
                    return new Dictionary<string, string>();
                }
                throw;
            }
        }

        /// <summary>
        /// The WriteHeaderByWCFHolder
        /// </summary>
        /// <param name="methodName">The methodName<see cref="string"/></param>

        public void WriteHeaderByWCFHolder(string methodName = null)
        {
            // The channel-only constructor leaves holder unset, so this throws unless
            // WCFHeaderInfo was assigned first.
            if (holder == null)
            {
                throw new ArgumentNullException("holder");
            }
            // The writer and the reader both use the LocalName/UriName pair. Changing either
            // constant breaks interop with the other side.
            AddWCFHeaders(LocalName, UriName, holder.InputWCFHeader);
            RecordLog(WriteActionStr, methodName, holder.InputWCFHeader);
        }

        /// <summary>
        /// The ReadHeaderToWCFHolder
        /// </summary>
        /// <param name="methodName">The methodName<see cref="string"/></param>
        /// <param name="ignoreException">The ignoreException<see cref="bool"/></param>
        public void ReadHeaderToWCFHolder(string methodName, bool ignoreException = true)
        {
            if (holder == null)
            {
                throw new ArgumentNullException("holder");
            }
            var headerValues = GeWCFtHeaderValues(LocalName, UriName, ignoreException);
            // Add throws on a duplicate or null methodName, so each method name can be read only
            // once per holder.
            holder.OutputWCFHeader.Add(methodName, headerValues);
            RecordLog(ReadActionStr, methodName, headerValues);
        }

        /// <summary>
        /// The RecordLog
        /// </summary>
        /// <param name="actionStr">The actionStr<see cref="string"/></param>
        /// <param name="methodName">The methodName<see cref="string"/></param>
        /// <param name="paramName2Value">The paramName2Value<see
        /// cref="IDictionary{string, string}"/></param>
        private void RecordLog(string actionStr, string methodName, IDictionary<string, string> paramName2Value)
        {
            // For example, {"PC_Name":"A","Request_Id":"7"} read for GetPCInfo logs "Read
            // WCFHeader:[GetPCInfo]PC_Name=A,Request_Id=7". A null dictionary throws here.
            var pairs = paramName2Value.Select(p => string.Format(CultureInfo.InvariantCulture, "{0}={1}", p.Key, p.Value)).ToArray();
            logger.Debug(string.Format(CultureInfo.InvariantCulture, "{0} WCFHeader:[{1}]{2}", actionStr, methodName, string.Join(",", pairs)));
        }
    }
}

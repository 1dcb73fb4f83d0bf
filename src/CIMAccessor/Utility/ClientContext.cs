/*
 * Returns the remote address of the caller of the current WCF service operation, or null when
 * called outside an operation or when no remote endpoint property is present.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility
{
    /// <summary>
    /// Defines the <see cref="ClientContext" />.
    /// </summary>
    public class ClientContext : IClientContext
    {
        /// <summary>
        /// The GetIPAddress
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public string GetIPAddress()
        {
            if (OperationContext.Current != null)
            {
                var properties = OperationContext.Current.IncomingMessageProperties;
                if (properties != null)
                {
                    // The as cast gives null if the property has some other type, and the method
                    // then falls through to return null.
                    var endpoint = properties[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                    if (endpoint != null)
                    {
                        return (endpoint).Address;
                    }

                }
            }
            return null;
        }
    }
}

/*
 * WCF client for ICIMAccessorService built on ClientBase: the binding and endpoint come from the
 * constructor, and each operation passes its argument to the channel unchanged and returns the
 * channel's result.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System.ServiceModel;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using System.ServiceModel.Channels;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
    using System.ServiceModel.Description;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
    using System.Security.Principal;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;

    public class CIMAccessorServiceProxy : ClientBase<ICIMAccessorService>, ICIMAccessorService
    {
        #region ctor
        /// <summary>
        /// Binding and remoteAddress go straight to ClientBase; CIMAccessorServiceProxyFactory
        /// supplies a NetTcpBinding and a localhost address.
        /// </summary>
        public CIMAccessorServiceProxy(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }
        #endregion ctor

        #region ICIMAccessorService
        public GetAgentStatusRetVal GetAgentStatus(AgentAccessArgs args)
        {
            return this.Channel.GetAgentStatus(args);
        }

        public GetPCInfoRetVal GetPCInfo(GetPCInfoArgs args)
        {
            return this.Channel.GetPCInfo(args);
        }
        #endregion
    }
}

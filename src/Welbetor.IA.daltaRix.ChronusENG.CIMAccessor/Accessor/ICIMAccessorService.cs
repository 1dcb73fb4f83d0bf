/*
 * WCF service contract with two operations, GetAgentStatus and GetPCInfo;
 * CIMAccessorServiceAccessor invokes them on its proxy by these exact method names.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System.ServiceModel;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using System.Security.AccessControl;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;

    [ServiceContract]
    public interface ICIMAccessorService
    {
        [OperationContract]
        GetAgentStatusRetVal GetAgentStatus(AgentAccessArgs args);

        [OperationContract]
        GetPCInfoRetVal GetPCInfo(GetPCInfoArgs args);
    }
}

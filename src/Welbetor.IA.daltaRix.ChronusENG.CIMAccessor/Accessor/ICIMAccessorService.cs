namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System.ServiceModel;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
    using argsA = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
    using lib = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
    using dm = Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
    using System.Security.AccessControl;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;

    [ServiceContract]
    public interface ICIMAccessorService
    {
        [OperationContract]
        GetAgentStatusRetVal GetAgentStatus(argsA.AgentAccessArgs args);

        [OperationContract]
        GetPCInfoRetVal GetPCInfo(argsA.GetPCInfoArgs args);
    }
}

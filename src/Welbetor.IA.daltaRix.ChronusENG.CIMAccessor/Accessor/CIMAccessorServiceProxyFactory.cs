/*
 * Builds a proxy for the service on the local machine, reading the port and NetTcpBinding from
 * CIMAgentConfiguration4Client and logging the binding's buffer size and timeouts.
 */
namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    using System.ServiceModel;
    using Welbetor.IA.daltaRix.ChronusENG.Log;
    using System.ServiceModel.Security;
    using System.Security.Principal;
    using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;

    public class CIMAccessorServiceProxyFactory : ICIMAccessorServiceProxyFactory
    {
        public ICIMAccessorService Create()
        {
			string machineName = "localhost";

			var config = new CIMAgentConfiguration4Client();
			int port;
			NetTcpBinding bind;
			config.GetCIMAccessorBinding(out port, out bind);

			var logger = Log.LoggerManager.Instance.GetLoggerByObject(this);
			logger.Info(string.Format("NetTcpBinding.MaxBufferSize:{0}", bind.MaxBufferSize));
			logger.Info(string.Format("NetTcpBinding.OpenTimeout:{0}", bind.OpenTimeout));
			logger.Info(string.Format("NetTcpBinding.CloseTimeout:{0}", bind.CloseTimeout));
			logger.Info(string.Format("NetTcpBinding.SendTimeout:{0}", bind.SendTimeout));

			var address = new EndpointAddress(string.Format("net.tcp://{0}:{1}/Welbetor/CIMAccessorService", machineName, port));

            var proxy = new CIMAccessorServiceProxy(bind, address);

            // Impersonation lets the service act as the calling Windows identity on local
            // resources.
            proxy.ClientCredentials.Windows.AllowedImpersonationLevel = TokenImpersonationLevel.Impersonation;

            return proxy;
        }
    }
}

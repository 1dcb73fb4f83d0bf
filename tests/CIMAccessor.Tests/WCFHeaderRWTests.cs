/*
 * Hosts a WCF service on localhost and checks that header values put into a WCFInfoHolder on the
 * client reach the service, and that headers read after the call are stored back in the holder.
 * HeaderEcho reads the incoming headers with WCFHeaderRW and returns them as sorted key=value
 * pairs. The test writes headers before the call and reads them after it, all inside one
 * WCFHeaderRW scope.
 */
using System.Linq;
using System.ServiceModel;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Utility;
using Xunit;

[ServiceContract]
public interface IHeaderEcho
{
    [OperationContract]
    string Echo();
}

/// <summary>
/// A service operation that reads the caller's header values with <see cref="WCFHeaderRW"/>.
/// </summary>
public class HeaderEcho : IHeaderEcho
{
    public string Echo()
    {
        // Reads under the shared LocalName and UriName, so the client and the service look in the
        // same header.
        var values = new WCFHeaderRW().GeWCFtHeaderValues(WCFHeaderRW.LocalName, WCFHeaderRW.UriName);
        return string.Join(",", values.OrderBy(v => v.Key).Select(v => v.Key + "=" + v.Value));
    }
}

public class WCFHeaderRWTests
{
    [Fact]
    public void TheCallersHeaderValuesReachTheService()
    {
        int port;
        NetTcpBinding binding;
        // The binding comes from the client configuration, so the host and the channel use the
        // same settings.
        new CIMAgentConfiguration4Client().GetCIMAccessorBinding(out port, out binding);
        var address = "net.tcp://localhost:34498/Welbetor/HeaderEcho";
        var host = new ServiceHost(typeof(HeaderEcho));
        host.AddServiceEndpoint(typeof(IHeaderEcho), binding, address);
        host.Open();
        try
        {
            var channel = new ChannelFactory<IHeaderEcho>(binding, address).CreateChannel();
            var holder = new WCFInfoHolder();
            holder.AddHeaderArgs(WCFInfoHolder.WCFHeader_PC_Name, "PC1");
            holder.AddHeaderArgs(WCFInfoHolder.WCFHeader_Request_Id, "42");
            string echoed;
            using (var headers = new WCFHeaderRW((IClientChannel)channel, holder))
            {
                // Headers are written for the Echo operation before the call and read into the
                // holder after it, while the WCFHeaderRW is still open.
                headers.WriteHeaderByWCFHolder("Echo");
                echoed = channel.Echo();
                headers.ReadHeaderToWCFHolder("Echo");
            }
            ((IClientChannel)channel).Close();

            // The service sees the keys PC_Name and Request_Id with the values set on the holder.
            Assert.Equal("PC_Name=PC1,Request_Id=42", echoed);
            Assert.NotNull(holder.OutputWCFHeader["Echo"]);

            var noChannel = new WCFInfoHolder();
            // With a null channel, reading still leaves an empty entry for Echo rather than none.
            new WCFHeaderRW(null, noChannel).ReadHeaderToWCFHolder("Echo");
            Assert.Empty(noChannel.OutputWCFHeader["Echo"]);
        }
        finally
        {
            // Closing in finally frees the port even when an assertion fails.
            host.Close();
        }
    }
}

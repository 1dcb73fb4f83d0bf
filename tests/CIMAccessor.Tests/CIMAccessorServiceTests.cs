using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAgent.Utility;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
using Xunit;

/// <summary>
/// GetAgentStatus and GetPCInfo through the CIMAccessorService stand-in, hosted in the test process.
/// </summary>
public class CIMAccessorServiceTests : StandInData
{
    /// <summary>
    /// Not readonly, because the configuration test closes and reopens it on another port; xUnit
    /// builds a new instance per test, so each test opens its own host, and Dispose must close it
    /// before the next test binds the same port.
    /// </summary>
    private ServiceHost host = CIMAccessorService.Open();

    private readonly ICIMAccessor accessor = new CIMAccessorFactory("AD1", new ProjectId("P1")).GetAccessor();

    /// <summary>
    /// An empty errorCode writes ErrorCode='', as a successful agent reports it.
    /// </summary>
    private void WriteStatus(string address, string status, string errorCode = "")
    {
        // The AV revision has no CimRevision attribute, which is why the expected text for it ends
        // in a space.
        Write("agents/" + address + "/AgentStatus.xml", "<AgentStatus Status='" + status + "' ErrorCode='" + errorCode + @"'>
  <CommonRevision>R1.03.00</CommonRevision>
  <Revisions>
    <Revision Type='CIM' Revision='0103' IsEnableRevInf='true' CimRevision='R1.03.00'/>
    <Revision Type='AV' Revision='0002' IsEnableRevInf='false'/>
  </Revisions>
</AgentStatus>");
    }

    /// <summary>
    /// The host is closed before base.Dispose.
    /// </summary>
    public override void Dispose()
    {
        host.Close();
        base.Dispose();
    }

    [Fact]
    public void GetAgentStatusReadsTheAgentsStatus()
    {
        WriteStatus("PC1", "Success");

        var status = accessor.GetAgentStatus("PC1");

        Assert.True(status.IsEnable);
        Assert.Equal("R1.03.00", status.Revision);
        Assert.Equal(new[] { "CIM 0103 True R1.03.00", "AV 0002 False " },
            status.Revisions.Select(r => string.Join(" ", r.Type, r.Revision, r.IsEnableRevInf, r.CimRevision)));
        Assert.False(accessor.GetAgentStatus("PC2").IsEnable);
    }

    [Fact]
    public void AFailedStatusThrowsByItsErrorCategory()
    {
        // 0002-0001 lies in ADServerUserAuthDetailCategory (category 0002, detail 0), so an
        // authentication exception is expected.
        WriteStatus("PC1", "Failed", ErrorCodeDetailCIMAgent.ADServerCommunicationError.ToString());
        // 0003-0005 lies in AccesorServiceAccessDetailCategory, giving a plain CIMException.
        WriteStatus("PC2", "Failed", ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError.ToString());
        // 0001-0001 is in neither category, so no exception is expected, only a disabled status.
        WriteStatus("PC3", "Failed", ErrorCodeDetailCIMAgent.InternalError.ToString());

        var authentication = Assert.Throws<CIMUserAuthenticationException>(() => accessor.GetAgentStatus("PC1"));
        Assert.Equal(ErrorCodeDetailCIMAgent.ADServerCommunicationError.ToString(), authentication.ErrorCode.ToString());
        // The binary round trip checks that the exception keeps its Result and ErrorCode through
        // serialization; ErrorCode is marked Serializable for this.
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, authentication);
        stream.Position = 0;
        var deserialized = (CIMUserAuthenticationException)new BinaryFormatter().Deserialize(stream);
        Assert.Equal(AgentResult.Failed, deserialized.Result);
        Assert.Equal(authentication.ErrorCode.ToString(), deserialized.ErrorCode.ToString());
        var accessError = Assert.Throws<CIMException>(() => accessor.GetAgentStatus("PC2"));
        Assert.Equal(ErrorCodeDetailCIMAgent.AccessorServiceTimeoutError.ToString(), accessError.ErrorCode.ToString());
        Assert.False(accessor.GetAgentStatus("PC3").IsEnable);
    }

    [Fact]
    public void GetPCInfoReturnsTheAgentsDataAttachmentsAndAdditionalData()
    {
        // The expected product names at the asserts below come from this shared agent data.
        foreach (var file in PCInfoXmlTests.AgentData())
        {
            Write("agents/PC1/" + file.Key + ".xml", file.Value);
        }
        Write("agents/PC1/Attachments/setup.log", "installed");
        Write("agents/PC1/Attachments/app.ini", "[app]");
        Write("agents/PC1/AdditionalData/SystemDefine/system.dat", "S");
        Write("agents/PC1/AdditionalData/UserDefine/user.dat", "U");
        // system.dat also exists under SystemDefine, so the All view is expected to hold only the
        // two distinct names, system.dat and user.dat.
        Write("agents/PC1/AdditionalData/UserDefine/system.dat", "S2");
        IDictionary<string, string> attachments;
        IDictionary<AdditionalDataType, IDictionary<string, byte[]>> additionalData;

        var pcInfo = XElement.Parse(accessor.GetPCInfo("PC1", AdditionalDataType.All, out attachments, out additionalData));

        Assert.Equal("Success", (string)pcInfo.Attribute("Status"));
        Assert.Equal("Box", (string)pcInfo.Element("ProductName"));
        Assert.Equal("KB123", (string)pcInfo.Element("Children").Element("KnowledgeBases").Element("PCComponent").Element("ProductName"));
        Assert.Equal("installed", attachments["setup.log"]);
        // Exactly the two files in Attachments are expected.
        Assert.Equal(2, attachments.Count);
        Assert.Equal("S", Encoding.UTF8.GetString(additionalData[AdditionalDataType.SystemDefine]["system.dat"]));
        Assert.Equal("U", Encoding.UTF8.GetString(additionalData[AdditionalDataType.UserDefine]["user.dat"]));
        Assert.Equal(new[] { "system.dat", "user.dat" }, additionalData[AdditionalDataType.All].Keys.OrderBy(k => k));

        // PC2 has no folder, so the error XML still uses PCInfo as its top element.
        pcInfo = XElement.Parse(accessor.GetPCInfo("PC2", AdditionalDataType.All, out attachments, out additionalData));
        Assert.Equal("PCInfo", pcInfo.Name.LocalName);
        Assert.Equal("Failed", (string)pcInfo.Attribute("Status"));
    }

    [Fact]
    public void TheConfigurationFileSetsTheBindingAndPort()
    {
        // The file is deleted in finally so the other tests keep reading the default
        // configuration.
        var config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "Welbetor", "IA", "daltaRix", "Products", "CIMAgent", "Config", CIMAgentConfiguration4Client.Name);
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        // 'MaxValue' is expected to map to int.MaxValue for sizes and to TimeSpan.MaxValue for
        // timeouts.
        File.WriteAllText(config, @"<CIMAgentConfiguration>
  <CIMAgentService><ServerBinding PortNumber='34499'/></CIMAgentService>
  <CIMAccessor><ClientBinding MaxBufferSize='MaxValue' OpenTimeout='00:00:07' CloseTimeout='00:00:08' SendTimeout='MaxValue'/></CIMAccessor>
</CIMAgentConfiguration>");
        try
        {
            int port;
            NetTcpBinding binding;
            new CIMAgentConfiguration4Client().GetCIMAccessorBinding(out port, out binding);
            Assert.Equal(34499, port);
            Assert.Equal(int.MaxValue, binding.MaxBufferSize);
            Assert.Equal(TimeSpan.FromSeconds(7), binding.OpenTimeout);
            Assert.Equal(TimeSpan.FromSeconds(8), binding.CloseTimeout);
            Assert.Equal(TimeSpan.MaxValue, binding.SendTimeout);

            // The host must be reopened to read the new port; the accessor, built before the file
            // existed, is still expected to reach it at 34499.
            host.Close();
            host = CIMAccessorService.Open();
            Assert.Equal(34499, host.Description.Endpoints[0].Address.Uri.Port);
            WriteStatus("PC1", "Success");
            Assert.True(accessor.GetAgentStatus("PC1").IsEnable);
        }
        finally
        {
            File.Delete(config);
        }
    }
}

/// <summary>
/// No host is opened here, so the call finds no listener.
/// </summary>
public class NoCIMAccessorServiceTests
{
    [Fact]
    public void NoServiceGivesACommunicationError()
    {
        var accessor = new CIMAccessorFactory("AD1", new ProjectId("P1")).GetAccessor();

        var error = Assert.Throws<CIMException>(() => accessor.GetAgentStatus("PC1"));

        // Assert.Same requires the shared static ErrorCode instance, not just an equal code.
        Assert.Same(ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError, error.ErrorCode);
    }

    [Fact]
    public void ABrokenChannelIsAbortedAndReconnected()
    {
        var channel = new BrokenChannel();

        var error = Assert.Throws<CIMException>(() =>
            new CIMAccessorServiceAccessor(channel).GetAgentStatus(new AgentAccessArgs("AD1", new ProjectId("P1"), "PC1")));

        Assert.Same(ErrorCodeDetailCIMAgent.AccessorServiceCommunicationError, error.ErrorCode);
        // One first try plus MaxRetryCount (3) retries gives 4 channels: RetryChecker allows
        // retries while its count is below 3.
        Assert.Equal(1 + RetryChecker.MaxRetryCount, channel.Created);
    }
}

/// <summary>
/// An open channel whose connection broke: its calls and its Close throw a CommunicationException.
/// </summary>
public class BrokenChannel : ICIMAccessorServiceProxyFactory, ICIMAccessorService, ICommunicationObject
{
    public int Created;

    /// <summary>
    /// Declared only to satisfy ICommunicationObject; they are never raised.
    /// </summary>
    public event EventHandler Closed, Closing, Faulted, Opened, Opening;

    /// <summary>
    /// Reporting Opened makes the accessor try Close, which throws, so it has to fall back to
    /// Abort.
    /// </summary>
    public CommunicationState State => CommunicationState.Opened;

    public ICIMAccessorService Create() { Created++; return this; }

    public GetAgentStatusRetVal GetAgentStatus(AgentAccessArgs args) => throw new CommunicationException("broken");

    public GetPCInfoRetVal GetPCInfo(GetPCInfoArgs args) => throw new CommunicationException("broken");

    public void Close() => throw new CommunicationException("broken");

    public void Abort() { }

    public void Close(TimeSpan timeout) => throw new NotSupportedException();

    public IAsyncResult BeginClose(AsyncCallback callback, object state) => throw new NotSupportedException();

    public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();

    public void EndClose(IAsyncResult result) => throw new NotSupportedException();

    public void Open() => throw new NotSupportedException();

    public void Open(TimeSpan timeout) => throw new NotSupportedException();

    public IAsyncResult BeginOpen(AsyncCallback callback, object state) => throw new NotSupportedException();

    public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();

    public void EndOpen(IAsyncResult result) => throw new NotSupportedException();
}

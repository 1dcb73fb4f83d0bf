using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Xunit;

public class PCInfoByWMITests : StandInData
{
    private const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

    public PCInfoByWMITests()
    {
        Write("adserver/AD1.txt", "P1\nP2\n");
        // Expected results: the full-width "１０" becomes "10"; HDDSize is 1000 + 500 = 1500,
        // leaving out the DriveType 2 disk; the +540-minute offset becomes +09:00; only the two
        // IPEnabled adapters appear; the SystemComponent and ParentDisplayName keys are left out.
        Write("wmi/PC1.xml", @"<WMI>
  <Win32_OperatingSystem><Caption>Microsoft Windows １０ Pro</Caption><CSDVersion>Service Pack 1</CSDVersion>
    <InstallDate>20200115103000.000000+540</InstallDate></Win32_OperatingSystem>
  <Win32_LogicalDisk><Size>1000</Size><DriveType>3</DriveType></Win32_LogicalDisk>
  <Win32_LogicalDisk><Size>500</Size><DriveType>3</DriveType></Win32_LogicalDisk>
  <Win32_LogicalDisk><Size>64</Size><DriveType>2</DriveType></Win32_LogicalDisk>
  <Win32_NetworkAdapterConfiguration><IPEnabled>True</IPEnabled><IPAddress>10.0.0.5</IPAddress><IPAddress>fe80::a</IPAddress>
    <MACAddress>aa:bb:cc:dd:ee:ff</MACAddress></Win32_NetworkAdapterConfiguration>
  <Win32_NetworkAdapterConfiguration><IPEnabled>True</IPEnabled><IPAddress>192.168.1.5</IPAddress></Win32_NetworkAdapterConfiguration>
  <Win32_NetworkAdapterConfiguration><IPEnabled>False</IPEnabled></Win32_NetworkAdapterConfiguration>
  <Key Path='" + Uninstall + @"Plain'><String Name='DisplayName'>Plain App</String><String Name='InstallDate'>20210304</String></Key>
  <Key Path='" + Uninstall + @"Part'><String Name='DisplayName'>System Part</String><DWORD Name='SystemComponent'>1</DWORD></Key>
  <Key Path='" + Uninstall + @"Child'><String Name='DisplayName'>Update</String><String Name='ParentDisplayName'>Plain App</String></Key>
</WMI>");
    }

    /// <summary>
    /// adServer defaults to AD1, the one server with a project list.
    /// </summary>
    private static XElement GetPCInfoByWMI(string projectId, string address, string adServer = "AD1")
    {
        IDictionary<string, string> attachments;
        var xml = new CIMAccessorFactory(adServer, new ProjectId(projectId)).GetAccessor().GetPCInfoByWMI(address, out attachments);
        return XElement.Parse(xml);
    }

    [Fact]
    public void ReadsTheTargetPCsWMIAndRegistry()
    {
        var pcInfo = GetPCInfoByWMI("P2", "PC1");

        Assert.Equal("PCInfo", pcInfo.Name.LocalName);
        Assert.Equal("Success", (string)pcInfo.Attribute("Status"));
        Assert.Equal("1500", (string)pcInfo.Element("HDDSize"));
        Assert.Equal("Microsoft Windows 10 Pro Service Pack 1", (string)pcInfo.Element("OSName"));
        Assert.Equal("2020-01-15T10:30:00+09:00", (string)pcInfo.Element("InstallDate"));
        // The IPv6 address is expected in upper case, joined to the IPv4 one with a comma.
        Assert.Equal(new[] { "10.0.0.5,FE80::A", "192.168.1.5" }, pcInfo.Elements("Network").Select(n => (string)n.Element("IPAddress")));
        var software = pcInfo.Element("Children").Element("Softwares").Elements("PCComponent").Single();
        Assert.Equal("Plain App", (string)software.Element("ProductName"));
        // The registry's yyyyMMdd value 20210304 is expected back as 2021-03-04.
        Assert.Equal("2021-03-04", (string)software.Element("InstallDate"));
    }

    [Theory]
    [InlineData("P3", "AD1")] // the AD server does not list the project
    [InlineData("P1", "AD2")] // the AD server cannot be reached
    public void NoAccessRightGivesAPermissionError(string projectId, string adServer)
    {
        var pcInfo = GetPCInfoByWMI(projectId, "PC1", adServer);

        Assert.Equal("PCInfo", pcInfo.Name.LocalName);
        Assert.Equal("PermissionError", (string)pcInfo.Attribute("Status"));
        Assert.Null(pcInfo.Element("Children"));
    }

    [Fact]
    public void AnUnreachablePCGivesFailed()
    {
        // PC2 has no WMI file, so the data cannot be read and the result has no HDDSize.
        var pcInfo = GetPCInfoByWMI("P1", "PC2");

        Assert.Equal("Failed", (string)pcInfo.Attribute("Status"));
        Assert.Null(pcInfo.Element("HDDSize"));
    }
}

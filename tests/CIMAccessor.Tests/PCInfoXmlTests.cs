/*
 * Checks that PCInfoXml turns a dictionary of per-section XML strings, keyed by section name, into
 * one PC element whose attributes, Children sections and Network elements carry the section
 * values. AgentData builds a full set of sections. The first test reads each value back from the
 * parsed output of GetXml. The second removes one section and changes the AV11000 status to show
 * how the root Status is derived from the section statuses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result;
using Xunit;

public class PCInfoXmlTests
{
    /// <summary>
    /// An agent's data files, as the CIM Agent writes them.
    /// </summary>
    public static IDictionary<string, string> AgentData(string avStatus = "Success")
    {
        // WmiInfo is built by concatenation so its four adapter configurations and four adapters
        // share the indices 0 to 3, and each adapter's PNPDeviceID, PCI\0 to PCI\3, matches one
        // Win32_PnPEntity entry below. The avStatus argument goes only into the AV11000 Status
        // attribute, so a caller can make that single section report another result.
        return new Dictionary<string, string>()
        {
            { "WmiInfo", @"<WmiInfo Revision='R1.03.00' Status='Success'>
  <Win32_ComputerSystemProduct><Win32_ComputerSystemProduct index='0'><Name>Box</Name></Win32_ComputerSystemProduct></Win32_ComputerSystemProduct>
  <Win32_NetworkAdapterConfiguration>" + string.Concat(Enumerable.Range(0, 4).Select(i =>
            "<Win32_NetworkAdapterConfiguration><Index>" + i + "</Index><IPEnabled>True</IPEnabled><IPAddress>10.0.0." + i + "</IPAddress></Win32_NetworkAdapterConfiguration>")) + @"
  </Win32_NetworkAdapterConfiguration>
  <Win32_NetworkAdapter>" + string.Concat(Enumerable.Range(0, 4).Select(i =>
            "<Win32_NetworkAdapter><Index>" + i + "</Index><PNPDeviceID>PCI\\" + i + "</PNPDeviceID></Win32_NetworkAdapter>")) + @"
  </Win32_NetworkAdapter>
  <Win32_PnPEntity>
    <Win32_PnPEntity><PNPDeviceID>PCI\0</PNPDeviceID><HardwareID>PCI\VEN_1281&amp;DEV_0003</HardwareID></Win32_PnPEntity>
    <Win32_PnPEntity><PNPDeviceID>PCI\1</PNPDeviceID><HardwareID>PCI\VEN_1281&amp;DEV_001C</HardwareID></Win32_PnPEntity>
    <Win32_PnPEntity><PNPDeviceID>PCI\2</PNPDeviceID><HardwareID>PCI\VEN_8086</HardwareID><Description>Welbetor Vnet Adapter</Description></Win32_PnPEntity>
    <Win32_PnPEntity><PNPDeviceID>PCI\3</PNPDeviceID><HardwareID>PCI\VEN_1281&amp;DEV_0001</HardwareID><Description>NIC</Description></Win32_PnPEntity>
  </Win32_PnPEntity>
</WmiInfo>" },
            { "InstalledSoftware", "<InstalledSoftware Status='Success'><Software><DisplayName>App</DisplayName></Software></InstalledSoftware>" },
            { "KB", "<KB Status='Success'><KB><Title>KB123</Title><Date>2021-01-02</Date></KB></KB>" },
            { "Devices", "<Devices Status='Success'><Device><ProductName Index='2'>Card</ProductName><Class>Net</Class></Device></Devices>" },
            { "Patches", "<Patches Status='Success'><Patch DisplayName='Fix' VersionString='1.1' Publisher='W'/></Patches>" },
            { "AV11000", "<AV11000 Status='" + avStatus + "'><EngineVersion>5.8</EngineVersion></AV11000>" },
            { "Licenses", "<Licenses Status='Success'><License><Name>Lic</Name><ProjectID>P1</ProjectID></License></Licenses>" },
            { "ConditionFile", "<condition><securityversion>R2</securityversion></condition>" },
            { "AdditionalData", "<AdditionalDataSet><AdditionalData Name='extra' Type='UserDefine' Status='Success'/></AdditionalDataSet>" },
        };
    }

    [Fact]
    public void AgentDataGivesEverySection()
    {
        // GetXml returns a string, so it is parsed before querying; the name PC9 and the Success
        // result are passed alongside the sections.
        var pcInfo = XElement.Parse(new PCInfoXml(AgentData(), "PC9", AgentResult.Success, true).GetXml());
        var children = pcInfo.Element("Children");

        Assert.Equal("Success", (string)pcInfo.Attribute("Status"));
        Assert.Equal("R1.03.00", (string)pcInfo.Attribute("Revision"));
        Assert.Equal("Box", (string)pcInfo.Element("ProductName"));
        // SecurityVersion is taken from the ConditionFile section's securityversion element, even
        // though that section carries no Status attribute.
        Assert.Equal("R2", (string)pcInfo.Element("SecurityVersion"));
        Assert.Equal("App", (string)children.Element("Softwares").Element("PCComponent").Element("ProductName"));
        Assert.Equal("KB123", (string)children.Element("KnowledgeBases").Element("PCComponent").Element("ProductName"));
        // A device name joins ProductName with its Index attribute, so Card with Index='2' is
        // expected as Card(2).
        Assert.Equal("Card(2)", (string)children.Element("Devices").Element("PCComponent").Element("ProductName"));
        // A patch name joins the DisplayName and VersionString attributes, so Fix and 1.1 give
        // Fix(1.1).
        Assert.Equal("Fix(1.1)", (string)children.Element("Patches").Element("PCComponent").Element("ProductName"));
        // AV11000 and Licenses keep their own inner elements instead of being wrapped as
        // PCComponent entries.
        Assert.Equal("5.8", (string)children.Element("AV11000").Element("EngineVersion"));
        Assert.Equal("P1", (string)children.Element("Licenses").Element("License").Element("ProjectID"));
        // AdditionalDataSet sits directly under the root, not under Children.
        Assert.Equal("extra", (string)pcInfo.Element("AdditionalDataSet").Element("AdditionalData").Attribute("Name"));
        // One Network element per adapter is expected, in index order 0 to 3, each with the type
        // PCInfoXml derives from the PnP entry that shares its PNPDeviceID.
        Assert.Equal(new[] { "ControlBus", "OpenBusVnet", "ControlBus", "OpenBus" },
            pcInfo.Elements("Network").Select(n => (string)n.Attribute("Type")));
    }

    [Fact]
    public void RootStatusIsTheWorstOfAll()
    {
        var data = AgentData();
        // With Licenses missing, a Licenses child still appears, marked Failed, and that section
        // alone drives the root Status to Failed.
        data.Remove("Licenses");

        var pcInfo = XElement.Parse(new PCInfoXml(data, "PC9", AgentResult.Success, true).GetXml());

        Assert.Equal("Failed", (string)pcInfo.Attribute("Status"));
        Assert.Equal("Failed", (string)pcInfo.Element("Children").Element("Licenses").Attribute("Status"));

        // Here AV11000 reports Busy next to the Failed Licenses section and the root takes Busy,
        // so Busy outranks Failed when the root status is chosen.
        data = AgentData("Busy");
        data.Remove("Licenses");
        pcInfo = XElement.Parse(new PCInfoXml(data, "PC9", AgentResult.Success, true).GetXml());
        Assert.Equal("Busy", (string)pcInfo.Attribute("Status"));
    }
}

/*
 * Assembles the PCInfo document for one target PC from agent files held in the base class's data
 * dictionary, under keys such as WmiInfo, ConditionFile, InstalledSoftware and KB. GetXml writes
 * root attributes, hardware and OS values taken from the WMI output, security and network entries,
 * and a Children element with software and, for agents, further component lists. After closing the
 * writer it recomputes the root Status from every Status attribute in the result. An exception is
 * logged and yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result
{
    public class PCInfoXml : ResultXml
    {
        /// <summary>
        /// When false, Children holds only software information, and the knowledge base, device,
        /// patch, AV, license and additional data sections are left out.
        /// </summary>
        private bool isAgent = true;

        /// <summary>
        /// PCInfoXMLを生成するコンストラクタ。
        /// </summary>
        /// <param name="data"></param>
        /// <param name="ipAddress"></param>
        /// <param name="status"></param>
        /// <param name="isAgent"></param>
        public PCInfoXml(IDictionary<string, string> data, string ipAddress, AgentResult status, bool isAgent = true) : base(data, ipAddress, status)
        {
            this.isAgent = isAgent;
        }

        /// <summary>
        /// 生成したXMLを返します。
        /// </summary>
        /// <param name="key">XMLファイル取得に利用されるKeyです。</param>
        /// <returns></returns>
        public override string GetXml(string key = "")
        {

            try
            {
                // CreateXmlWriter returns false if a writer is already open. In that case nothing
                // is written and the method falls through to return an empty string.
                if (CreateXmlWriter())
                {
                    using (WriteStartElement(Element_PCInfo))
                    {
                        // A non-empty key takes the root Status from that agent file's root
                        // Status, defaulting to Failed. An empty key uses the status given to the
                        // constructor.
                        WriteRootAttribute(key);
                        WriteAttributeRevision("WmiInfo");

                        WriteElementString(Element_ProductName, "WmiInfo", "//Win32_ComputerSystemProduct/Name/text()");
                        WriteElementString(Element_Version, "WmiInfo", "//Win32_ComputerSystemProduct/Version/text()");
                        WriteElementString(Element_Vendor, "WmiInfo", "//Win32_ComputerSystemProduct/Vendor/text()");
                        WriteElementString(Element_SerialNumber, "WmiInfo", "//Win32_ComputerSystemProduct/IdentifyingNumber/text()");
                        WriteElementString(Element_CPU, "WmiInfo", "//Win32_Processor/Name/text()");
                        // Adds up the sizes of every local fixed disk (DriveType 3) into one
                        // value. The element is omitted if no size parses as a number.
                        WriteElementSum(Element_HDDSize, "WmiInfo", "//Win32_LogicalDisk[DriveType=3]/Size/text()");
                        WriteElementString(Element_MemorySize, "WmiInfo", "//Win32_ComputerSystem/TotalPhysicalMemory/text()");
                        WriteElementString(Element_BIOSVersion, "WmiInfo", "//Win32_BIOS/BIOSVersion/text()");
                        // Passing two XPaths selects the params overload, which joins the caption
                        // and service pack text with a single space.
                        WriteElementString(Element_OSName, "WmiInfo", "//Win32_OperatingSystem/Caption/text()",
                                           "//Win32_OperatingSystem/CSDVersion/text()");
                        WriteElementString(Element_OSVersion, "WmiInfo", "//Win32_OperatingSystem/Version/text()");
                        WriteElementDateTime(Element_InstallDate, "WmiInfo", "//Win32_OperatingSystem/InstallDate/text()");
                        WriteElementDateTime(Element_OSArchitecture, "WmiInfo", "//Win32_OperatingSystem/OSArchitecture/text()");
                        WriteSecurityInformation();
                        WriteNetworkInformation();

                        // Only the items inside Children are governed by isAgent; everything
                        // written before it appears for agents and non-agents alike.
                        using (WriteStartElement(Element_Children))
                        {
                            WriteSoftwareInformation();
                            if(isAgent)
                            {
                                WriteKnowledgeBaseInformation();
                                WriteDeviceInformation();
                                WritePatchInformation();
                                WriteAV11000Information();
                                WriteLicenseInformation();
                            }
                        }
                        if(isAgent)
                        {
                            WriteAdditionalDataInformation();
                        }
                    }
                    string xml = CloseXmlWriter();
                    // Replaces the root Status with the worst status found anywhere in the
                    // document, or leaves xml as it is if that step fails.
                    UpdateRootStatus(ref xml);
                    return xml;
                }
            }
            catch(Exception e)
            {
                logger.Error("PCInfoXML cannot be created.", e);
            }
            return string.Empty;
        }
    }
}

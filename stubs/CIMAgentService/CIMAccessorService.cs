// Stand-in for the CIM Agent's CIMAccessorService, which runs on the CIM Agent's PC and is not here.
// It hosts ICIMAccessorService at net.tcp://localhost:{port}/Welbetor/CIMAccessorService, with the port and binding
// of CIMAgentConfiguration4Client, and runs until it is stopped. The agent at ADDRESS is the folder agents/ADDRESS/ in
// the stand-in data folder (CIMACCESSOR_STANDIN_DATA, default stubs/data under the working directory), read at each call:
//   AgentStatus.xml                the agent's status
//   *.xml                          the agent's data files (WmiInfo.xml, InstalledSoftware.xml, ...) for its PCInfo XML
//   Attachments/NAME               an attachment (text)
//   AdditionalData/TYPE/NAME       additional data of the type (bytes), TYPE an AdditionalDataType
// No folder for the address: the error XML with Status Failed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Args;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor.Result;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Result;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class CIMAccessorService : ICIMAccessorService
    {
        public static void Main()
        {
            using (var host = Open())
            {
                Console.WriteLine("CIMAccessorService stand-in listening at {0}", host.Description.Endpoints[0].Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Hosts the service as the client's configuration says.
        /// </summary>
        public static ServiceHost Open()
        {
            int port;
            NetTcpBinding binding;
            new CIMAgentConfiguration4Client().GetCIMAccessorBinding(out port, out binding);
            var host = new ServiceHost(typeof(CIMAccessorService));
            host.AddServiceEndpoint(typeof(ICIMAccessorService), binding, string.Format("net.tcp://localhost:{0}/Welbetor/CIMAccessorService", port));
            host.Open();
            return host;
        }

        public GetAgentStatusRetVal GetAgentStatus(AgentAccessArgs args)
        {
            var folder = AgentFolder(args);
            if (!Directory.Exists(folder))
            {
                return new GetAgentStatusRetVal(NoAgentXml("AgentStatus", args));
            }
            return new GetAgentStatusRetVal(File.ReadAllText(Path.Combine(folder, "AgentStatus.xml")));
        }

        public GetPCInfoRetVal GetPCInfo(GetPCInfoArgs args)
        {
            var folder = AgentFolder(args);
            if (!Directory.Exists(folder))
            {
                return new GetPCInfoRetVal(NoAgentXml("PCInfo", args));
            }

            var data = Directory.GetFiles(folder, "*.xml").Select(f => Path.GetFileNameWithoutExtension(f))
                .Where(name => name != "AgentStatus").ToDictionary(name => name, name => File.ReadAllText(Path.Combine(folder, name + ".xml")));
            var attachments = new AttachmentsDictionary();
            foreach (var file in Files(Path.Combine(folder, "Attachments")))
            {
                attachments.Add(Path.GetFileName(file), File.ReadAllText(file));
            }
            var additionalData = new Dictionary<EnumIdNamePair<AdditionalDataType>, IDictionary<string, byte[]>>();
            foreach (var type in args.AdditionalDataTypes.GetSupportedEnums())
            {
                additionalData.Add(type, Files(Path.Combine(folder, "AdditionalData", type.Name)).ToDictionary(f => Path.GetFileName(f), f => File.ReadAllBytes(f)));
            }
            var xml = new PCInfoXml(data, args.GetAgentAddressString(), AgentResult.Success, true).GetXml();
            return new GetPCInfoRetVal(xml, attachments, additionalData);
        }

        private static string AgentFolder(AgentAccessArgs args)
        {
            var folder = Environment.GetEnvironmentVariable("CIMACCESSOR_STANDIN_DATA") ?? Path.Combine("stubs", "data");
            return Path.Combine(folder, "agents", args.GetAgentAddressString());
        }

        private static string NoAgentXml(string topElement, AgentAccessArgs args)
        {
            return new ErrorXml(topElement, AgentResult.Failed, "No CIM Agent at " + args.GetAgentAddressString()).GetXml();
        }

        private static IEnumerable<string> Files(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }
    }
}

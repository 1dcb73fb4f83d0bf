// Stand-in for the AD server's project check (the AD server is not reachable here).
// The AD server ADSERVER is the file adserver/ADSERVER.txt in the stand-in data folder
// (CIMACCESSOR_STANDIN_DATA, default stubs/data under the working directory), listing its projects one ID a line.
// No file: EndpointNotFoundException, as for an unreachable AD server.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;

namespace Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.Accessor
{
    public class ADServerAccess : IADServerAccess
    {
        public bool HasAccessRights(string adServerAddress, ProjectId projectId)
        {
            var folder = Environment.GetEnvironmentVariable("CIMACCESSOR_STANDIN_DATA") ?? Path.Combine("stubs", "data");
            var path = Path.Combine(folder, "adserver", adServerAddress + ".txt");
            if (!File.Exists(path))
            {
                throw new EndpointNotFoundException("AD server not found: " + adServerAddress);
            }
            return File.ReadAllLines(path).Any(line => line.Trim() == projectId.Id);
        }
    }
}

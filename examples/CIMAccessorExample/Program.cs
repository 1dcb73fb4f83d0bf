// The caller's part of CIMAccessor: CIMAccessorExample.exe ADSERVER PROJECTID status|pcinfo|wmi ADDRESS
using System;
using System.Collections.Generic;
using System.Linq;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor;
using Welbetor.IA.daltaRix.ChronusENG.CIMAccessor.DataModel;

public static class Program
{
    public static int Main(string[] args)
    {
        // Needs at least four arguments, with the mode matched exactly and case-sensitively.
        // Arguments after the fourth are ignored. The exit codes are 2 for bad usage, 1 for a
        // CIMException and 0 for success.
        if (args.Length < 4 || !new[] { "status", "pcinfo", "wmi" }.Contains(args[2]))
        {
            Console.Error.WriteLine("usage: CIMAccessorExample.exe ADSERVER PROJECTID status|pcinfo|wmi ADDRESS");
            return 2;
        }

        // Built before the try, so a CIMException thrown while creating the accessor does not
        // become exit code 1.
        var accessor = new CIMAccessorFactory(args[0], new ProjectId(args[1])).GetAccessor();
        var address = args[3];
        // Declared once because both the pcinfo and wmi branches fill it as an out argument.
        IDictionary<string, string> attachments;
        try
        {
            if (args[2] == "status")
            {
                var status = accessor.GetAgentStatus(address);
                Console.WriteLine("IsEnable: {0}", status.IsEnable);
                Console.WriteLine("Revision: {0}", status.Revision);
                foreach (var revision in status.Revisions)
                {
                    Console.WriteLine("ProductRevision: Type={0} Revision={1} IsEnableRevInf={2} CimRevision={3}",
                        revision.Type, revision.Revision, revision.IsEnableRevInf, revision.CimRevision);
                }
            }
            else if (args[2] == "pcinfo")
            {
                IDictionary<AdditionalDataType, IDictionary<string, byte[]>> additionalData;
                // Prints the PC information text that GetPCInfo returns. The attachments and the
                // additional data come back through out arguments, and the two lines below print
                // only their keys, never the byte contents.
                Console.WriteLine(accessor.GetPCInfo(address, AdditionalDataType.All, out attachments, out additionalData));
                Console.WriteLine("Attachments: {0}", string.Join(", ", attachments.Keys));
                foreach (var data in additionalData)
                {
                    Console.WriteLine("AdditionalData {0}: {1}", data.Key, string.Join(", ", data.Value.Keys));
                }
            }
            else
            {
                // In the wmi mode the attachments are filled but not printed.
                Console.WriteLine(accessor.GetPCInfoByWMI(address, out attachments));
            }
        }
        catch (CIMException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        return 0;
    }
}

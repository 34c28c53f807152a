// Starts the stand-ins for the maker's web services on this machine's loopback (see UpdateRecordServer and
// InstalledBaseService): ServiceStandIns.exe [update[=PORT]] [installedbase[=PORT]], both when none is named.
// The ports default to those the shipped settings name (8624: securedSettings DriveComposerMetaRecordLocation.URL;
// 8625: Core's DibServerUrlRest and the dibSettings section).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ServiceStandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            int Port(string name, int port)
            {
                string arg = args.FirstOrDefault(a => a.Split('=')[0] == name);
                return arg != null && arg.Contains("=") ? int.Parse(arg.Split('=')[1]) : port;
            }

            bool all = args.Length == 0;
            var servers = new List<LoopbackServer>();
            if (all || args.Any(a => a.Split('=')[0] == "update"))
            {
                servers.Add(new UpdateRecordServer(Path.Combine(dir, "UpdateRecord"), Port("update", 8624)));
            }

            if (all || args.Any(a => a.Split('=')[0] == "installedbase"))
            {
                servers.Add(new InstalledBaseService(Path.Combine(dir, "InstalledBase", "Drives"), Path.Combine(dir, "InstalledBase", "Templates"), Port("installedbase", 8625)));
            }

            if (servers.Count == 0)
            {
                Console.Error.WriteLine("Usage: ServiceStandIns.exe [update[=PORT]] [installedbase[=PORT]]");
                return 1;
            }

            foreach (var server in servers)
            {
                server.Start();
                Console.WriteLine(server.GetType().Name + " at " + server.BaseAddress);
            }

            Console.WriteLine("Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                // No console input (started in the background): run until the process is ended.
                Thread.Sleep(Timeout.Infinite);
            }

            servers.ForEach(s => s.Dispose());
            return 0;
        }
    }
}
